using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using RRInput;
using UnityEngine;

/// <summary>
/// The AI of a rider's bike, offline. Follows its road (the main road or an alternate route) in a lane, keeps the
/// actor's road position up to date, drives at the speed the rubber-banding asks for, links to the bike it is
/// magneting, and writes its decisions into the actor's writable input. Players' bikes use it only for their road nodes.
/// </summary>
public class AIBikeController : MonoBehaviour {

    public enum AIType {
        Standard
    }

    public enum AIMeleeDifficulty {
        Normal, VeryHard, OnlineSuperHard
    }

    /// <summary>How far from the last known nodes a search for the nodes around the bike looks.</summary>
    public enum SearchRadius {
        All, Extended
    }

    /// <summary>What the collision avoidance found in front of the bike.</summary>
    public class ForwardRayCastResults {
        public bool DirectInFrontHit;
        public RRCar CarThatIsInFrontOfUs;
        public Collider NonCarColliderThatIsInFrontOfUs;
    }

    private static readonly List<AIBikeController> allInstances = new List<AIBikeController>();
    private static ReadOnlyCollection<AIBikeController> allInstancesRO;
    public static ReadOnlyCollection<AIBikeController> AllInstances {
        get {
            if (allInstancesRO == null) {
                allInstancesRO = allInstances.AsReadOnly();
            }
            return allInstancesRO;
        }
    }

    private const int NodesSearchedEachSide = 6;
    private const int NodesSearchedEachSideExtended = 60;
    private const int LookAheadNodes = 3;
    private const float MaxSteeringAngle = 40f;
    private const float TimeToCountHitsAsConsecutive = 3f;
    private const float TimeDisarmedBeforeChoosingAnotherWeapon = 1.5f;

    [Tooltip("Trigger box whose script steers this AI around cars and obstacles.")]
    public BikeAICollisionAvoidance collisionAvoidanceTriggerBox;
    [Tooltip("Shows the AI's state above the bike when RRDebug.ShowAIStates is on.")]
    public TextMesh textMeshToShowAIState;
    [Tooltip("Never links to another bike to ride beside it.")]
    public bool NeverMagnet;
    [Tooltip("Doesn't magnet to riders allied to the player.")]
    public bool dontMagnetAllies;

    [System.NonSerialized] public RoadData roadData;
    [System.NonSerialized] public RRParticipant stayNearThisTarget;
    [System.NonSerialized] public int numberOfRoadNodesToStayNearTarget;
    [System.NonSerialized] public bool applyRubberbanding = true;
    [System.NonSerialized] public bool inNitroZone;
    [System.NonSerialized] public bool IsAIInFloatingZone;
    [System.NonSerialized] public float AIFloatZoneMaxFallSpeed;
    [System.NonSerialized] public bool IsAIInKickingZone;
    [System.NonSerialized] public bool IsAIInStayOnRoadZone;
    [System.NonSerialized] public float MissionParticipantSpeedAdjustmentModifier;

    // Magneting
    [System.NonSerialized] public bool isMagnetingATarget;
    [System.NonSerialized] public Transform targetBikeTransformWeAreMagneting;
    [System.NonSerialized] public RRParticipant targetParticipantWeAreMagneting;
    [System.NonSerialized] public bool WeAreTheTargetOfAMagnet;
    [System.NonSerialized] public bool DEBUG_IsMagneting;
    [System.NonSerialized] public List<AIBikeController> AIbikesMagnetingMe = new List<AIBikeController>();

    // The nodes around the bike on the route it takes (main road or alternate path)
    [System.NonSerialized] public int roadNodeBehindBikeIndexRouteRiderWillTake;
    [System.NonSerialized] public Vector3 roadNodeBehindBikeRouteRiderWillTake;
    [System.NonSerialized] public int roadNodeInFrontOfBikeIndexRouteRiderWillTake = 1;
    [System.NonSerialized] public Vector3 roadNodeInFrontOfBikeRouteRiderWillTake;

    public readonly ForwardRayCastResults forwardRayCastResults = new ForwardRayCastResults();

