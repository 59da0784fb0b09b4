using System;
using System.Collections;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine;

/// <summary>
/// Base of everything that takes part in a mission on the road (riders and advanced cars): a staged life cycle
/// (initialize, initialize for the scene, actuate), its place on the road, its health tracker, its allegiance,
/// the indicator floating above it and the player that controls it, if any.
/// </summary>
public abstract class RRParticipant : MonoBehaviour {

    /// <summary>
    /// Which side a participant fights on.
    /// </summary>
    public enum Allegiance {
        PlayerTeam, PlayerTeamSecondary, Ally, Assassin, AITeamOne, EnemyTeam, DoNotAttackThisTeam
    }

    /// <summary>
    /// Summoned positions the participants compare theirs with.
    /// </summary>
    public static class SummonedPositionRelativeToPlayers {
        public const RRSummonerMaster.RelativeSummonPosEnum BEHIND_PLAYERS_AND_FORWARD_ALIGN = RRSummonerMaster.RelativeSummonPosEnum.BehindAllPlayers;
    }

    /// <summary>
    /// How far the participant's death has gone.
    /// </summary>
    public class DeathState {
        public bool deathEnded;
    }

    [PDHeader("Participant Setup")]
    [Tooltip("Which side this participant fights on.")]
    public Allegiance allegiance = Allegiance.EnemyTeam;
    [Tooltip("The gang shown on the attacker's HUD when this participant is hit.")]
    [SerializeField]
    private RRGang gang = RRGang.None;
    [Tooltip("Leaders show the leader icon on the attacker's HUD.")]
    [SerializeField]
    private bool isBoss;
    [Tooltip("The health tracker prefab (actors) or component (cars) of this participant.")]
    public HealthTracker HealthTrackerScript;
    [Tooltip("Dropped for the player who kills this participant.")]
    public ItemDropScript ItemDropPrefab;
    [Tooltip("The indicator that floats above this participant. Found among the children if left empty.")]
    [SerializeField]
    private MultiIndicator multiIndicator;
    [Tooltip("The icon of this participant on the mission progress bars.")]
    public Sprite progressBarIconAlive;

    [NonSerialized]
    public string participantName;
    [NonSerialized]
    public RRSummonerMaster.RelativeSummonPosEnum summonedPositionRelativeToPlayers;

    /// <summary>Raised once when the participant dies.</summary>
    public event Action ParticipantDiedEvent;

    private readonly DeathState currentDeathState = new DeathState();
    private Coroutine capabilityStateCoroutine;

    public RRPlayer AssociatedPlayer { get; private set; }
    public bool IsPlayer { get { return AssociatedPlayer != null; } }
    public bool IsAllyOfPlayer {
        get { return allegiance == Allegiance.PlayerTeam || allegiance == Allegiance.PlayerTeamSecondary || allegiance == Allegiance.Ally; }
    }
    public HealthTracker HealthTracker { get; protected set; }
    public Transform VehicleTransform { get; protected set; }
    public RoadPosition RoadPosition { get; private set; }
    public MultiIndicator MultiIndicator { get { return multiIndicator; } }
    public DeathState CurrentDeathState { get { return currentDeathState; } }
    public bool IsKnockedOffBike { get; set; }
    /// <summary>Forward speed given to the vehicle when it is actuated.</summary>
    public float SpeedOnActuation { get; set; }

    public bool IsParticipantRRInitialized { get; private set; }
    public bool IsParticipantRRInitializedForScene { get; private set; }
    public bool IsParticipantRRActuated { get; private set; }

    /// <summary>
    /// Speed along the vehicle's heading.
    /// </summary>
    public float CurrentForwardSpeed {
        get {
            RRActor actor = this as RRActor;
            if (actor != null && actor.Bike != null) {
                return actor.Bike.ForwardSpeed;
            }
            if (VehicleTransform == null) {
                return 0f;
            }
            Rigidbody body = VehicleTransform.GetComponent<Rigidbody>();
            return body == null ? 0f : Vector3.Dot(body.velocity, VehicleTransform.forward);
        }
    }

    #region Life cycle

    public bool RRInitializeParticipant(RRPlayer player) {
        if (IsParticipantRRInitialized) {
            return true;
        }
        AssociatedPlayer = player;
        if (player != null) {
            allegiance = Allegiance.PlayerTeam;
        }
        if (VehicleTransform == null) {
            VehicleTransform = transform;
        }
        IsParticipantRRInitialized = AttemptRRInitializeParticipant();
        return IsParticipantRRInitialized;
    }

    public void RRTeardownParticipant() {
        if (!IsParticipantRRInitialized) {
            return;
        }
        if (IsParticipantRRActuated) {
            RRDeactuateParticipant();
        }
        if (IsParticipantRRInitializedForScene) {
            RRTeardownParticipantForScene();
        }
        AttemptRRTeardownParticipant();
        IsParticipantRRInitialized = false;
    }

