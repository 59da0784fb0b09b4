/*
 * Builds, runs and dismantles one motorcycle rider. At initialization it instantiates a shared
 * elements prefab, then a bike, rider, helmet and health tracker chosen from parallel variant
 * arrays, wires them into combat, weapon, animation and AI components, and applies powershield
 * visuals. The participant phases run in a fixed order (initialize, initialize for scene,
 * actuate), with teardowns undoing them, and each phase adds or removes the actor in static lists
 * that other code reads through read-only views and events. While actuated, Update expires timed
 * stun states and a coroutine moves AI riders that get too far ahead of the players, while a
 * second coroutine override culls those left too far behind. Grab, stun, headlight, smoke and
 * PC_MASTER_RACE settings methods change the capability state that CanDrive reads, and editor
 * helpers can split prefab meshes into submeshes to draw gizmo previews.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using System;
using BradaNo.Tools.Presentation;

/// <summary>
/// A rider plus its bike, helmet and support components, overriding the participant's initialize,
/// scene-initialize and actuate hooks and their teardowns. Most references below are filled in
/// during AttemptRRInitializeParticipant, so members that use UnchangingElements, Bike or
/// RiderAttributes need that step to have succeeded first.
/// </summary>
public class RRActor : RRParticipant {

    // Inner types

    /// <summary>
    /// Master race: has none, normal: changes to different states
    /// </summary>
    public enum CapabilityState {
        /// <summary>
        /// NORMAL is the only state that allows everything. GRABBED_BY_OTHER_RIDER and the
        /// NOR_DRIVE stun make CanDrive false; the first stun state still lets the rider drive.
        /// </summary>
        NORMAL, GRABBED_BY_OTHER_RIDER, STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT, STUNNED_CANT_ATTACK_NOR_DEFLECT_NOR_DRIVE
    }

    /// <summary>
    /// Chooses whether this machine drives the actor or receives its state over the network. It
    /// decides whether the rear-view mirror camera is enabled and whether weapons are dropped when
    /// the rider is swapped online.
    /// </summary>
    public enum MultiplayerActorControl {
        CONTROLLED_BY_THIS_COMPUTER, CONTROLLED_OVER_NETWORK
    }

    /// <summary>
    /// Read by InstantiateHelmetPrefab. AI riders that start with a powershield can be forced to
    /// START_WITHOUT_HELMET before the helmet step runs.
    /// </summary>
    public enum StartingHelmetState {
        START_WITH_HELMET, START_WITHOUT_HELMET, RANDOM_CHANCE_OF_HELMET
    }

    // Static

    private static List<RRRiderAttributes> riderVariants = new List<RRRiderAttributes>();
    /// <summary>
    /// Runs in parallel with riderVariants: entry i counts how many actors have spawned with rider
    /// prefab i. Both lists are static, so the counts are shared by every actor.
    /// ClearAllActorsLists does not reset them.
    /// </summary>
    private static List<int> riderVariantsUsedCount = new List<int>();
    /// <summary>
    /// Actors whose AttemptRRInitializeParticipant finished, in the order they finished. Failed
    /// initializations are never added.
    /// </summary>
    private static List<RRActor> allInitialized = new List<RRActor>();
    /// <summary>
    /// Subset of allActuated that holds only players and allies of players. It is updated with the
    /// same add and remove calls as allActuated.
    /// </summary>
    private static List<RRActor> allActuatedPlayersAndAllies = new List<RRActor>();
    /// <summary>
    /// Every actor between actuation and deactuation, for all allegiances.
    /// </summary>
    private static List<RRActor> allActuated = new List<RRActor>();

    /// <summary>
    /// Raised at the very end of a successful initialization, once the actor is already in
    /// allInitialized.
    /// </summary>
    public static event Action<RRActor> Initializing_Event;
    /// <summary>
    /// Raised during teardown after the actor has been removed from allInitialized.
    /// </summary>
    public static event Action<RRActor> TearingDown_Event;
    /// <summary>
    /// The read-only wrapper is created on first access and then reused. It wraps the live list, so
    /// later additions and removals show through it.
    /// </summary>
    public static ReadOnlyCollection<RRActor> AllInitialized {
        get {
            if( allInitializedRO == null ) {
                allInitializedRO = allInitialized.AsReadOnly();
            }
            return allInitializedRO;
        }
    }
    /// <summary>
    /// Raised after the actor has been added to the actuated lists. Deactuating_Event is raised
    /// after removal.
    /// </summary>
    public static event Action<RRActor> Actuating_Event;
    public static event Action<RRActor> Deactuating_Event;
    /// <summary>
    /// Lazily created wrapper over the live list of actuated players and allies. It is never a
    /// snapshot.
    /// </summary>
    public static ReadOnlyCollection<RRActor> AllActuatedPlayersAndAllies {
        get {
            if( allActuatedPlayersAndAlliesRO == null ) {
                allActuatedPlayersAndAlliesRO = allActuatedPlayersAndAllies.AsReadOnly();
            }
            return allActuatedPlayersAndAlliesRO;
        }
    }
    /// <summary>
    /// Lazily created wrapper over every actuated actor, reflecting later changes to the list.
    /// </summary>
    public static ReadOnlyCollection<RRActor> AllActuated {
        get {
            if( allActuatedRO == null ) {
                allActuatedRO = allActuated.AsReadOnly();
            }
            return allActuatedRO;
        }
    }

    // Unity inspector-set

    public bool debugThisIsMyActor;
    /// <summary>
    /// Only slots that hold a weapon are used. Weapon setup for AI actors is handled by the weapon
    /// select script during initialization.
    /// </summary>
    [Tooltip("The weapons that the actor will start with. 0 = left weapon, 1 = up weapon, = 2 = right weapon.  If this is an enemy, one will be randomly chosen.")]
    [PDHeader("General Setup")]
    public WeaponBase[] startingWeapons = new WeaponBase[3];
    [Tooltip("Does this actor have a helmet, have no helmet, or a 50/50 chance of having a helmet?")]
    public StartingHelmetState StartWithHelmet = StartingHelmetState.START_WITHOUT_HELMET;
    [Tooltip("The script on the actor where the developer sets all of the AI parameters.")]
    public ActorAISettings actorAISettings;
    [Tooltip("If this actor is AI-controlled This system will play wherever this actor spawns and despawns on the track. This will cover up the fact that he's disappearing from view")]
    public ParticleSystem spawnSmokePrefab;
    [PDHeader("Player-only Setup")]
    [Tooltip("The enhancements currently applying their enhancement to the player")]
    public List<EnhancementBase> currentPlayerEnhancementList;
    [Tooltip("The instant use items currently applying their enhancement to the player")]
    public List<InstantUseBase> currentPlayerInstantUseList;
    /// <summary>
    /// The index chosen by RandomlyChoosePrefabVariantIndex is applied to all three variant arrays.
    /// If the bike or helmet array is shorter, its last entry is used in place of the missing one.
    /// </summary>
    [Tooltip("One of these prefabs will be chosen, at random, if our actor is AI-controlled. The order of the indices here will correspond to the indices for the helmet and bike variants. So if index 2 is chosen here, it will be chosen for the other two arrays too.")]
    public RRRiderAttributes[] riderVariantsPrefabs;
    [Tooltip("One of these prefabs will be chosen, at random for our actor if our actor is AI-controlled. The order of the indices here will correspond to the indices for the rider and motorcycle variants. So if index 2 is chosen here, it will be chosen for the other two arrays too.")]
    public Helmet[] helmetVariantsPrefabs;
    [Tooltip("One of these prefabs will be chosen, at random for our actor, if our actor is AI-controlled. The order of the indices here will correspond to the indices for the rider and helmet variants. So if index 2 is chosen here, it will be chosen for the other two arrays too.")]
    public RRBikeAttributes[] motorcycleVariantsPrefabs;
    [Tooltip("Does this actor have a jet bike? This is different from jump jets")]
    public bool hasJetBike;
    [Tooltip("This script has stuff like the player's health, attack power, and other unique powers.")]
    public ActorStats actorStats;
    /// <summary>
    /// Initialized, actuated, deactuated and torn down together with the actor. Other actors reach
    /// it through ActorController, for example when they grab this rider.
    /// </summary>
    [Tooltip("Reference to the script that coordinates inputs from all of our input devices (mouse&keyboard, gamepad, etc)")]
    [SerializeField]
    private RRActorController actorController;

    [Tooltip("A script for devlepers to quickly test animations")]
    [PDHeader("Debugging")]
    [SerializeField]
    private DEBUGAnimTest debugAnimTestScript; 
    /// <summary>
    /// Stored for debugging weapon colliders. The left and right ball renderers below hold the
    /// instances.
    /// </summary>
    [SerializeField]
    private MeshRenderer DEBUGWeaponColliderBallPrefab;

	// Private references
    private RRBikeAttributes bikeAttributes;
	/// <summary>
	/// Created the first time ToggleBikeHeadlights(true) is called and reused after that. It is
	/// only switched on and off, never destroyed here.
	/// </summary>
	private GameObject bikeHeadlights;
    /// <summary>
    /// Either taken from a non-optimized rider prefab or, for riders with DEBUG_IsOptimized,
    /// spawned from the pool on demand by GetRagdoll and returned by ReleaseRagdoll.
    /// </summary>
    [SerializeField]
    private RagdollController ragdoll;

    /// <summary>
    /// A powershield destruction effect will be played if our powershield has
    /// been destroyed and no new powershielded car can be judt gotten
    /// </summary>
    [NonSerialized]
    public ParticleSystem powerShieldBikeCrashCarEffect;

    /// <summary>
    /// Instance renderers for the debug weapon collider balls, one per hand.
    /// </summary>
    MeshRenderer DEBUGWeaponColliderBall_left;
    MeshRenderer DEBUGWeaponColliderBall_right;
    
    /// <summary>
    /// Online AI actors get AI bike physics and AI weapon selection even though IsPlayer may be
    /// true.
    /// </summary>
    public bool IsOnlineAI;


    /// <summary>
    /// Cached read-only wrappers behind the static properties above; each stays null until its
    /// property is first read.
    /// </summary>
    static ReadOnlyCollection<RRActor> allInitializedRO;
    static ReadOnlyCollection<RRActor> allActuatedPlayersAndAlliesRO;
    static ReadOnlyCollection<RRActor> allActuatedRO;
    /// <summary>
    /// Added as a component only when hasJetBike is set, during initialization.
    /// </summary>
    [NonSerialized]
    public RRJetBike jetBike;
    
    /// <summary>
    /// Set by GrabbedByAnotherRider. The grabber speed and velocity properties read through it, so
    /// it must be non-null while they are used.
    /// </summary>
    [NonSerialized]
    public RRActor actorWhoCurrentlyHasUsInAGrabMove;
    [NonSerialized]
    public CapabilityState currentCapabilityState = CapabilityState.NORMAL;
    [NonSerialized]
    public Helmet helmet;
    [NonSerialized]
    public JumpJetsScript jumpJets; // Assigned on player only
    [NonSerialized]
    public bool isAutopilotPlayer;
    [NonSerialized]
    public MultiplayerActorControl multiplayerActorControl;
    [NonSerialized]
    public MultiplayerActorController myMultiplayerActorControllerScript;
    /// <summary>
    /// Whole multiples of 1080p pixel count at the last resolution applied. For example, 3840x2160
    /// gives 4 and 2560x1440 gives 1.
    /// </summary>
    public float currentMultipleAboveNormalResolution;

    /// <summary>
    /// Tuning for the two distance coroutines. The check intervals are randomized between 1x and
    /// 1.5x these seconds, and the node counts are road-node index distances.
    /// </summary>
    const float TimeBetweenChecksForTooFarBehindPlayers = 3f;
    const int RoadNodesInFrontOfPlayerToAutoBringBack = 75;
    const int MinRoadNodesBehindPlayerInFrontOfUsToAutoBringBack = 15;
    const float TimeBetweenChecksForTooFarInFrontOfPlayers = 7f;

    /// <summary>
    /// Start time and length of the timed stun from StunRiderAttackAndDeflectAbility; Update
    /// compares Time.time against their sum.
    /// </summary>
    float momentWhenStunned_Cant_Attack_Nor_Deflect;
    float durationOfStunned_Cant_Attack_Nor_Deflect;

    /// <summary>
    /// Start time of the stun-baton stun. Its length is the fixed constant below.
    /// </summary>
    float momentWhenStunned_Cant_Attack_Nor_Drive;
    const float Stunned_Cant_Attack_Nor_DriveDuration = 1.35f; // same length as stun animation

    /// <summary>
    /// Created during initialization only when spawnSmokePrefab is assigned; otherwise these stay
    /// null.
    /// </summary>
    private ParticleSystem spawnSmoke;
    private ParticleSystem despawnSmoke;
    /// <summary>
    /// World-space lift used to draw the helmet gizmo above the actor position rather than at its
    /// feet.
    /// </summary>
    private const float HelmetGizmoPositionYOffset = 1.8f;
    /// <summary>
    /// Height above VehicleTransform at which the position indicators float.
    /// </summary>
    private float indicatorVerticalOffset = 1.2f;

    /// <summary>
    /// False both for AI actors and for players driven by autopilot. Much of initialization sets up
    /// AI physics and AI combat zones when this is false.
    /// </summary>
    public bool IsPlayerControlled {
        get {
            return IsPlayer && !isAutopilotPlayer;
        }
    }

    #region Attribute variables

    /// <summary>
    /// Exposed so that a grabbing rider's controller can be handed to this actor's bike during a
    /// grab.
    /// </summary>
    public RRActorController ActorController {
        get {
            return actorController;
        }
    }
    /// <summary>
    /// The shared per-actor elements instance made from the overseer's prefab. It holds the combat,
    /// weapon, camera and AI scripts plus the spawn points for bike and helmet.
    /// </summary>
    public RRActorUnchangingElements UnchangingElements {
        get;
        private set;
    }
    public RRBike Bike {
        get;
        private set;
    }
    public AIBikeController AIBikeController {
        get; private set;
    }
    public RRRiderAttributes RiderAttributes {
        get; private set;
    }
    /// <summary>
    /// Set by CheckForApplyPowershieldMaterialToGizmoMesh and read by the rider and helmet gizmo
    /// drawers, which then add a powershield overlay pass.
    /// </summary>
    private bool showPowerShieldMaterialOnMeshesGizmo;
    private Material powershieldMaterialForMeshesGizmo;

    public RRBikeAttributes BikeAttributes {
        get {
            return bikeAttributes;
        }
    }
    public RiderAnimScript RiderAnim {
        get; private set;
    }
    public RiderLookAtScript RiderLookAtScript {
        get; private set;
    }
    public HighlightableObject Highlighter {
        get; private set;
    }

    /// <summary>
    /// If our actor gets hit and has its powershield destroyed, when we call RRActor.RevertPowershieldedRiderAndBikeToNormalAfterPowershieldWasEaten()
    /// this effect will play
    /// </summary>
    public ParticleSystem PowershieldDestroyEffect {
        get; set;
    }

    public AudioSource PowershieldDestroySound {
        get; set;
    }

    public AudioSource PowershieldLoopingSound {
        get; set;
    }

    /// <summary>
    /// Per-submesh copies of the first rider, motorcycle and helmet prefab meshes, built by the Cut
    /// methods so each can be drawn with its own material.
    /// </summary>
    private Mesh[] riderSubMeshesForGizmoDrawing;
    private Mesh[] motorcycleSubMeshesForGizmoDrawing;
    private Mesh[] helmetSubMeshesForGizmoDrawing;

    /// <summary>
    /// Cleared when the timed attack and deflect stun runs out in
    /// Manage_Stunned_Cant_Attack_Nor_Deflect_State.
    /// </summary>
    public bool IsGettingKicked {
        get; set;
    }

    #endregion

    /// <summary>
    /// Stops if the base setup fails. Online play attaches the online indicator with a vector
    /// offset, while offline play uses the multi indicator with a scalar height. Both follow
    /// VehicleTransform 1.2 units up.
    /// </summary>
    public override bool InitializeMultiIndicator() {
        if( !base.InitializeMultiIndicator() ) {
            return false;
        }
        if( OnlineMultiplayerController.onlineModeOn ) {
            OnlinePositionIndicator.SetTransformToFollow( VehicleTransform, new Vector3( 0f, indicatorVerticalOffset, 0f ) );
        }
        else {
            MultiIndicator.SetTransformToFollow( VehicleTransform, indicatorVerticalOffset );
        }
        
        return true;
    }

    /// <summary>
    /// Spawns the effect from the pool rotated -90 degrees about X, then parents it to the pickup
    /// location while keeping its world pose so it moves with the bike. The added DestroyAfterTime
    /// removes it after 2.5 seconds, with dontAttemptToDespawn set false.
    /// </summary>
    public void SpawnProvidedPickupParticleEffect( GameObject particlePrefab ) {
        GameObject effectGO = Manager<RRSpawnPool>.Instance.Spawn( particlePrefab, UnchangingElements.pickupParticlesLocation.transform.position, (Quaternion.Euler( -90, 0, 0 )) ) as GameObject;
        effectGO.transform.SetParent( UnchangingElements.pickupParticlesLocation.transform, worldPositionStays: true );
        
        DestroyAfterTime despawnComponent = effectGO.AddComponent<DestroyAfterTime>();
        despawnComponent.TimeBeforeDestroy = 2.5f;
        despawnComponent.dontAttemptToDespawn = false;
    }

    /// <summary>
    /// Only the grab and the stun-baton stun block driving. The timed attack and deflect stun
    /// leaves CanDrive true.
    /// </summary>
    public bool CanDrive {
        get {
            return currentCapabilityState != CapabilityState.GRABBED_BY_OTHER_RIDER && currentCapabilityState != CapabilityState.STUNNED_CANT_ATTACK_NOR_DEFLECT_NOR_DRIVE;
        }
    }
    /// <summary>
    /// Pool spawning happens only for riders with DEBUG_IsOptimized. Other riders keep the
    /// RagdollController from their own prefab, so for them this returns that component or null
    /// regardless of spawnIfNecessary.
    /// </summary>
    public RagdollController GetRagdoll( bool spawnIfNecessary ) {
        if (ragdoll == null && spawnIfNecessary && RiderAttributes.DEBUG_IsOptimized) {
            var overseer = Manager<RROverseer>.Instance.GeneralData;
            ragdoll = Manager<RRSpawnPool>.Instance.Spawn(overseer.RagdollPrefab, false) as RagdollController;
            ragdoll.associatedActor = this;
        }

        return ragdoll;
    }

    /// <summary>
    /// Undoes GetRagdoll for optimized riders only. It puts the helmet back on the head bone at
    /// zero local offset, holsters every weapon in the inventory, and then returns the ragdoll to
    /// the pool and clears the reference.
    /// </summary>
    public void ReleaseRagdoll() {
        if (ragdoll != null && RiderAttributes.DEBUG_IsOptimized) {
            if (ragdoll.associatedActor.helmet != null) {
                ragdoll.associatedActor.helmet.gameObject.transform.SetParent(ragdoll.associatedActor.RiderAttributes.bones.head);
                ragdoll.associatedActor.helmet.gameObject.transform.localPosition = Vector3.zero;
                ragdoll.associatedActor.helmet.gameObject.transform.localRotation = Quaternion.identity;
            }

            for (int i = 0; i < UnchangingElements.myWeaponSelectScript.allWeaponsInInventory.Length; i++) {
                if (UnchangingElements.myWeaponSelectScript.allWeaponsInInventory [i] != null) {
                    UnchangingElements.myWeaponSelectScript.HolsterPhysicalWeaponObject (UnchangingElements.myWeaponSelectScript.allWeaponsInInventory [i]);
                }
            }
            ragdoll.associatedActor = null;
            Manager<RRSpawnPool>.Instance.Despawn(ragdoll.gameObject);
            ragdoll = null;
        }
    }
    
    /// <summary>
    /// Applies only to the PC_MASTER_RACE profile; every other rider returns immediately.
    /// Resolution feeds the nitro multiplier, quality level feeds the damage multiplier, and the
    /// highest quality at 4K or more turns on unlimited crits.
    /// </summary>
    public void ApplyNewSettingsToPCMasterRaceRider(Resolution newResolution, int newQuality) {
        if( RiderAttributes.playerProfile != RRRiderAttributes.PlayerProfile.PC_MASTER_RACE ) {
            return;
        }
        AssociatedPlayer.rrHUD.pcMasterRace_resolution.text = newResolution.width.ToString() + "x" + newResolution.height.ToString();

        const float _1080p_resolution_amount = 2073600.0f; // pixels // 1920*1080
        // The int pixel count is divided by a float, so the floor is taken of a fractional
        // multiple. For example, 2560x1440 = 3686400 pixels, 3686400 / 2073600 ≈ 1.78, which
        // floors to 1.
        var newPixels = newResolution.width * newResolution.height;
        currentMultipleAboveNormalResolution = Mathf.FloorToInt( newPixels / _1080p_resolution_amount );
        // Strictly greater, so exactly 1920x1080 counts as red with a zero multiplier. At
        // 3840x2160 the multiple is 4, giving a nitro multiplier of 3.
        if( newPixels > _1080p_resolution_amount ) {
            AssociatedPlayer.rrHUD.pcMasterRace_resolution.color = Color.green;
            AssociatedPlayer.rrHUD.pcMasterRace_resolution_title.color = Color.green;
            AssociatedPlayer.stats.currentPCMasterRaceNitroMultiplier = currentMultipleAboveNormalResolution - 1; // minus 1 because 1080p isn't a genuine multiple above 1080p
        }
        else {
            AssociatedPlayer.rrHUD.pcMasterRace_resolution.color = Color.red;
            AssociatedPlayer.rrHUD.pcMasterRace_resolution_title.color = Color.red;
            AssociatedPlayer.stats.currentPCMasterRaceNitroMultiplier = 0;
        }

        const int baseQualityLevel = 3;
        // Each quality level above 3 adds 0.1. For example, quality 5 gives 0.1 * (5 - 3) = 0.2,
        // and any level of 3 or less gives 0.
        if( newQuality > baseQualityLevel ) {
            AssociatedPlayer.rrHUD.pcMasterRace_quality.color = Color.green;
            AssociatedPlayer.rrHUD.pcMasterRace_quality_title.color = Color.green;
            AssociatedPlayer.stats.currentPCMasterRaceDamageMultiplier = 0.1f * (newQuality - baseQualityLevel);
        }
        else {
            AssociatedPlayer.rrHUD.pcMasterRace_quality.color = Color.red;
            AssociatedPlayer.rrHUD.pcMasterRace_quality_title.color = Color.red;
            AssociatedPlayer.stats.currentPCMasterRaceDamageMultiplier = 0f;
        }

        AssociatedPlayer.rrHUD.pcMasterRace_quality.text = QualitySettingsManager.GetQualityLevelName( newQuality );

        var minResolutionForPowerCrits = 3840*2160; // 4K
        // Needs at least 3840*2160 = 8294400 pixels and the last entry in QualitySettings.names.
        // Any other combination switches the crit mode off again.
        if( newPixels >= minResolutionForPowerCrits && newQuality == QualitySettings.names.Length - 1 ) {
            UnchangingElements.myMeleeCombatScript.TogglePCMasterRacerUnlimitedCritAttack( true );
        }
        else {
            UnchangingElements.myMeleeCombatScript.TogglePCMasterRacerUnlimitedCritAttack( false );
        }
    }

    /// <summary>
    /// Empties only the three static actor lists. The rider variant usage counts, the events and
    /// the read-only wrappers are kept, and the wrappers still view the now-empty lists.
    /// </summary>
    public static void ClearAllActorsLists() {
        allActuated.Clear();
        allInitialized.Clear();
        allActuatedPlayersAndAllies.Clear();
    }

    /// <summary>
    /// Runs only while the component is enabled, which actuation turns on and deactuation turns
    /// off. Both stun states end by polling Time.time here rather than through a timer.
    /// </summary>
    void Update() {
        if( currentCapabilityState == CapabilityState.STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT ) {
            Manage_Stunned_Cant_Attack_Nor_Deflect_State();
        }
        else if( currentCapabilityState == CapabilityState.STUNNED_CANT_ATTACK_NOR_DEFLECT_NOR_DRIVE ) {
            ManageStunned_Cant_Attack_Nor_Deflect_Nor_DriveState();
        }
        // Framerate damage applies only to PC_MASTER_RACE riders that have finished all three
        // setup phases, so it cannot run against a half-built actor.
        if (IsParticipantRRActuated && IsParticipantRRInitialized && IsParticipantRRInitializedForScene && RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE) {
            (HealthTracker as PlayerHealthTracker).HandlePCMasterRacerFramerateDamage();
        }

        
    }

    #region Validate and Gizmos

    /// <summary>
    /// Unity Editor only. Occurs whenever you make a change to this monobehavior in the inspector. Does not fire when the scene starts
    /// </summary>
    public override void OnValidate() {
        // Forwards to the participant's editor validation; this class adds no checks of its own.
        base.OnValidate();
 
    }

    /// <summary>
    /// Unity editor only. Automatically called once every frame
    /// </summary>
    public override void OnDrawGizmos() {
        // After the base gizmos, the actor's mesh preview is drawn at its current pose.
        base.OnDrawGizmos();

        DrawActorMeshGizmos(transform.position, transform.rotation);
    }

    #endregion

	
	/// <summary>
	/// Fails fast: if the bike, rider, helmet or health tracker step returns false, the method
	/// returns false before the actor is added to allInitialized or Initializing_Event fires. The
	/// order matters, since UnchangingElements must exist before the bike is placed, the rider must
	/// exist before the helmet is attached, and the bike script is set up only after the bike
	/// prefab exists.
	/// </summary>
	protected override bool AttemptRRInitializeParticipant() {
		base.AttemptRRInitializeParticipant ();
        // Set self active. We don't want the objects and scripts on us turned on until the scene begins though
        gameObject.SetActive( true );

        // One prefab supplies two separate instances, so a despawn puff and a respawn puff can
        // play at the same time.
        if (spawnSmokePrefab != null) {
            spawnSmoke = Instantiate(spawnSmokePrefab);
            spawnSmoke.transform.parent = transform;
            spawnSmoke.gameObject.name = "Spawn Smoke";

            despawnSmoke = Instantiate(spawnSmokePrefab);
            despawnSmoke.transform.parent = transform;
            despawnSmoke.gameObject.name = "Despawn Smoke";
        }

		// Make sure this is a good actor
        if ( actorAISettings == null ) {
            PDLogger.LogWarning(this, "Asset-This actor doesn't have a reference to his AI setup script in his actor references script.");
            RRUtility.ErrorPause();
        }

		// UnchangingElements is created at the actor's pose and parented under it. From then on
		// its transform is the VehicleTransform used for placement and indicators.
		UnchangingElements = Instantiate<RRActorUnchangingElements> ( Manager<RROverseer>.Instance.GeneralData.ActorUnchangingElementsPrefab, transform.position, transform.rotation);
        UnchangingElements.transform.parent = transform;

        UnchangingElements.actor = this;	// UnchangingElementsPrefab has the instantiation locations on it (wheel, seat, rider end location, etc)

        VehicleTransform = UnchangingElements.transform;

		
		AIBikeController = UnchangingElements.myAIBikeController;
		Bike = UnchangingElements.myBikeScript;

        // Registers each of this actor's rider prefabs once in the static registry with a zero
        // count, so actors that share prefabs share usage counts.
        for (int i = 0; i < riderVariantsPrefabs.Length; i++) {
            if (!riderVariants.Contains (riderVariantsPrefabs [i])) {
                riderVariants.Add (riderVariantsPrefabs [i]);
                riderVariantsUsedCount.Add (0);
            }
        }

        // The same index picks the bike, rider and helmet, keeping matched variants together.
        var randomVariant = RandomlyChoosePrefabVariantIndex();

        // Uses |= so a powershield set in the inspector is kept. Random.Range(0, 100) gives 0 to
        // 99, so a 30 percent setting passes for 30 of the 100 values.
        actorStats.hasPowerShield |= UnityEngine.Random.Range(0, 100) < actorAISettings.percentChanceToHavePowershield;
        // This has to happen before InstantiateHelmetPrefab reads StartWithHelmet, otherwise a
        // shielded rider could still get a helmet.
        if( actorStats.hasPowerShield && actorAISettings.canHavePowershieldAndHelmet == false ) {
            StartWithHelmet = StartingHelmetState.START_WITHOUT_HELMET;
        }

        if( InstantiateBikePrefab(randomVariant) == false ) {
            return false;
        }
        if( InstantiateRiderPrefab(randomVariant) == false ) {
            return false;
        }

        if( InstantiateHelmetPrefab(randomVariant)==false ) {
            return false;
        }
        
        if (InstantiateHealthTrackerPrefab () == false) {
            return false;
        }
        // The jet bike component is added and initialized on this actor's GameObject only when
        // hasJetBike is set.
        if( hasJetBike ) {
            jetBike = gameObject.AddComponent<RRJetBike>();
            jetBike.RRInitialize(this);
        }
        UnchangingElements.myMeleeCombatScript.RRInitializeMeleeCombat( this );
        actorController.RRInitializeController( this );
        
        Bike.RRInitializeRRBike( this ); // Only call this after the first persons character has a bike spawned on them
        
        // Crash and death zone values are set up here only for non-player actors.
        if( IsPlayer==false ) {
            actorStats.SetupActualCrashAndDeathZoneValuesForAIActors();
        }

        UnchangingElements.bikeOnBikeCollideScript.SetupBikeOnBikeCollider( this );

        // Any actor not driven by a local human, including autopilot players, gets AI bike physics
        // and AI references.
        if( IsPlayerControlled==false ) {
            
            Bike.aiPhysicsOverride = true;
            Bike.bikeScriptAI.SetupReferences(this, Bike);
        }
        // Online play needs the multiplayer AI script on VehicleTransform; offline play destroys
        // it. Online AI actors also get AI physics even when marked as players.
        if (OnlineMultiplayerController.onlineModeOn) {
            Bike.bikeScriptMultiplayerAI = VehicleTransform.GetComponent<BikeScriptMultiplayerAI>();
            Bike.bikeScriptMultiplayerAI.SetupReferences(this, Bike);
        }
        if( OnlineMultiplayerController.onlineModeOn && IsOnlineAI ) {
            Bike.aiPhysicsOverride = true;
        }
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            Destroy(Bike.bikeScriptMultiplayerAI);
        }

        // The weapon selector needs the new rider's attachment points and animator before the
        // combat scripts initialize against this actor.
        UnchangingElements.myWeaponSelectScript.riderAttributes = RiderAttributes;
		UnchangingElements.myWeaponSelectScript.riderAnimationScript = RiderAnim;
		UnchangingElements.myWeaponSelectScript.leftHandWeaponTransform = RiderAttributes.LeftHandWeaponAttach;
		UnchangingElements.myWeaponSelectScript.rightHandWeaponTransform = RiderAttributes.RightHandWeaponAttach;
        UnchangingElements.myGeneralCombatScript.RRInitializeGenCombatController( this );
        UnchangingElements.myMeleeCombatScript.RRInitializeMeleeCombat(this);


        // Registers the rider's body, head and auto-aim helper colliders with myDontHurtSelfScript
        // as belonging to this actor.
        UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfCollider( RiderAttributes.mainBodyCollider );
        UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfCollider( RiderAttributes.mainHeadCollider );
        UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfColliders( RiderAttributes.GetAllAutoAimHelperCollidersOnRider() );
        RiderAttributes.RRInitializeRider (this);

        // A helmet gets the same self-collider registration, starts with the run's max health, and
        // is linked to the health tracker and to the head's ragdoll rigidbody. A missing
        // HPColliderScript only logs a warning.
        if (helmet != null) {
            UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfCollider( helmet.GetComponent<Collider>() );
            helmet.associatedActor = this;
            helmet.SetInitialHP( actorStats.startOfRunMaxHealth);
            HPColliderScript helmetHP = helmet.GetComponent<HPColliderScript>();
            if( helmetHP != null ) {
                helmetHP.RRInitializeHpCollider(HealthTracker);
                helmetHP.associatedRigidbody = GetComponent<Rigidbody>();
                helmet.GetComponent<TAGRiderPart>().associatedRagdollRigidbody = RiderAttributes.mainHeadCollider.GetComponent<TAGRiderPart>().associatedRagdollRigidbody;
            }
            else {
                PDLogger.LogWarning( this, "Asset-Our bike is wearing a helmet that's missing its HPColliderScript!" );
            }
        }

        RiderAnim.RRInitializeRiderAnim( this );

        // AI actors and all online actors get an AI melee trigger zone and a projectile detection
        // zone matching their allegiance. Only offline, locally controlled riders get critical
        // kick effects instead.
        if (!IsPlayerControlled || OnlineMultiplayerController.onlineModeOn ) {
            UnchangingElements.myMeleeCombatScript.SetupAIMeleeTriggerZone();

            UnchangingElements.myWeaponSelectScript.DetectZoneForAIProjectileWeapons.allegiance = allegiance;
        }
        else {
            RiderAttributes.SetupCriticalKickEffects();
        }
        Bike.GetComponent<BikeColliderScript>().associatedActor = this; // important for powershield

        Bike.SetupPermanentEffects();

        UnchangingElements.myCombatObject.transform.parent = bikeAttributes.transform; // Floats in the same place as the bike
        Bike.SetupBikePrefabInstance(bikeAttributes);
        Bike.SetupBikeCrashedPhysicsModel();

        // The bike powershield is separate from the rider powershield applied below and depends on
        // actorStats.powerShieldOnBike.
        if( actorStats.powerShieldOnBike ) {
            SetupPowershieldedBike();
        }

        AIBikeController.RRInitializeBikeAI(this);

        // RRHealthTracker
        if (!IsPlayer) {
            // For players this component is handled outside the shown initialize, actuate and
            // teardown paths. Here it is initialized only for non-players.
            HealthTracker.RRInitializeHealthTracker(this);
        }

        UnchangingElements.myWeaponSelectScript.RRInitializeWeaponSelector(this);

        // Covers non-players and online AI. Weapon choice happens before the ranged check, because
        // the check reads the selected weapon.
        if (!IsPlayer || IsOnlineAI) {
            UnchangingElements.myWeaponSelectScript.ChooseAndSetupWeaponForAIActor();
            UnchangingElements.myWeaponSelectScript.SelectInitialWeapon();

            // A hostile rider with a ranged weapon is told to stay ahead of the nearest player.
            // The block at the end of this method then turns that setting into road-node tuning.
            if (UnchangingElements.myWeaponSelectScript.currentWeaponSelected is ProjectileWeaponBase && IsAllyOfPlayer == false) {
                actorAISettings.StayInFrontNearestPlayer = true;
            }
            
            Destroy( UnchangingElements.myCameraPivot.gameObject ); // Actors don't need camera scripts, it only slows the program down
            Destroy( UnchangingElements.rearViewMirrorCamera.gameObject );
            Destroy( UnchangingElements.myDynamicCameraZone.gameObject );

            RiderAnim.DisableCounterLeanLayer();

            // Powershield
            if( actorStats.hasPowerShield ) {
                
                // The rider powershield covers the body, the helmet or the bare head, the
                // substance tags and the current weapon. A destroy effect is then parented at the
                // shield attach point along with the shield sounds.
                RiderAttributes.AddPowerShieldMaterialToRiderBody();

                if( helmet != null ) {
                    RiderAttributes.AddPowerShieldMaterialToRiderHelmet();
                }
                else {
                    RiderAttributes.AddPowerShieldToHelmetlessHead();
                }

                RiderAttributes.ReplaceSubstanceTagsWithPowershieldSubstanceTag();

                UnchangingElements.myWeaponSelectScript.currentWeaponSelected.TogglePowershieldMaterialsAndSubstanceTags(true);

                PowershieldDestroyEffect = Instantiate( Manager<RROverseer>.Instance.GeneralData.PowerShieldDestroyEffect );
                PowershieldDestroyEffect.transform.SetParent( RiderAttributes.ShieldAttachPoint );
                PowershieldDestroyEffect.transform.localPosition = Vector3.zero;
                PowershieldDestroyEffect.transform.localRotation = Quaternion.identity;

                SetupPowershieldSounds();

            } // End powershield

        } // End if not player
        else {
            // Players get the rear-view mirror offline, or online only when this computer controls
            // them.
            if( !OnlineMultiplayerController.onlineModeOn || OnlineMultiplayerController.onlineModeOn && multiplayerActorControl == MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER ) {
                UnchangingElements.rearViewMirrorCamera.gameObject.SetActive( true );
            }
        }

        // The HANS profile gets a powershield on every initialization, whatever the random roll
        // said. It follows the same material, tag, effect and sound steps as AI riders, minus the
        // weapon toggle.
        if (IsPlayer) {
            if( AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HANS ) {
                actorStats.hasPowerShield = true;

                RiderAttributes.AddPowerShieldMaterialToRiderBody();

                if( helmet != null ) {
                    RiderAttributes.AddPowerShieldMaterialToRiderHelmet();
                }
                else {
                    RiderAttributes.AddPowerShieldToHelmetlessHead();
                }

                RiderAttributes.ReplaceSubstanceTagsWithPowershieldSubstanceTag();

                PowershieldDestroyEffect = Instantiate( Manager<RROverseer>.Instance.GeneralData.PowerShieldDestroyEffect );
                PowershieldDestroyEffect.transform.SetParent( RiderAttributes.ShieldAttachPoint );
                PowershieldDestroyEffect.transform.localPosition = Vector3.zero;
                PowershieldDestroyEffect.transform.localRotation = Quaternion.identity;

                SetupPowershieldSounds();

            }
        }
    

        // Placed after all places that can set StayInFrontNearestPlayer, so both the inspector
        // setting and the ranged-weapon rule take effect.
        if( actorAISettings.StayInFrontNearestPlayer ) {
            AIBikeController.NeverMagnet = true;
            AIBikeController.numberOfRoadNodesToStayNearTarget = Manager<RROverseer>.Instance.AIData.NumberOfRoadNodesAwayFromPlayerForStayInFrontAI;
        }

        // Parenting the chosen rider under the bike
        RiderAttributes.transform.parent = Bike.rrBikeAttributes.transform;
        // The rider is moved onto the bike's pivot position only; its rotation is left as
        // instantiated. Online_ChangeRider also copies the pivot rotation.
        RiderAttributes.transform.position = Bike.rrBikeAttributes.riderPivotPosition.position;

        // Non-optimized riders carry their own ragdoll, which is initialized here and parented
        // under the bike.
        if (!RiderAttributes.DEBUG_IsOptimized && ragdoll != null) {
            ragdoll.RRInitialize();
            
            ragdoll.transform.parent = Bike.rrBikeAttributes.transform;
            ragdoll.associatedActor = this;
        }

        RiderAnim.SetRiderPose( Bike.rrBikeAttributes.riderPose );
       
        // With a helmet on, the head collider is turned off, which leaves the helmet's collider to
        // take head hits.
        if (helmet!=null) {
            RiderAttributes.DeactivateHeadCollider();
        }

        if (UnchangingElements.impactEffectLocationForBikeCollisions != null) {
            UnchangingElements.impactEffectLocationForBikeCollisions.parent = Bike.rrBikeAttributes.transform;
        }

        // Online, the MultiplayerActorController is found on the parent of UnchangingElements,
        // which is this actor.
        if (OnlineMultiplayerController.onlineModeOn) {
            myMultiplayerActorControllerScript = UnchangingElements.transform.parent.GetComponent<MultiplayerActorController>();
        }

        // The THANOS rider's garage display hand is hidden during play.
        if (RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS) {
            RiderAttributes.thanosHandForGarageDisplayScreen.SetActive( false );
        }

        
        // We want to find every single actor that's active and go after their stuff, so this list is needed
        // Entire Class "RRActor" is known as 'Actor' in other scripts
        allInitialized.Add(this);
        // The actor is added to allInitialized before listeners are told, so handlers already see
        // it in AllInitialized.
        if (Initializing_Event != null)
            Initializing_Event(this);

        return true;
	}
    /// <summary>
    /// Sets up the bike's powershield material and a crash effect parented to the bike, 0.5 up and
    /// 1.3 forward. AI riders with a shielded bike also lose their collision-avoidance trigger.
    /// </summary>
    public void SetupPowershieldedBike() {
        Bike.rrBikeAttributes.SetupPowerShieldMaterial();
        powerShieldBikeCrashCarEffect = Instantiate(Manager<RROverseer>.Instance.GeneralData.PowerShieldBikeCarCrashEffect);
        powerShieldBikeCrashCarEffect.transform.SetParent(Bike.bikeTransform);
        powerShieldBikeCrashCarEffect.transform.localPosition = new Vector3( 0, 0.5f, 1.3f );
        powerShieldBikeCrashCarEffect.transform.localRotation = Quaternion.identity;

        if( IsPlayer == false ) {
            UnchangingElements.myAIBikeController.collisionAvoidanceTriggerBox.gameObject.SetActive( false );
        }
    }
    /// <summary>
    /// Both sounds are instantiated from overseer data and parented at the bike's origin.
    /// AttemptRRActuateParticipant starts the looping one when it exists.
    /// </summary>
    public void SetupPowershieldSounds() {
        PowershieldDestroySound = Instantiate( Manager<RROverseer>.Instance.GeneralData.PowerShieldDestroySound );
        PowershieldLoopingSound = Instantiate( Manager<RROverseer>.Instance.GeneralData.PowerShieldLoopingSound );
        PowershieldDestroySound.transform.SetParent(Bike.bikeTransform);
        PowershieldDestroySound.transform.localPosition = Vector3.zero;
        PowershieldLoopingSound.transform.SetParent(Bike.bikeTransform);
        PowershieldLoopingSound.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Expects helmet to be non-null. The self-collider check stops the same helmet collider from
    /// being registered twice across revives.
    /// </summary>
    public void RespawnHelmetForPlayerOnRevive() {
        if (!UnchangingElements.myDontHurtSelfScript.selfColliders.Contains( helmet.GetComponent<Collider>() )) {
            UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfCollider (helmet.GetComponent<Collider>());
        }

        helmet.associatedActor = this;
        helmet.Reset();

        // The helmet is put back on the rider's helmet attach point, reset and returned to full
        // run health.
        helmet.transform.parent = RiderAttributes.HelmetAttach;
        helmet.transform.position = RiderAttributes.HelmetAttach.position;
        helmet.transform.rotation = RiderAttributes.HelmetAttach.rotation;

        helmet.SetInitialHP( actorStats.startOfRunMaxHealth);
        HPColliderScript helmetHP = helmet.GetComponent<HPColliderScript>();
        if( helmetHP != null ) {
            helmetHP.RRInitializeHpCollider(HealthTracker);
            helmetHP.associatedRigidbody = GetComponent<Rigidbody>();
            helmet.GetComponent<TAGRiderPart>().associatedRagdollRigidbody = RiderAttributes.mainHeadCollider.GetComponent<TAGRiderPart>().associatedRagdollRigidbody;

        }
        else {
            PDLogger.LogWarning( this, "Asset-Our bike is wearing a helmet that's missing its HPColliderScript!" );
        }		
		RiderAttributes.DeactivateHeadCollider();
    }

    /// <summary>
    /// Undoes initialization: weapons, rider visuals and ragdoll first, then AI, animation, bike,
    /// controller and combat. After that the actor leaves allInitialized and TearingDown_Event
    /// fires.
    /// </summary>
    protected override void AttemptRRTeardownParticipant() {
        
        UnchangingElements.myWeaponSelectScript.RRTeardownWeaponSelector();

        // VISUALS
        RiderAttributes.RRTeardown();
        // ReleaseRagdoll clears the reference only for optimized riders. A non-optimized rider's
        // own ragdoll is still set here and gets torn down just below.
        ReleaseRagdoll();
        
        // RRHealthTracker
        if (!IsPlayer) {
            HealthTracker.RRTeardownHealthTracker();
        }
        if( ragdoll != null ) {
            ragdoll.RRTeardown();
        }

        AIBikeController.RRTeardownBikeAI();
        RiderAnim.RRTeardownRiderAnim();
        Bike.RRTeardownRRBike();
        actorController.RRTeardownController();
        UnchangingElements.myMeleeCombatScript.RRTeardownMeleeCombat();
        UnchangingElements.myGeneralCombatScript.RRTeardownGenCombatController();

        allInitialized.Remove(this);
       
        if( TearingDown_Event != null )
            TearingDown_Event.Invoke(this);

        // When the local online player is torn down, the controller is flagged so the local player
        // can be set up again.
        if (OnlineMultiplayerController.onlineModeOn && myMultiplayerActorControllerScript != null && myMultiplayerActorControllerScript.isLocalPlayer) {
            OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp = false;
        }
    }

    #region My Initialize Functions

    /// <summary>
    /// An index past the array end falls back to the last bike. For example, with 3 bikes index 4
    /// uses bikes[2]. An empty array or a null slot logs, pauses and fails initialization.
    /// </summary>
    bool InstantiateBikePrefab( int variantIndexToChoose ) {
        RRBikeAttributes bike = null;
        if (variantIndexToChoose < motorcycleVariantsPrefabs.Length) {
            bike = motorcycleVariantsPrefabs [variantIndexToChoose];
        } else {
            if (motorcycleVariantsPrefabs.Length > 0)
                bike = motorcycleVariantsPrefabs.Last();
        }

        if (bike == null) {
            PDLogger.LogWarning( this, "Asset-The MotorcyclePrefab variable is unnassigned in the ActorReferencesScript for bike " + this.name + ". Shutting down this actor." );
            RRUtility.ErrorPause ();
            return false;
        }

        // The bike is placed at the instantiation point on UnchangingElements, so that point must
        // exist before the bike is created.
        if (UnchangingElements.motorcyclePrefabInstantiationPoint == null) {
            PDLogger.LogWarning( this, "Asset-The instantiation point for our motorcycle prefab is unassigned in our UnchangingElements Prefab script." );
            RRUtility.ErrorPause ();
            return false;
        }

		bikeAttributes = Instantiate<RRBikeAttributes> (bike);
        bikeAttributes.transform.parent = UnchangingElements.transform;
        bikeAttributes.transform.position = UnchangingElements.motorcyclePrefabInstantiationPoint.position;
		bikeAttributes.transform.rotation = UnchangingElements.motorcyclePrefabInstantiationPoint.rotation;

		bikeAttributes.associatedActor = this;

        return true;
    }
    /// <summary>
    /// Uses the same last-entry fallback as the bike. The rider is created unparented at the
    /// actor's pose, and initialization later moves it under the bike.
    /// </summary>
    bool InstantiateRiderPrefab( int variantIndexToChoose ) {
        RRRiderAttributes riderPrefab = null;
        if (variantIndexToChoose < riderVariantsPrefabs.Length) {
            riderPrefab = riderVariantsPrefabs [variantIndexToChoose];
        } else {
            if (riderVariantsPrefabs.Length > 0) {
                riderPrefab = riderVariantsPrefabs.Last ();
            }
        }
        

        if( riderPrefab == null ) {
            PDLogger.LogWarning( this, "Asset-The riderPrefab variable is unnassigned in the ActorReferencesScript for bike " + this.name );
            RRUtility.ErrorPause();
            return false;
        }

        RiderAttributes = Instantiate<RRRiderAttributes>( riderPrefab );
        RiderAttributes.transform.position = transform.position;
        RiderAttributes.transform.rotation = transform.rotation;

        RiderAnim = RiderAttributes.GetComponent<RiderAnimScript>();
        RiderLookAtScript = RiderAttributes.GetComponent<RiderLookAtScript>();

        Highlighter = RiderAttributes.highlighter;

        // Only non-optimized riders take their ragdoll from the rider prefab. Optimized riders get
        // one later from the pool through GetRagdoll.
        if (!RiderAttributes.DEBUG_IsOptimized) {
            ragdoll = RiderAttributes.GetComponent<RagdollController>();
        }

        return true;
    }

    /// <summary>
    /// Used to dynamically replace the rider prefab and helmet prefab in the middle of the game session for onlineMP
    /// </summary>
    public void Online_ChangeRider() {
        // A remote-controlled actor drops all weapons before its rider object is destroyed.
        if (multiplayerActorControl == MultiplayerActorControl.CONTROLLED_OVER_NETWORK) {
            UnchangingElements.myWeaponSelectScript.DropAllWeapons();
        }

        Destroy(RiderAttributes.gameObject);
        // The team setup decides which prefabs the variant arrays hold before index 0 is
        // instantiated from them.
        OnlineMultiplayerController.Instance.SetupRiderForTeam(this, myMultiplayerActorControllerScript.thisPlayersChoices.riderChoice, myMultiplayerActorControllerScript.myTeam, AssociatedPlayer);
        InstantiateRiderPrefab(0); // WON'T WORK FOR ANYTHING BUT 1 VARIANT
        InstantiateHelmetPrefab(0); // WON'T WORK FOR ANYTHING BUT 1 VARIANT

        // Repeats the rider-dependent wiring from initialization, because the old rider's
        // attachment points and colliders were destroyed with it.
        UnchangingElements.myWeaponSelectScript.riderAttributes = RiderAttributes;
        UnchangingElements.myWeaponSelectScript.riderAnimationScript = RiderAnim;
        UnchangingElements.myWeaponSelectScript.leftHandWeaponTransform = RiderAttributes.LeftHandWeaponAttach;
        UnchangingElements.myWeaponSelectScript.rightHandWeaponTransform = RiderAttributes.RightHandWeaponAttach;


        UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfCollider(RiderAttributes.mainBodyCollider);
        UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfCollider(RiderAttributes.mainHeadCollider);
        UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfColliders( RiderAttributes.GetAllAutoAimHelperCollidersOnRider() );
        RiderAttributes.RRInitializeRider(this);

        if (helmet != null) {
            UnchangingElements.myDontHurtSelfScript.AddAdditionalSelfCollider(helmet.GetComponent<Collider>());
            helmet.associatedActor = this;
            helmet.SetInitialHP(actorStats.startOfRunMaxHealth);
            HPColliderScript helmetHP = helmet.GetComponent<HPColliderScript>();
            if (helmetHP != null) {
                helmetHP.RRInitializeHpCollider(HealthTracker);
                helmetHP.associatedRigidbody = GetComponent<Rigidbody>();
                helmet.GetComponent<TAGRiderPart>().associatedRagdollRigidbody = RiderAttributes.mainHeadCollider.GetComponent<TAGRiderPart>().associatedRagdollRigidbody;
            } else {
                PDLogger.LogWarning( this, "Asset-Our bike is wearing a helmet that's missing its HPColliderScript!" );
            }

        }

        // Unlike first-time setup, the animator is also actuated here, since the swap happens
        // while the actor is already running.
        RiderAnim.RRInitializeRiderAnim(this);
        RiderAnim.RRActuateRiderAnim();

        // Position and rotation are both copied from the bike's pivot, then the bike's rider pose
        // is applied.
        RiderAttributes.transform.parent = Bike.rrBikeAttributes.transform;
        RiderAttributes.transform.position = Bike.rrBikeAttributes.riderPivotPosition.position;
        RiderAttributes.transform.rotation = Bike.rrBikeAttributes.riderPivotPosition.rotation;

        RiderAnim.SetRiderPose(Bike.rrBikeAttributes.riderPose);

        if (helmet != null)
            RiderAttributes.DeactivateHeadCollider();

        // Local and remote riders set different animator flags after the swap.
        if (!myMultiplayerActorControllerScript.isLocalPlayer) {
            RiderAnim.Animator.SetBool(AnimHash.OnlineAttackBool, true);
        } else {
            RiderAnim.Animator.SetBool(AnimHash.OnlineKickBool, true);
        }
    }

    /// <summary>
    /// Returns true on every path, so a rider without a helmet never fails initialization.
    /// START_WITHOUT_HELMET skips the helmet online and for offline AI, but offline players still
    /// get one. RANDOM_CHANCE_OF_HELMET is a 50/50 roll for offline AI only and gives a helmet in
    /// every other case.
    /// </summary>
    public bool InstantiateHelmetPrefab( int variantIndexToChoose ) {
        // Optimization to save RBG
        if (StartWithHelmet == StartingHelmetState.START_WITHOUT_HELMET) {
            if( OnlineMultiplayerController.onlineModeOn ) {
                return true;
            }
            else if (IsPlayer == false) {
                return true;
            }
            
        }

        if( IsPlayer == false && StartWithHelmet == StartingHelmetState.RANDOM_CHANCE_OF_HELMET ) {
            // 50/50 chance of a helmet
            if( OnlineMultiplayerController.onlineModeOn == false && UnityEngine.Random.value < 0.5f ) {
                return true;
            }
        }

        // The helmet index uses the same last-entry fallback as the bike and rider. If no prefab
        // is found, nothing is created and the method still returns true.
        Helmet helmetPrefab = null;
        if (variantIndexToChoose < helmetVariantsPrefabs.Length) {
            helmetPrefab = helmetVariantsPrefabs [variantIndexToChoose];
        } else {
            if (helmetVariantsPrefabs.Length > 0) {
                helmetPrefab = helmetVariantsPrefabs.Last ();
            }
        }

        // The helmet is attached at the rider's HelmetAttach point, so the rider has to be
        // instantiated first.
        if (helmetPrefab != null) {
            helmet = Instantiate<Helmet>(helmetPrefab);
            helmet.transform.parent = RiderAttributes.HelmetAttach;
            helmet.transform.position = RiderAttributes.HelmetAttach.position;
            helmet.transform.rotation = RiderAttributes.HelmetAttach.rotation;
            helmet.gameObject.AddComponent<TAGRiderHeadArea> ();

            // THANOS and PC_MASTER_RACE take their hair animator from the helmet's
            // HairAnimatorReference.
            if (RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS || RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE) {
                RiderAttributes.hairAnimator = helmet.gameObject.GetComponent<HairAnimatorReference> ().hairAnimator;
            }
        }
        return true;
    }
    /// <summary>
    /// HealthTrackerScript has to be assigned. Without it the actor logs, pauses and fails
    /// initialization, because other steps use HealthTracker.
    /// </summary>
    bool InstantiateHealthTrackerPrefab() {
        if (HealthTrackerScript == null) {
            PDLogger.LogErrorFormat(this, "Actor doesn't have a healthtracker prefab. He won't be able to lose or gain HP!\nActor: '{0}'", name);
            RRUtility.ErrorPause();
            return false;
        }
        //used to be healthtracker.prefab, but switched it to dynamically load the HealthTracker script. 
        HealthTracker = Instantiate<HealthTracker>(HealthTrackerScript);
        // The tracker is placed at the actor's pose and parented under it.
        HealthTracker.transform.parent = transform;
        HealthTracker.transform.position = transform.position;
        HealthTracker.transform.rotation = transform.rotation;

        return true;
    }

    #endregion

    
    /// <summary>
    /// The scene-level step comes after initialization and needs UnchangingElements and
    /// AIBikeController to already exist.
    /// </summary>
    protected override bool AttemptRRInitializeParticipantForScene() {
        base.AttemptRRInitializeParticipantForScene();

        UnchangingElements.myMeleeCombatScript.RRInitializeMeleeCombatForScene();
        AIBikeController.RRInitializeBikeAIForGameplay();

        // The online AI bike controller is initialized only in online mode.
        if (OnlineMultiplayerController.onlineModeOn) {
            UnchangingElements.myOnlineAIBikeController.RRInitialize(this);
        }

        AttemptToSetDefaultIndicatorTexture();
        
        return true;
    }
    /// <summary>
    /// Undoes the scene step in reverse order: bike AI first, then melee combat.
    /// </summary>
    protected override bool AttemptRRTeardownParticipantForScene() {
        base.AttemptRRTeardownParticipantForScene();

        AIBikeController.RRTeardownBikeAIForGameplay();
        UnchangingElements.myMeleeCombatScript.RRTeardownMeleeCombatForScene();

        return true;
    }


    /// <summary>
    /// The GameObject is activated first because components under it were left inactive. If a
    /// parent is still inactive, activeInHierarchy stays false and actuation fails before anything
    /// is started.
    /// </summary>
    protected override bool AttemptRRActuateParticipant() {
        // Because some referenced components are tunred off we have to turn on the GameObject
        gameObject.SetActive(true);
        if( gameObject.activeInHierarchy == false ) {
            Debug.LogErrorFormat( this, "Init-RRActor '{0}' cannot actuate because the GameObject is not activated ", name );
            return false;
        }
		base.AttemptRRActuateParticipant ();

        UnchangingElements.myMeleeCombatScript.RRActuateMeleeCombat();
        UnchangingElements.myGeneralCombatScript.RRActuateGenCombatController();
        UnchangingElements.myWeaponSelectScript.RRActuateWeaponSelector();
		AIBikeController.RRActuateBikeAI();

        actorController.RRActuateController();

        Bike.RRActuateRRBike();
        RiderAnim.RRActuateRiderAnim();

        // The looping shield sound only exists if SetupPowershieldSounds ran during
        // initialization.
        if( PowershieldLoopingSound != null ) {
            PowershieldLoopingSound.loop = true;
            PowershieldLoopingSound.Play();
        }

        if( jumpJets != null ) {
            jumpJets.RRActuate();
        }

        if (!IsPlayer) {
            HealthTracker.RRActuateHealthTracker();
        }
        
        // The relocation loop runs while the actor is actuated. StopAllCoroutines in deactuation
        // ends it along with any other coroutine on this component.
        StartCoroutine (BringBackActorIfTooFarDownTheRoadLoop ());

        // Enabling the component lets Update start managing stun timers.
        enabled = true;

        // The actuated lists are filled only after every subsystem has actuated, so listeners and
        // readers see a running actor.
        if( IsPlayer || IsAllyOfPlayer ) {
            allActuatedPlayersAndAllies.Add( this );
        }
        allActuated.Add( this );
        if( Actuating_Event != null )
            Actuating_Event.Invoke(this);

        return true;
	}
    /// <summary>
    /// Reverses actuation: subsystems are deactuated, coroutines stopped, Update disabled, and then
    /// the actor is removed from the lists before Deactuating_Event fires.
    /// </summary>
    protected override void AttemptRRDeactuateParticipant() {
        
        RiderAnim.RRDeactuateRiderAnim();
        Bike.RRDeactuateRRBike();
        actorController.RRDeactuateController();
        UnchangingElements.myWeaponSelectScript.RRDeactuateWeaponSelector();
        UnchangingElements.myMeleeCombatScript.RRDeactuateMeleeCombat();
        UnchangingElements.myGeneralCombatScript.RRDeactuateGenCombatController();
        AIBikeController.RRDeactuateBikeAI();

        if( ragdoll != null ) {
            ragdoll.RRDeactuateRagdollController();
        }
        if( jumpJets != null ) {
            jumpJets.RRDeactuate();
        }

        if (!IsPlayer) {
            HealthTracker.RRDeactuateHealthTracker();
        }

        StopAllCoroutines();
        
        enabled = false;

        if( IsPlayer || IsAllyOfPlayer ) {
            allActuatedPlayersAndAllies.Remove( this );
        }
        allActuated.Remove( this );


        if( Deactuating_Event != null )
            Deactuating_Event.Invoke( this );
        
    }

    /// <summary>
    /// Picks the least-used rider among this actor's prefabs, counted across all actors. Ties go to
    /// the earliest entry because the comparison is strict. For example, with counts A=2, B=1, C=1,
    /// B is picked, its count becomes 2, and index 1 is returned.
    /// </summary>
    int RandomlyChoosePrefabVariantIndex() {
        // keep track of which variant has been used the least and spawn it
        var lowestVariantSpawnedSoFar = Int32.MaxValue;
        // Starting from Int32.MaxValue means the first prefab always sets the minimum.
        RRRiderAttributes lowestSpawnedRider = null;

        for (int i = 0; i < riderVariantsPrefabs.Length; i++) {
            var indexOfCurrentRider = riderVariants.IndexOf(riderVariantsPrefabs[i]);

            // The count lives in the shared registry, so the prefab is looked up there and not by
            // its position in this actor's array.
            if ( riderVariantsUsedCount[indexOfCurrentRider] < lowestVariantSpawnedSoFar) {
                lowestVariantSpawnedSoFar = riderVariantsUsedCount[indexOfCurrentRider];
                lowestSpawnedRider = riderVariantsPrefabs[i];
            }
        }

        // The increment goes to the registry slot, while the returned value is the position in
        // this actor's own prefab array.
        var reflectionFixed = riderVariants.IndexOf(lowestSpawnedRider);
        riderVariantsUsedCount[reflectionFixed]++;

        var returnValue = riderVariantsPrefabs.IndexOf(lowestSpawnedRider);

        return returnValue;
    }

    /// <summary>
    /// Completely shuts down any AI actor who's dawdled too long behind all players. Shuts itself down so as not
    /// to overburden the device when not needed
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator ShutDownIfTooFarBehindPlayerLoop() {
        // This cull loop does nothing online.
        if (OnlineMultiplayerController.onlineModeOn) {
            yield break;
        }

        // Polls every 2 seconds until a mission exists, because the participant checks below need
        // one.
        while (RRGameMode.Current.CurrentMission == null) {
            // will wait until race or war starts
            yield return new WaitForSeconds( 2f );
        }
        // Players, allies and mission participants are never culled.
        if (IsPlayer || IsAllyOfPlayer || RRGameMode.Current.CurrentMission.IsMissionParticipant( this )) {
            // Never shutdown Gameplay/mission participants
            yield break;
        }

        yield return new WaitForSeconds( 2f );

        // Checks repeatedly while alive. Each pass finds the smallest NextNodeIndex among players,
        // which is the rearmost player, and compares this actor's node with it.
        while (HealthTracker.isAlive) { 
            if (AIBikeController != null) {
                // Even if we're not on our TargetBikeActor's side of the map's fork because of settings on RRActorAISettings, we want to shut down
                // if the player has won
                int roadNodeInFrontOfAutopilotActor = RoadPosition.NextNodeIndex;
                // Starts at Int32.MaxValue so the first player's node always replaces it.
                int furthestDownPlayerTrackHasgone = Int32.MaxValue;
                
                foreach( var p in RRGameMode.Current.Players) {
                    int playersAbsoluteRoadPosition = p.actor.RoadPosition.NextNodeIndex;

                    if (playersAbsoluteRoadPosition < furthestDownPlayerTrackHasgone) {
                        furthestDownPlayerTrackHasgone = playersAbsoluteRoadPosition;
                    }
                }

                // The actor is culled only if it is behind the rearmost player by more than the
                // margin, no player is credited with its kill, and it is not being grabbed.
                if (roadNodeInFrontOfAutopilotActor < furthestDownPlayerTrackHasgone) {
                    // Riders summoned behind the players and aligned forward get a 40-node margin;
                    // other riders get 15. For example, rearmost player at node 100 and actor at
                    // node 50 with margin 15: 100 - 50 = 50 > 15, so it is culled.
                    var minRoadNodesAheadAIRidersAreToStayInCullZone = summonedPositionRelativeToPlayers == SummonedPositionRelativeToPlayers.BEHIND_PLAYERS_AND_FORWARD_ALIGN ? 40 : 15;

                    if (furthestDownPlayerTrackHasgone - roadNodeInFrontOfAutopilotActor > minRoadNodesAheadAIRidersAreToStayInCullZone && HealthTracker.playerWhoWillGetCreditForKill == null && currentCapabilityState != CapabilityState.GRABBED_BY_OTHER_RIDER) {
                        (HealthTracker as ActorHealthTracker).AutoCullBecauseTooFarBehindPlayers ();
                    }
                }
            }
            
            // The random 3 to 4.5 second wait spreads checks from different actors across frames.
            yield return new WaitForSeconds( UnityEngine.Random.Range( TimeBetweenChecksForTooFarBehindPlayers, TimeBetweenChecksForTooFarBehindPlayers * 1.5f ) );
        }
    }

    /// <summary>
    /// If the actor gets a certain distance ahead of the furthest back player, this code moves him back behind the furthest
    /// back player
    /// </summary>
    /// <returns></returns>
    IEnumerator BringBackActorIfTooFarDownTheRoadLoop() {

        // Polls every 2 seconds until a mission exists.
        while (RRGameMode.Current.CurrentMission == null) {
            // will wait until race or war starts
            yield return new WaitForSeconds( 2f );
        }

        // Online riders, players and mission participants are never moved back.
        if (OnlineMultiplayerController.onlineModeOn || IsPlayer || RRGameMode.Current.CurrentMission.IsMissionParticipant( this )) {
            // Never move back Gameplay/mission participants
            yield break;
        }

        yield return new WaitForSeconds( 2f );

        // Each pass walks the players from farthest ahead to farthest back and stops at the first
        // player the actor is not behind. If the actor is more than 75 nodes ahead of that player,
        // it is moved back to that player's node + 75. When a player ahead of that one exists, the
        // actor must also be more than 15 nodes behind that player.
        while (HealthTracker.isAlive) {
            if (AIBikeController != null) {
                // The flag decides whether a move happens. The -999 is never used, because the
                // index is always set together with the flag.
                var alreadyDidBringBackTriggerValidaiton = false;
                int furthestBackPlayerRoadNodeIndex = -999;
                // Compare my road node to navigate to versus each players road node to navigate to. Always use route to next room choices, as that always must be on the same side of the fork's divider/line
                int myVeryFirstRoadNodeInFrontofBike = AIBikeController.IsDrivingOnAlternateRoute ? AIBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake : RoadPosition.NextNodeIndex;
                // On an alternate route both the actor and the players are compared by the
                // route-rider-will-take node index; otherwise the main-road NextNodeIndex is used.
                RRPlayer[] arrayOfPlayersFarthestDownTheRoadToLeastFar = AIBikeController.IsDrivingOnAlternateRoute ? GetSortedArrayOfPlayers_FarthestDownTheRoadToLeastFar_AlternatePath() : GetSortedArrayOfPlayers_FarthestDownTheRoadToLeastFar_MainRoad();

                for (int i = 0; i < arrayOfPlayersFarthestDownTheRoadToLeastFar.Length; ++i) {
                    int myTargetPlayersVeryFirstRoadNodeInFrontofBike = AIBikeController.IsDrivingOnAlternateRoute ? arrayOfPlayersFarthestDownTheRoadToLeastFar [i].actor.AIBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake : arrayOfPlayersFarthestDownTheRoadToLeastFar [i].actor.RoadPosition.NextNodeIndex;

                    // Example with players at 300 and 100 and the actor at 200: behind 300, so it
                    // continues. At 100, 200 > 175, and since 200 < 300 - 15, it moves to 175. Had
                    // the actor been at 290, 290 is not < 285, so it stays.
                    if (myVeryFirstRoadNodeInFrontofBike < myTargetPlayersVeryFirstRoadNodeInFrontofBike) {
                        // behind this player, check the next one
                        continue;
                    } else if (myVeryFirstRoadNodeInFrontofBike > myTargetPlayersVeryFirstRoadNodeInFrontofBike + RoadNodesInFrontOfPlayerToAutoBringBack) {
                        // is far ahead of targeted players
                        if (i != 0) {
                            // The actor is only moved if it is well behind the player just ahead
                            // in the sorted order, so a rider keeping up near a leading player is
                            // left alone.
                            int targetsPlayersTargetPlayersVeryFirstRoadNodeInFrontofBike = AIBikeController.IsDrivingOnAlternateRoute ? arrayOfPlayersFarthestDownTheRoadToLeastFar [i - 1].actor.AIBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake : arrayOfPlayersFarthestDownTheRoadToLeastFar [i - 1].actor.RoadPosition.NextNodeIndex;

                            if (myVeryFirstRoadNodeInFrontofBike < targetsPlayersTargetPlayersVeryFirstRoadNodeInFrontofBike - MinRoadNodesBehindPlayerInFrontOfUsToAutoBringBack) {
                                alreadyDidBringBackTriggerValidaiton = true;
                                furthestBackPlayerRoadNodeIndex = myTargetPlayersVeryFirstRoadNodeInFrontofBike + RoadNodesInFrontOfPlayerToAutoBringBack;

                                break;
                            } else {
                                // too close to target players targeted player, look at next closest player to actor
                                break;
                            }
                        } else {
                            // The farthest-ahead player has nobody in front, so being more than 75
                            // nodes ahead of it is enough. For example, a single player at 100 and
                            // the actor at 180 moves the actor to 175.
                            alreadyDidBringBackTriggerValidaiton = true;
                            furthestBackPlayerRoadNodeIndex = myTargetPlayersVeryFirstRoadNodeInFrontofBike + RoadNodesInFrontOfPlayerToAutoBringBack;

                            break;
                        }

                    } else {
                        // is near targeted players, but not within bring back distance away
                        break;
                    }
                }

                if (alreadyDidBringBackTriggerValidaiton) {
                    // The current speed is saved so it can be applied along the new heading after
                    // the teleport.
                    var myCurrentSpeed = Bike.Rigidbody.velocity.magnitude;

                    if (AIBikeController.IsDrivingOnAlternateRoute) {
                        // The index is clamped to Length - 2 so the next node exists to give a
                        // heading on the alternate path.
                        furthestBackPlayerRoadNodeIndex = Mathf.Min( furthestBackPlayerRoadNodeIndex, AIBikeController.roadData.nodes.Length - 2 );

                        VehicleTransform.position = AIBikeController.roadData.nodes[furthestBackPlayerRoadNodeIndex].position;
                        // On the alternate path the heading comes from this node towards the next
                        // one, and then both front/behind node searches are recomputed.
                        VehicleTransform.rotation = Quaternion.LookRotation( (AIBikeController.roadData.nodes[furthestBackPlayerRoadNodeIndex + 1].position - AIBikeController.roadData.nodes[furthestBackPlayerRoadNodeIndex].position).normalized );
                        AIBikeController.DetermineRoadNodesInFrontAndBehindActor( AIBikeController.SearchRadius.All, true );
                        AIBikeController.DetermineRoadNodesInFrontAndBehindActorAltPath( AIBikeController.SearchRadius.All );
                    }
                    else {
                        // On the main road the heading comes from the node's stored direction, and
                        // RoadPosition is updated in place before the alternate-path nodes are
                        // refreshed.
                        RoadNode[] roadNodes = Manager<RRSceneManager>.Instance.mainRoad.nodes;
                        furthestBackPlayerRoadNodeIndex = Mathf.Min( furthestBackPlayerRoadNodeIndex, roadNodes.Length - 2 );

                        VehicleTransform.position = roadNodes[furthestBackPlayerRoadNodeIndex].position;
                        VehicleTransform.rotation = Quaternion.LookRotation( roadNodes[furthestBackPlayerRoadNodeIndex].direction );
                        RoadPosition.UpdatePosition( VehicleTransform.position, VehicleTransform.forward, furthestBackPlayerRoadNodeIndex, true, AIBikeController );

                        AIBikeController.DetermineRoadNodesInFrontAndBehindActorAltPath(AIBikeController.SearchRadius.All);
                    }

                    // The same speed is applied along the new forward, so the rider is not left
                    // stopped at the new spot. Controls are then updated right away.
                    Bike.Rigidbody.velocity = VehicleTransform.forward * myCurrentSpeed;
                    AIBikeController.UpdateBikeControls( true );
                }
            }

            // The random 7 to 10.5 second wait between checks spreads actors out over time.
            yield return new WaitForSeconds( UnityEngine.Random.Range( TimeBetweenChecksForTooFarInFrontOfPlayers, TimeBetweenChecksForTooFarInFrontOfPlayers * 1.5f ) ); // keep checking every x secs, not multiple times per frame
        }
    }
    /// <summary>
    /// Doesn't take into account Alternate path riders
    /// </summary>
    /// <returns></returns>
    RRPlayer[] GetSortedArrayOfPlayers_FarthestDownTheRoadToLeastFar_MainRoad() {

        // A copy of the player list is sorted, so RRGameMode's own list keeps its order.
        var playerList = RRGameMode.Current.Players;
        var playerListCopy = new RRPlayer[playerList.Count];
        playerList.CopyTo(playerListCopy, 0);

        // A single player is returned without sorting.
        if (playerListCopy.Length == 1) {
            return playerListCopy;
        }

        RRPlayer swapHolder = null;

        // Bubble sort in descending NextNodeIndex order. The strict comparison keeps tied players
        // in their original order. For example, nodes [50, 200, 120] become [200, 120, 50].
        for( int a = 0; a < playerListCopy.Length; ++a ) {
            for (int b = 0; b < playerListCopy.Length - 1; ++b) {
                if (playerListCopy[b].actor.RoadPosition.NextNodeIndex < playerListCopy[b + 1].actor.RoadPosition.NextNodeIndex) {
                    swapHolder = playerListCopy[b + 1];
                    playerListCopy[b + 1] = playerListCopy[b];
                    playerListCopy[b] = swapHolder;
                }
            }
        }

        return playerListCopy;
    }

    // Returns all players, sorted by how far down the route their riders will take they are.
    RRPlayer[] GetSortedArrayOfPlayers_FarthestDownTheRoadToLeastFar_AlternatePath() {

        // Same copy-and-sort as the main-road version, but keyed on each player's
        // route-rider-will-take node index.
        var playerList = RRGameMode.Current.Players;
        var playerListCopy = new RRPlayer[playerList.Count];
        playerList.CopyTo(playerListCopy, 0);

        if (playerListCopy.Length == 1) {
            return playerListCopy;
        }

        RRPlayer swapHolder = null;

        for (int a = 0; a < playerListCopy.Length; ++a) {
            for (int b = 0; b < playerListCopy.Length - 1; ++b) {
                if (playerListCopy[b].actor.AIBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake < playerListCopy[b + 1].actor.AIBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake) {
                    swapHolder = playerListCopy[b + 1];
                    playerListCopy[b + 1] = playerListCopy[b];
                    playerListCopy[b] = swapHolder;
                }
            }
        }

        return playerListCopy;
    }

    /// <summary>
    /// Headlights are created once from the UnchangingElements prefab and then only switched on or
    /// off. Turning them off before they exist does nothing.
    /// </summary>
    public void ToggleBikeHeadlights( bool headlightsToggle ) {
        if( headlightsToggle ) {
            if( bikeHeadlights==null ) {
                bikeHeadlights = Instantiate( UnchangingElements.headlightsPrefab );
                bikeHeadlights.GetComponent<BikeHeadlightScript>().AssociatedActor = this;
                
                // When the bike has a headlight location, the lights copy its pose and share its
                // parent so they follow the bike. Otherwise a warning and pause are raised, but
                // the lights are still switched on.
                if (Bike.rrBikeAttributes.HeadlightLocation != null) {
                    Transform t = bikeHeadlights.transform;
                    t.position = Bike.rrBikeAttributes.HeadlightLocation.position;
                    t.rotation = Bike.rrBikeAttributes.HeadlightLocation.rotation;
                    t.parent = Bike.rrBikeAttributes.HeadlightLocation.parent;
                }
                else {
                    PDLogger.LogWarning( Bike.rrBikeAttributes, "Asset-No headlight location for our current bike prefab." );
                    RRUtility.ErrorPause();
                }
            }

            bikeHeadlights.SetActive( true );
        }
        else {
            if( bikeHeadlights!=null ) {
                bikeHeadlights.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Puts the rider into the grab state, which blocks driving and new timed stuns. It frees the
    /// bike's rotation, moves its center of mass, cancels any combat action, and then hands the
    /// grabber to the bike.
    /// </summary>
    public void GrabbedByAnotherRider( MeleeCombatScript.AttackSide sideOfGrabber, RRActor actorWhoGrabbedUs, Vector3 relativePositionToGrabber ) {
        currentCapabilityState = CapabilityState.GRABBED_BY_OTHER_RIDER;

        Bike.ToggleDisableCosmeticLeanDueToGrab( true );
        Bike.UnconstrainRigidbodyRotation();
        Bike.SetCenterOfMassToCustomLocation();
        actorWhoCurrentlyHasUsInAGrabMove = actorWhoGrabbedUs;
        UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();

        // For a grab from the left, the relative offset is negated before it reaches the bike,
        // while a grab from the right passes it as given.
        if( sideOfGrabber == MeleeCombatScript.AttackSide.LEFT ) {
            RiderAnim.PlayGetGrabbedByOtherRiderOnLeft();

            Bike.RiderGrabbed( actorWhoGrabbedUs.actorController, actorWhoGrabbedUs.VehicleTransform, -relativePositionToGrabber, MeleeCombatScript.AttackSide.LEFT );

        }
        else {
            RiderAnim.PlayGetGrabbedByOtherRiderOnRight();

            Bike.RiderGrabbed( actorWhoGrabbedUs.actorController, actorWhoGrabbedUs.VehicleTransform, relativePositionToGrabber, MeleeCombatScript.AttackSide.RIGHT );
        }
    }
    /// <summary>
    /// Plays the release animation and passes the former grabber to the bike. The capability state
    /// is not changed here.
    /// </summary>
    public void ReleasedFromOtherRidersGrab() {

        RiderAnim.PlayGetReleasedFromGrabByOtherRider();

        Bike.RiderReleasedFromAGrab( actorWhoCurrentlyHasUsInAGrabMove );
    }

    /// <summary>
    /// Reads straight through actorWhoCurrentlyHasUsInAGrabMove, so it is only valid while that
    /// reference is set.
    /// </summary>
    public float ForwardSpeedOfActorWhoIsGrabbingUs {
        get {
            return actorWhoCurrentlyHasUsInAGrabMove.Bike.ForwardSpeed;
        }
    }
    public Vector3 VelocityOfActorWhoIsGrabbingUs {
        get {
            return actorWhoCurrentlyHasUsInAGrabMove.Bike.Rigidbody.velocity;

        }
    }

    /// <summary>
    /// Asks the grabber's melee script to let go. Does nothing when no grabber is recorded.
    /// </summary>
    public void TellActorToReleaseUsFromGrab() {
        if( actorWhoCurrentlyHasUsInAGrabMove != null)
            actorWhoCurrentlyHasUsInAGrabMove.UnchangingElements.myMeleeCombatScript.ReleaseRiderWereGrabbing();
    }

    /// <summary>
    /// Starts or restarts the timed stun. A new call replaces any running stun, including the baton
    /// stun, with the new start time and duration. For example, a 2-second stun at t=10 ends on the
    /// first frame after t=12.
    /// </summary>
    public void StunRiderAttackAndDeflectAbility( float stunDuration ) {
        // Grabbed riders are not stunned.
        if( currentCapabilityState == CapabilityState.GRABBED_BY_OTHER_RIDER ) {
            // Don't stun riders that are grabbed
            return;
        }

        currentCapabilityState = CapabilityState.STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT;

        momentWhenStunned_Cant_Attack_Nor_Deflect = Time.time;
        durationOfStunned_Cant_Attack_Nor_Deflect = stunDuration;
    }
    /// <summary>
    /// Update calls this only while in the timed stun state. It returns to NORMAL and clears
    /// IsGettingKicked once the deadline has passed.
    /// </summary>
    private void Manage_Stunned_Cant_Attack_Nor_Deflect_State() {
        if( Time.time > momentWhenStunned_Cant_Attack_Nor_Deflect + durationOfStunned_Cant_Attack_Nor_Deflect ) {
            IsGettingKicked = false;
            currentCapabilityState = CapabilityState.NORMAL;

        }
    }

    /// <summary>
    /// Riders marked CANNOT_BE_STUNNED ignore it. Otherwise it cancels combat, breaks any grab and
    /// enters the no-drive stun for the fixed 1.35 seconds, with nitro turned off.
    /// </summary>
    public void StunnedByStunBaton() {

        if( actorStats.stunVulnerability == ActorStats.StunVulnerability.CANNOT_BE_STUNNED ) {
            return;
        }

        momentWhenStunned_Cant_Attack_Nor_Drive = Time.time;

        UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();

        // A grabbed rider asks its grabber to release it before the state is overwritten.
        if( currentCapabilityState == CapabilityState.GRABBED_BY_OTHER_RIDER ) {
            TellActorToReleaseUsFromGrab();
        }

        currentCapabilityState = CapabilityState.STUNNED_CANT_ATTACK_NOR_DEFLECT_NOR_DRIVE;

        RiderAnim.PlayGetElectrocuted();
        Bike.SetNitro( false );
    }

    /// <summary>
    /// Update calls this only during the baton stun. It returns to NORMAL once 1.35 seconds have
    /// passed since momentWhenStunned_Cant_Attack_Nor_Drive.
    /// </summary>
    private void ManageStunned_Cant_Attack_Nor_Deflect_Nor_DriveState() {
        if( Time.time > momentWhenStunned_Cant_Attack_Nor_Drive + Stunned_Cant_Attack_Nor_DriveDuration ) {
            currentCapabilityState = CapabilityState.NORMAL;

        }
    }
    
    /// <summary>
    /// The puff is only played when the point is on camera, because the helper reports points not
    /// on camera. Needs spawnSmokePrefab to have been assigned at initialization.
    /// </summary>
    public void MoveAndPlayDespawnSmoke(Vector3 smokePosition, Quaternion smokeRotation) {
        if (!RRUtility.IsPointNotOnCamera_Simple(smokePosition)) {
            despawnSmoke.transform.position = smokePosition;
            despawnSmoke.transform.rotation = smokeRotation;
            despawnSmoke.Play();
        }
    }

    /// <summary>
    /// Moves and plays the respawn smoke under the same on-camera condition as despawn smoke.
    /// </summary>
    public void MoveAndPlayRespawnSmoke(Vector3 smokePosition, Quaternion smokeRotation) {
        if (!RRUtility.IsPointNotOnCamera_Simple(smokePosition)) {
            spawnSmoke.transform.position = smokePosition;
            spawnSmoke.transform.rotation = smokeRotation;
            spawnSmoke.Play();
        }
    }

    /// <summary>
    /// Has the same effect as MoveAndPlayRespawnSmoke.
    /// </summary>
    public void PlayRespawnSmoke(Vector3 smokePosition, Quaternion smokeRotation) {
        if (!RRUtility.IsPointNotOnCamera_Simple(smokePosition)) {
            spawnSmoke.transform.position = smokePosition;
            spawnSmoke.transform.rotation = smokeRotation;
            spawnSmoke.Play();
        }
    }

    public void DrawActorMeshGizmos(Vector3 position, Quaternion rotation) {
    }

    /// <summary>
    /// Clears the overlay flag first, then sets it only when the actor has a powershield and an
    /// overseer instance can supply the material.
    /// </summary>
    void CheckForApplyPowershieldMaterialToGizmoMesh() {
        showPowerShieldMaterialOnMeshesGizmo = false;
        if (actorStats.hasPowerShield) {
            RROverseer overseer = RROverseer.GetInstance();
            if (overseer!=null) {
                showPowerShieldMaterialOnMeshesGizmo = true;
                powershieldMaterialForMeshesGizmo = overseer.GeneralData.PowerShieldMaterial;
            }
            else {
                PDLogger.Log("Cannot show powershield material because no overseer or overseer placeholder object exists in this scene.");
            }
            
        }

    }

    /// <summary>
    /// Prepares submesh copies from the first entry of each variant array. The motorcycle needs its
    /// gizmo mesh filter, and the helmet array must be non-empty.
    /// </summary>
    private void CutMeshesIntoSubmeshesForGizmoDrawing() {
        // CANT CUT MESHES THAT WRITE TO DEPTH BUFFER AND NEED DISPLAYNAME OFF CAMERAS
        if (riderVariantsPrefabs[0] != null) {
            CutRiderMeshIntoSubmeshesForGizmoDrawing();
        }

        if (motorcycleVariantsPrefabs[0] != null && motorcycleVariantsPrefabs[0].BodyMeshForGizmoDrawing != null) {
            CutMotorcycleMeshIntoSubmeshesForGizmoDrawing();
        }

        if (helmetVariantsPrefabs.Length != 0 && helmetVariantsPrefabs[0] != null) {
            CutHelmetMeshIntoSubmeshesForGizmoDrawing();  
        }
    }
    /// <summary>
    /// Each submesh of the rider body becomes its own Mesh that shares all vertices and UVs but
    /// holds only that submesh's triangles. This lets every part be drawn with its matching
    /// material.
    /// </summary>
    private void CutRiderMeshIntoSubmeshesForGizmoDrawing() {
        RRRiderAttributes rrRider = riderVariantsPrefabs[0].GetComponent<RRRiderAttributes>();
		Mesh bodyMesh = rrRider.bodyMeshRenderer.sharedMesh;
		riderSubMeshesForGizmoDrawing = new Mesh[bodyMesh.subMeshCount];

		for( int i = 0; i < bodyMesh.subMeshCount; ++i ) {
			riderSubMeshesForGizmoDrawing[i] = new Mesh();
			riderSubMeshesForGizmoDrawing[i].vertices = bodyMesh.vertices;
			riderSubMeshesForGizmoDrawing[i].uv = bodyMesh.uv;
			riderSubMeshesForGizmoDrawing[i].triangles = bodyMesh.GetTriangles( i );
		}
    }
    /// <summary>
    /// Same split as the rider, using the first motorcycle prefab's gizmo body mesh.
    /// </summary>
    private void CutMotorcycleMeshIntoSubmeshesForGizmoDrawing() {
        MeshFilter bikeMesh = motorcycleVariantsPrefabs[0].BodyMeshForGizmoDrawing;
        Mesh motorcycleBodyMesh = bikeMesh.sharedMesh;
        motorcycleSubMeshesForGizmoDrawing = new Mesh[motorcycleBodyMesh.subMeshCount];

        for (int i = 0; i < motorcycleBodyMesh.subMeshCount; ++i) {
            motorcycleSubMeshesForGizmoDrawing[i] = new Mesh();
            motorcycleSubMeshesForGizmoDrawing[i].vertices = motorcycleBodyMesh.vertices;
            motorcycleSubMeshesForGizmoDrawing[i].uv = motorcycleBodyMesh.uv;
            motorcycleSubMeshesForGizmoDrawing[i].triangles = motorcycleBodyMesh.GetTriangles(i);
        }

    }
    /// <summary>
    /// Same split, using the first helmet prefab's MeshFilter.
    /// </summary>
    private void CutHelmetMeshIntoSubmeshesForGizmoDrawing() {
        Mesh helmet = helmetVariantsPrefabs[0].GetComponent<MeshFilter>().sharedMesh;
        helmetSubMeshesForGizmoDrawing = new Mesh[helmet.subMeshCount];

        for (int i = 0; i < helmet.subMeshCount; ++i) {
            helmetSubMeshesForGizmoDrawing[i] = new Mesh();
            helmetSubMeshesForGizmoDrawing[i].vertices = helmet.vertices;
            helmetSubMeshesForGizmoDrawing[i].uv = helmet.uv;
            helmetSubMeshesForGizmoDrawing[i].triangles = helmet.GetTriangles(i);
        }
    }

    /// <summary>
    /// Draws each rider submesh with the material at the same index. Submeshes without a matching
    /// material are skipped.
    /// </summary>
    private void DrawRiderMeshGizmo(Vector3 position, Quaternion rotation) {
        if (riderVariantsPrefabs[0] == null) {
            return;
        }
        
        RRRiderAttributes rrRider = riderVariantsPrefabs[0].GetComponent<RRRiderAttributes>();
        for (int i = 0; i < riderSubMeshesForGizmoDrawing.Length; ++i) {
            if (rrRider.bodyMeshRenderer.sharedMaterials.Length > (i)) {
                Material m = rrRider.bodyMeshRenderer.sharedMaterials[i];
                m.SetPass(0);
                Graphics.DrawMeshNow( riderSubMeshesForGizmoDrawing [i], position, rotation );
            }
        }


        // The overlay redraws the last submesh with the powershield material twice, the second
        // copy 0.011 units behind along the actor's forward.
        if (showPowerShieldMaterialOnMeshesGizmo) {
            powershieldMaterialForMeshesGizmo.SetPass(0);
            Graphics.DrawMeshNow(riderSubMeshesForGizmoDrawing[riderSubMeshesForGizmoDrawing.Length - 1], position, rotation);
            Graphics.DrawMeshNow(riderSubMeshesForGizmoDrawing[riderSubMeshesForGizmoDrawing.Length - 1], position + (-transform.forward * 0.011f), rotation);
        }
    }
    /// <summary>
    /// Returns early when the gizmo mesh filter or the submesh copies are missing.
    /// </summary>
    private void DrawMotorcycleMeshGizmo(Vector3 position, Quaternion rotation) {
        if (motorcycleVariantsPrefabs[0] == null) {
            return;
        }
        
        MeshFilter bikeMesh = motorcycleVariantsPrefabs[0].BodyMeshForGizmoDrawing;
        if (bikeMesh == null || motorcycleSubMeshesForGizmoDrawing == null) {
            return;
        }
        MeshRenderer motorcycleRenderer = bikeMesh.GetComponent<MeshRenderer>();
        for (int i = 0; i < motorcycleSubMeshesForGizmoDrawing.Length; ++i) {
            if (motorcycleRenderer.sharedMaterials.Length > (i)) {
                Material m = motorcycleRenderer.sharedMaterials[i];
                m.SetPass( 0 );
                Graphics.DrawMeshNow( motorcycleSubMeshesForGizmoDrawing[i], position, rotation );
            }
        }
    }
    /// <summary>
    /// The helmet preview is drawn 1.8 units above the given position along the actor's up, using
    /// per-submesh materials as for the rider.
    /// </summary>
    private void DrawHelmetMeshGizmo( Vector3 position, Quaternion rotation ) {
        if (helmetVariantsPrefabs.Length == 0 || helmetVariantsPrefabs[0] == null) {
            return;
        }

        MeshRenderer helmetRenderer = helmetVariantsPrefabs[0].GetComponent<MeshRenderer>();
        Vector3 placeholderHelmetPosition = position + (transform.up * HelmetGizmoPositionYOffset);
        for (int i = 0; i < helmetSubMeshesForGizmoDrawing.Length; ++i) {
            if (helmetRenderer.sharedMaterials.Length > (i)) {
                Material m = helmetRenderer.sharedMaterials[i];
                m.SetPass(0);
                Graphics.DrawMeshNow(helmetSubMeshesForGizmoDrawing[i], placeholderHelmetPosition, rotation);
            }
        }


        // As with the rider overlay, the last helmet submesh is drawn twice with the powershield
        // material. The first copy uses the actor's rotation and the second, offset 0.011 units
        // back, uses the passed rotation.
        if (showPowerShieldMaterialOnMeshesGizmo) {
            powershieldMaterialForMeshesGizmo.SetPass(0);
            Graphics.DrawMeshNow(helmetSubMeshesForGizmoDrawing[helmetSubMeshesForGizmoDrawing.Length - 1], placeholderHelmetPosition, transform.rotation);
            Graphics.DrawMeshNow(helmetSubMeshesForGizmoDrawing[helmetSubMeshesForGizmoDrawing.Length - 1], placeholderHelmetPosition + (-transform.forward * 0.011f), rotation);
        }
    }

}