    private AIDrivingSpeedCalculator speedCalculator;
    private int laneIndex;
    private float roadRadius = -1f;
    private bool nitroOn;
    private bool isDisarmed;
    private int consecutiveHitsTaken;
    private float momentOfLastHitTaken = -999f;

    public RRActor Actor { get; private set; }
    public RRBike bikeScript { get; private set; }
    public GameplayWritableProvider InputWriter { get { return Actor == null ? null : Actor.ActorController.AIInputWriter; } }

    public bool IsBikeAIRRInitialized { get; private set; }
    public bool IsBikeAIRRInitializedForGameplay { get; private set; }
    public bool IsBikeAIRRActuated { get; private set; }

    public float currentForwardSpeed { get { return bikeScript == null ? 0f : bikeScript.ForwardSpeed; } }
    public RRParticipant.Allegiance aiTeam { get { return Actor.allegiance; } }
    public bool IsDrivingOnAlternateRoute {
        get { return roadData != null && MainRoad != null && roadData != MainRoad; }
    }

    private WeaponBase CurrentWeapon {
        get { return Actor == null ? null : Actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected; }
    }
    public bool IsMeleeWeaponSelected { get { return !isDisarmed && CurrentWeapon is MeleeWeaponBase; } }
    public bool IsDroppableExplosiveWeaponSelected { get { return !isDisarmed && CurrentWeapon is DroppableExplosiveWeapon; } }