    public bool RRInitializeParticipantForScene() {
        if (IsParticipantRRInitializedForScene) {
            return true;
        }
        if (!IsParticipantRRInitialized) {
            PDLogger.LogWarningFormat(this, "Init-Participant '{0}' must be initialized before it is initialized for the scene.", name);
            return false;
        }
        IsParticipantRRInitializedForScene = AttemptRRInitializeParticipantForScene();
        return IsParticipantRRInitializedForScene;
    }

    public void RRTeardownParticipantForScene() {
        if (!IsParticipantRRInitializedForScene) {
            return;
        }
        if (IsParticipantRRActuated) {
            RRDeactuateParticipant();
        }
        AttemptRRTeardownParticipantForScene();
        IsParticipantRRInitializedForScene = false;
    }

    public bool RRActuateParticipant() {
        if (IsParticipantRRActuated) {
            return true;
        }
        if (!IsParticipantRRInitialized) {
            PDLogger.LogWarningFormat(this, "Init-Participant '{0}' must be initialized before it is actuated.", name);
            return false;
        }
        IsParticipantRRActuated = AttemptRRActuateParticipant();
        return IsParticipantRRActuated;
    }

    public void RRDeactuateParticipant() {
        if (!IsParticipantRRActuated) {
            return;
        }
        IsParticipantRRActuated = false;
        AttemptRRDeactuateParticipant();
    }

    protected virtual bool AttemptRRInitializeParticipant() {
        currentDeathState.deathEnded = false;
        IsKnockedOffBike = false;
        if (string.IsNullOrEmpty(participantName)) {
            participantName = name;
        }
        return true;
    }

    protected virtual void AttemptRRTeardownParticipant() {
    }

    protected virtual bool AttemptRRInitializeParticipantForScene() {
        RRSceneManager sceneManager = Manager<RRSceneManager>.Instance;
        if (sceneManager != null && sceneManager.mainRoad != null && sceneManager.mainRoad.nodes != null) {
            RoadPosition = new RoadPosition(sceneManager.mainRoad.nodes);
        }
        InitializeMultiIndicator();
        return true;
    }

    protected virtual bool AttemptRRTeardownParticipantForScene() {
        TeardownMultiIndicator();
        return true;
    }

    protected virtual bool AttemptRRActuateParticipant() {
        currentDeathState.deathEnded = false;
        if (SpeedOnActuation > 0f && VehicleTransform != null) {
            Rigidbody body = VehicleTransform.GetComponent<Rigidbody>();
            RRActor actor = this as RRActor;
            if (actor != null && actor.Bike != null) {
                body = actor.Bike.Rigidbody;
            }
            if (body != null) {
                body.velocity = VehicleTransform.forward * SpeedOnActuation;
            }
        }
        StartCoroutine(ShutDownIfTooFarBehindPlayerLoop());
        return true;
    }

    protected virtual void AttemptRRDeactuateParticipant() {
    }

    /// <summary>
    /// Shuts the participant down when it falls too far behind the players. Participants that never shut down don't override it.
    /// </summary>
    protected virtual IEnumerator ShutDownIfTooFarBehindPlayerLoop() {
        yield break;
    }

    #endregion

    #region Death, capabilities and driving

    public void NotifiyParticipantThatHeDied() {
        if (currentDeathState.deathEnded) {
            return;
        }
        currentDeathState.deathEnded = true;
        if (ParticipantDiedEvent != null) {
            ParticipantDiedEvent();
        }
    }

    /// <summary>
    /// Puts the rider in a capability state for a while, then back to normal.
    /// </summary>
    public void changeCapabilityState(RRActor.CapabilityState newState, float duration) {
        RRActor actor = this as RRActor;
        if (actor == null) {
            return;
        }
        actor.currentCapabilityState = newState;
        if (capabilityStateCoroutine != null) {
            StopCoroutine(capabilityStateCoroutine);
        }
        capabilityStateCoroutine = StartCoroutine(RevertCapabilityState(actor, newState, duration));
    }

    private IEnumerator RevertCapabilityState(RRActor actor, RRActor.CapabilityState state, float duration) {
        yield return new WaitForSeconds(duration);
        if (actor.currentCapabilityState == state) {
            actor.currentCapabilityState = RRActor.CapabilityState.NORMAL;
        }
        capabilityStateCoroutine = null;
    }

    /// <summary>
    /// Holds the rider's pedals: gas, brake and reverse as given. With takeControlFromInput the rider's own input
    /// is switched off until it is handed back; otherwise it is handed back now.
    /// </summary>
    public void SetIsGasButtonPressed(bool gasPressed, bool brakePressed, bool reversePressed, bool takeControlFromInput) {
        RRActor actor = this as RRActor;
        if (actor == null || actor.ActorController == null) {
            return;
        }
        RRActorController controller = actor.ActorController;
        controller.AllowInput = !takeControlFromInput;
        RRInput.GameplayWritableProvider writer = controller.AIInputWriter;
        if (writer != null) {
            writer.Gas.Value = gasPressed ? 1f : 0f;
            writer.Brake.Value = brakePressed ? 1f : 0f;
            writer.Reverse.Value = reversePressed ? 1f : 0f;
        }
    }