    /// <summary>The first melee weapon in the inventory, or null.</summary>
    public MeleeWeaponBase bestMeleeWeapon {
        get {
            if (Actor == null) {
                return null;
            }
            WeaponBase[] inventory = Actor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory;
            for (int i = 0; i < inventory.Length; i++) {
                MeleeWeaponBase melee = inventory[i] as MeleeWeaponBase;
                if (melee != null) {
                    return melee;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Chance to deflect the attack landing now. Read once per attack: hits in quick succession raise it along
    /// the actor's AI settings.
    /// </summary>
    public float percentChanceToDeflectAttack {
        get {
            consecutiveHitsTaken = Time.time - momentOfLastHitTaken < TimeToCountHitsAsConsecutive ? consecutiveHitsTaken + 1 : 0;
            momentOfLastHitTaken = Time.time;
            float[] chances = Actor.actorAISettings == null ? null : Actor.actorAISettings.chanceToDeflectAttackPerHitPercent;
            if (chances == null || chances.Length == 0) {
                return 0f;
            }
            float chance = chances[Mathf.Min(consecutiveHitsTaken, chances.Length - 1)];
            if (RRGameMode.Current != null && RRGameMode.Current.CurrentMission != null && RRGameMode.Current.CurrentMission.AIBikeMeleeDifficulty != AIMeleeDifficulty.Normal) {
                chance = Mathf.Min(100f, chance * 1.5f);
            }
            return chance;
        }
    }

    private static RoadData MainRoad {
        get {
            RRSceneManager sceneManager = Manager<RRSceneManager>.Instance;
            return sceneManager == null ? null : sceneManager.mainRoad;
        }
    }

    #region Life cycle

    public bool RRInitializeBikeAI(RRActor actor) {
        if (IsBikeAIRRInitialized) {
            return true;
        }
        Actor = actor;
        bikeScript = actor.Bike;
        if (actor.actorAISettings != null) {
            stayNearThisTarget = actor.actorAISettings.StayNearThisTarget;
            numberOfRoadNodesToStayNearTarget = actor.actorAISettings.NumberOfRoadNodesToStayNearTarget;
        }
        IsBikeAIRRInitialized = true;
        return true;
    }

    public void RRTeardownBikeAI() {
        if (IsBikeAIRRActuated) {
            RRDeactuateBikeAI();
        }
        if (IsBikeAIRRInitializedForGameplay) {
            RRTeardownBikeAIForGameplay();
        }
        Actor = null;
        bikeScript = null;
        IsBikeAIRRInitialized = false;
    }

    public void RRInitializeBikeAIForGameplay() {
        if (IsBikeAIRRInitializedForGameplay) {
            return;
        }
        roadData = MainRoad;
        RandomizeLaneIndex();
        if (roadData != null && roadData.nodes != null && roadData.nodes.Length > 1) {
            DetermineRoadNodesInFrontAndBehindActor(SearchRadius.All, true);
        }
        IsBikeAIRRInitializedForGameplay = true;
    }

    public void RRTeardownBikeAIForGameplay() {
        BreakAllMagnetLinks();
        roadData = null;
        IsBikeAIRRInitializedForGameplay = false;
    }

    public void RRActuateBikeAI() {
        if (IsBikeAIRRActuated) {
            return;
        }
        if (Actor.IsPlayerControlled) {
            NeverMagnet = true;
        }
        else if (RRGameMode.Current != null && RRGameMode.Current.CurrentMission != null) {
            speedCalculator = new AIDrivingSpeedCalculator(Actor, MissionParticipantSpeedAdjustmentModifier, this);
        }
        allInstances.Add(this);
        enabled = true;
        IsBikeAIRRActuated = true;
    }

    public void RRDeactuateBikeAI() {
        if (!IsBikeAIRRActuated) {
            return;
        }
        BreakAllMagnetLinks();
        if (speedCalculator != null) {
            speedCalculator.RRDeactuate();
            speedCalculator = null;
        }
        allInstances.Remove(this);
        IsBikeAIRRActuated = false;
    }

    private void OnDestroy() {
        allInstances.Remove(this);
    }

    #endregion

    #region Road

    /// <summary>
    /// Finds the main-road nodes in front of and behind the bike and updates the actor's road position.
    /// </summary>
    public void DetermineRoadNodesInFrontAndBehindActor(SearchRadius radius, bool searchFromScratch = false) {
        RoadData mainRoad = MainRoad;
        if (Actor == null || mainRoad == null || mainRoad.nodes == null || mainRoad.nodes.Length < 2 || Actor.RoadPosition == null) {
            return;
        }
        int from = searchFromScratch ? -1 : Actor.RoadPosition.PrevNodeIndex;
        int behind = FindNodeBehind(mainRoad.nodes, BikePosition, from, radius == SearchRadius.All ? -1 : NodesSearchedEachSideExtended);
        Actor.RoadPosition.UpdatePosition(BikePosition, BikeForward, behind, !Actor.IsPlayer, this);
    }

    /// <summary>
    /// Finds the nodes in front of and behind the bike on the route it takes (its own road data).
    /// </summary>
    public void DetermineRoadNodesInFrontAndBehindActorAltPath(SearchRadius radius) {
        if (roadData == null || roadData.nodes == null || roadData.nodes.Length < 2) {
            return;
        }
        int behind = FindNodeBehind(roadData.nodes, BikePosition, roadNodeBehindBikeIndexRouteRiderWillTake, radius == SearchRadius.All ? -1 : NodesSearchedEachSideExtended);
        SetRouteNodes(behind);
    }

    private void SetRouteNodes(int behind) {
        RoadNode[] nodes = roadData.nodes;
        behind = Mathf.Clamp(behind, 0, nodes.Length - 2);
        roadNodeBehindBikeIndexRouteRiderWillTake = behind;
        roadNodeBehindBikeRouteRiderWillTake = nodes[behind].position;
        roadNodeInFrontOfBikeIndexRouteRiderWillTake = behind + 1;
        roadNodeInFrontOfBikeRouteRiderWillTake = nodes[behind + 1].position;
    }

    /// <summary>
    /// Index of the node just behind the position: the nearest node, or the one before it when the position hasn't passed it.
    /// A window of less than zero searches every node.
    /// </summary>
    private static int FindNodeBehind(RoadNode[] nodes, Vector3 position, int fromIndex, int window) {
        int start = 0;
        int end = nodes.Length - 1;
        if (window >= 0 && fromIndex >= 0) {
            start = Mathf.Max(0, fromIndex - window);
            end = Mathf.Min(nodes.Length - 1, fromIndex + window);
        }
        int nearest = start;
        float nearestSqrDistance = float.MaxValue;
        for (int i = start; i <= end; i++) {
            float sqrDistance = (nodes[i].position - position).sqrMagnitude;
            if (sqrDistance < nearestSqrDistance) {
                nearestSqrDistance = sqrDistance;
                nearest = i;
            }
        }
        if (nearest > 0 && Vector3.Dot(position - nodes[nearest].position, nodes[nearest].direction) < 0f) {
            nearest--;
        }
        return Mathf.Clamp(nearest, 0, nodes.Length - 2);
    }

    /// <summary>
    /// Changes how far from the road's center this AI rides (zones where the road narrows or widens).
    /// </summary>
    public void RecalculateRoadRadius(float newRoadRadius, bool forceOnAllPaths) {
        if (IsDrivingOnAlternateRoute && !forceOnAllPaths) {
            return;
        }
        roadRadius = newRoadRadius;
    }

    public void RandomizeLaneIndex() {
        int lanes = roadData == null ? 0 : roadData.NumberOfLanes;
        laneIndex = lanes > 0 ? Random.Range(0, lanes) : 0;
    }

    #endregion

    #region Driving

    private Vector3 BikePosition { get { return bikeScript != null ? bikeScript.bikePosition : transform.position; } }
    private Vector3 BikeForward { get { return bikeScript != null ? bikeScript.bikeTransformForward : transform.forward; } }

    private void FixedUpdate() {
        if (!IsBikeAIRRActuated || Actor == null || !Actor.HealthTracker.isAlive) {
            return;
        }
        DetermineRoadNodesInFrontAndBehindActor(SearchRadius.Extended);
        if (IsDrivingOnAlternateRoute) {
            DetermineRoadNodesInFrontAndBehindActorAltPath(SearchRadius.Extended);
        }
        if (Actor.IsPlayerControlled) {
            return;
        }

        if (nitroOn != inNitroZone) {
            nitroOn = inNitroZone;
            bikeScript.SetNitro(inNitroZone);
        }
        if (IsAIInFloatingZone && bikeScript.Rigidbody != null && bikeScript.Rigidbody.velocity.y < -AIFloatZoneMaxFallSpeed) {
            Vector3 velocity = bikeScript.Rigidbody.velocity;
            velocity.y = -AIFloatZoneMaxFallSpeed;
            bikeScript.Rigidbody.velocity = velocity;
        }
        UpdateBikeControls(false);
    }

    /// <summary>
    /// Decides steering, gas, brake and reverse and writes them into the actor's writable input.
    /// </summary>
    public void UpdateBikeControls(bool obstacleInFrontChanged) {
        GameplayWritableProvider writer = InputWriter;
        if (writer == null || Actor.IsPlayerControlled || roadData == null || roadData.nodes == null || roadData.nodes.Length < 2) {
            return;
        }

        Vector3 target = TargetPosition();
        Vector3 toTarget = target - BikePosition;
        toTarget.y = 0f;
        Vector3 forward = BikeForward;
        forward.y = 0f;
        float angle = toTarget.sqrMagnitude > 0.0001f && forward.sqrMagnitude > 0.0001f ? Vector3.SignedAngle(forward, toTarget, Vector3.up) : 0f;

        if (forwardRayCastResults.DirectInFrontHit) {
            // Swerve to the side of the obstacle that is further from it.
            Transform obstacle = forwardRayCastResults.CarThatIsInFrontOfUs != null ? forwardRayCastResults.CarThatIsInFrontOfUs.transform
                : forwardRayCastResults.NonCarColliderThatIsInFrontOfUs != null ? forwardRayCastResults.NonCarColliderThatIsInFrontOfUs.transform : null;
            if (obstacle != null) {
                Vector3 toObstacle = obstacle.position - BikePosition;
                angle += Vector3.Dot(toObstacle, bikeScript != null ? bikeScript.bikeTransformRight : transform.right) > 0f ? -MaxSteeringAngle * 0.5f : MaxSteeringAngle * 0.5f;
            }
        }

        writer.Steering.Value = Actor.CanDrive ? Mathf.Clamp(angle / MaxSteeringAngle, -1f, 1f) : 0f;

        float gas = 1f;
        float reverse = 0f;
        if (speedCalculator != null) {
            gas = speedCalculator.CalculateGasPedal(applyRubberbanding, currentForwardSpeed);
            reverse = Mathf.Max(0f, -speedCalculator.GetReverseGasPedalIfStuck()); // below zero only when stuck
        }
        if (!Actor.CanDrive) {
            gas = 0f;
            reverse = 0f;
        }
        writer.Gas.Value = reverse > 0f ? 0f : Mathf.Clamp01(gas);
        writer.Reverse.Value = Mathf.Clamp01(reverse);
        writer.Brake.Value = forwardRayCastResults.DirectInFrontHit && forwardRayCastResults.CarThatIsInFrontOfUs != null && obstacleInFrontChanged ? 0.5f : 0f;

        if (IsAIInKickingZone && !isDisarmed && targetParticipantWeAreMagneting != null && Actor.actorAISettings != null
            && Random.Range(0f, 100f) < Actor.actorAISettings.percentChanceZoneKick * Time.fixedDeltaTime) {
            writer.Kick.PressAndRelease();
        }

        if (textMeshToShowAIState != null && RRDebug.ShowAIStates) {
            textMeshToShowAIState.text = isMagnetingATarget ? "MAGNET" : forwardRayCastResults.DirectInFrontHit ? "AVOID" : "ROAD";
        }
    }

    /// <summary>
    /// Where the bike heads: beside the bike it magnets, else a few nodes ahead in its lane (the road's center in stay-on-road zones).
    /// </summary>
    private Vector3 TargetPosition() {
        if (isMagnetingATarget && targetBikeTransformWeAreMagneting != null) {
            return targetBikeTransformWeAreMagneting.position + targetBikeTransformWeAreMagneting.forward * 4f;
        }
        RoadNode[] nodes = roadData.nodes;
        int nodeIndex = Mathf.Min(roadNodeInFrontOfBikeIndexRouteRiderWillTake + LookAheadNodes, nodes.Length - 1);
        if (IsAIInStayOnRoadZone || roadData.NumberOfLanes == 0) {
            return nodes[nodeIndex].position;
        }
        Vector3 lanePosition = roadData.GetWorldPosition(nodeIndex, Mathf.Min(laneIndex, roadData.NumberOfLanes - 1));
        if (roadRadius >= 0f) {
            Vector3 fromCenter = lanePosition - nodes[nodeIndex].position;
            if (fromCenter.magnitude > roadRadius) {
                lanePosition = nodes[nodeIndex].position + fromCenter.normalized * roadRadius;
            }
        }
        return lanePosition;
    }

    #endregion

    #region Magneting and combat

    /// <summary>
    /// Unlinks this bike from the bike it magnets and from every bike magneting it.
    /// </summary>
    public void BreakAllMagnetLinks() {
        for (int i = AIbikesMagnetingMe.Count - 1; i >= 0; i--) {
            AIBikeController other = AIbikesMagnetingMe[i];
            if (other != null) {
                other.StopMagneting();
            }
        }
        AIbikesMagnetingMe.Clear();
        WeAreTheTargetOfAMagnet = false;

        if (isMagnetingATarget && targetParticipantWeAreMagneting != null) {
            RRActor targetActor = targetParticipantWeAreMagneting as RRActor;
            if (targetActor != null && targetActor.AIBikeController != null) {
                targetActor.AIBikeController.AIbikesMagnetingMe.Remove(this);
                targetActor.AIBikeController.WeAreTheTargetOfAMagnet = targetActor.AIBikeController.AIbikesMagnetingMe.Count > 0;
            }
        }
        StopMagneting();
    }

    private void StopMagneting() {
        isMagnetingATarget = false;
        targetBikeTransformWeAreMagneting = null;
        targetParticipantWeAreMagneting = null;
        DEBUG_IsMagneting = false;
    }

    /// <summary>
    /// After losing its weapon the AI holds off attacking for a moment, then takes up another weapon.
    /// </summary>
    public IEnumerator WeWereJustDisarmed() {
        isDisarmed = true;
        BreakAllMagnetLinks();
        yield return new WaitForSeconds(TimeDisarmedBeforeChoosingAnotherWeapon);
        isDisarmed = false;
        if (Actor != null && Actor.HealthTracker.isAlive && Actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null) {
            Actor.UnchangingElements.myWeaponSelectScript.AutoSelectNewWeapon();
        }
    }

    #endregion
}