    #endregion

    #region Indicators and HUD

    public virtual bool InitializeMultiIndicator() {
        if (multiIndicator == null) {
            multiIndicator = GetComponentInChildren<MultiIndicator>(true);
        }
        if (multiIndicator == null || RRGameMode.Current == null) {
            return false;
        }
        return multiIndicator.RRInitialize(AssociatedPlayer);
    }

    public void TeardownMultiIndicator() {
        if (multiIndicator != null && multiIndicator.IsRRInitialized) {
            multiIndicator.RRTeardown();
        }
    }

    /// <summary>
    /// Shows the texture above this participant unless a texture of a higher priority is shown.
    /// </summary>
    public bool AttemptToSetOverheadIndicatorTexture(Texture2D texture, MultiIndicator.TexturePriority priority, bool scaleWithCamDistance = true, bool shouldSpin = false) {
        if (multiIndicator == null || !multiIndicator.IsRRInitialized) {
            return false;
        }
        if (priority < multiIndicator.CurrentTexturePriority) {
            return false;
        }
        multiIndicator.SetIndicatorTexture(texture, priority, scaleWithCamDistance, shouldSpin);
        return true;
    }

    /// <summary>
    /// Shows the texture of this participant's side: its player's, an ally's or an enemy's.
    /// </summary>
    public void AttemptToSetDefaultIndicatorTexture() {
        if (multiIndicator == null || !multiIndicator.IsRRInitialized) {
            return;
        }
        Texture2D texture;
        if (IsPlayer) {
            Texture2D[] playerTextures = multiIndicator.defaultPlayerTextures;
            int index = AssociatedPlayer.playerIndex;
            texture = playerTextures != null && index >= 0 && index < playerTextures.Length ? playerTextures[index] : null;
        }
        else if (IsAllyOfPlayer) {
            texture = multiIndicator.defaultAllyTexture;
        }
        else {
            texture = multiIndicator.defaultEnemyTexture;
        }
        if (multiIndicator.CurrentTexturePriority <= MultiIndicator.TexturePriority.ALLEGIANCE_BASED) {
            multiIndicator.SetIndicatorTexture(texture, MultiIndicator.TexturePriority.ALLEGIANCE_BASED, true, false);
        }
    }

    /// <summary>
    /// Shows this participant's health and power shield on the HUD of the player who hit it.
    /// </summary>
    public void UpdateOnscreenHealthAndPowershieldBarOnAttackersHUD(float currentHealth, float currentPowershield, float maxHealth, float maxPowershield, RRActor attacker) {
        if (attacker == null || !attacker.IsPlayer || attacker.AssociatedPlayer.rrHUD == null) {
            return;
        }
        float healthPercentage = maxHealth > 0f ? Mathf.Clamp01(currentHealth / maxHealth) : 0f;
        float shieldPercentage = maxPowershield > 0f ? Mathf.Clamp01(currentPowershield / maxPowershield) : 0f;
        attacker.AssociatedPlayer.rrHUD.ModifyEnemyHealthBar(participantName, gang, healthPercentage, shieldPercentage, isBoss);
    }

    /// <summary>
    /// Shows the alive icon of this participant on its player's progress bar.
    /// </summary>
    public void ForceAliveBarIcon() {
        if (IsPlayer && AssociatedPlayer.rrHUD != null && AssociatedPlayer.rrHUD.UI_PlayerIconOnMissionProgressBar != null) {
            AssociatedPlayer.rrHUD.UI_PlayerIconOnMissionProgressBar.sprite = progressBarIconAlive;
            AssociatedPlayer.rrHUD.UI_PlayerIconOnMissionProgressBar.enabled = true;
        }
    }

    #endregion

    #region Editor

    public virtual void OnValidate() {
    }

    public virtual void OnDrawGizmos() {
        if (RoadPosition != null) {
            RoadPosition.OnDrawGizmos(IsPlayer);
        }
    }

    /// <summary>
    /// Places the participant on the main road node nearest to it, facing down the road.
    /// </summary>
    protected virtual void SnapToNearestRoadNode() {
        RRSceneManager sceneManager = Manager<RRSceneManager>.Instance;
        if (sceneManager == null || sceneManager.mainRoad == null || sceneManager.mainRoad.nodes == null || sceneManager.mainRoad.nodes.Length == 0) {
            PDLogger.LogWarning(this, "Cannot snap to the road: no main road in this scene.");
            return;
        }
        RoadNode[] nodes = sceneManager.mainRoad.nodes;
        RoadNode nearest = nodes[0];
        float nearestSqrDistance = float.MaxValue;
        for (int i = 0; i < nodes.Length; i++) {
            float sqrDistance = (nodes[i].position - transform.position).sqrMagnitude;
            if (sqrDistance < nearestSqrDistance) {
                nearestSqrDistance = sqrDistance;
                nearest = nodes[i];
            }
        }
        transform.position = nearest.position;
        if (nearest.direction != Vector3.zero) {
            transform.rotation = Quaternion.LookRotation(nearest.direction);
        }
    }

    #endregion
}
