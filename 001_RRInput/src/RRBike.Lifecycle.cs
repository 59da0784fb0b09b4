/*
 * Runs the lifecycle and the per-frame work of a bike component. RRInitializeRRBike wires the bike
 * to its actor once. SetupBikePrefabInstance binds a model and copies tuning from a
 * PlayerBikeProfile through SetPlayerBikePhysicsModel, and RRActuateRRBike and RRDeactuateRRBike
 * switch the component on and off. Awake leaves it disabled unless it is already actuated, so
 * Update and FixedUpdate run only between actuation and deactuation, and both return early while
 * gameplay mode is inactive. FixedUpdate caches transform vectors, runs bike physics and
 * rubber-band attraction, and checks for crashes; Update handles magnet status, rival tracking,
 * nitro, profile penalties, sounds, effects and camera-gated cosmetics.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using BradaNo.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;


/// <summary>
/// Attached to each Rider Rumble prefab is an instance of the RRBike class. The RRBike class handles all the
/// features unique to our bikes including custom physics, the assignment of models and effects, good drag physics, and the setting of good wheel physics for
/// speeds beyond 100 mph.
/// </summary>
public partial class RRBike : MonoBehaviour
{
    /// <summary>
    /// Looks up the Rigidbody on first access and reuses the cached reference afterwards, so
    /// repeated reads in the physics step do not call GetComponent each time.
    /// </summary>
    public Rigidbody Rigidbody
    {
        get
        {
            if (cachedRigidbody == null)
            {
                cachedRigidbody = GetComponent<Rigidbody>();
            }

            return cachedRigidbody;
        }
    }
    
    /// <summary>
    /// Copied from PlayerBikeProfile.PlayerAccelerationBoost in SetPlayerBikePhysicsModel.
    /// </summary>
    public float PlayerAccelerationBoostOfCurrentBike { get; private set; }

    /// <summary>
    /// Assigned in RRInitializeRRBike. Update, FixedUpdate and SetupBikePrefabInstance dereference
    /// it without a null check, so initialization must come before any of them runs.
    /// </summary>
    public RRActor AssociatedActor { get; private set; }

    /// <summary>
    /// The ActorController hooked up to this RRBike object.
    /// </summary>
    public RRActorController ActorController { get; private set; }

    /// <summary>
    /// Copied from the actor during RRInitializeRRBike, alongside ActorController.
    /// </summary>
    public AIBikeController AIBikeController { get; private set; }
    public RRBikeAttributes rrBikeAttributes { get; private set; }

	/// <summary>
	/// This flag is set to true when the bike is knocked off.
	/// </summary>
	public bool IsKnockedOffBike { get { return AssociatedActor.IsKnockedOffBike; } private set { AssociatedActor.IsKnockedOffBike = value; } }
    /// <summary>
    /// This flag is set to true when the bike is snapped by the Infinity Gauntlet
    /// </summary>
    public bool SnappedByThanos { get; set; }

    /// <summary>
    /// This flag is set to true when nitro is being used, and false when nitro is not being used.
    /// </summary>
    public bool IsNitroOn { get; private set; }

    public bool IsBeingKicked { get; private set; }

    /// <summary>
    /// Chooses the per-second nitro drain: in online mode it reads the ObscuredFloat online rate
    /// (default 10) converted to float, otherwise nitroToUsePerSec. Update multiplies it by
    /// Time.deltaTime, so at 10 per second and a 0.02 s frame, 0.2 nitro is removed that frame.
    /// </summary>
    private float NitroUsePerSec
    {
        get
        {
            if (OnlineMultiplayerController.onlineModeOn)
            {
                return (float)nitroToUsePerSec_online;
            }
            else
            {
                return nitroToUsePerSec;
            }

        }
    }



    /// <summary>
    /// Held at boostZonePushSpeed during BoostZonePush and set back to 0 when it ends. Update also
    /// divides it by MaxLeanInputPerFrame_TrailerBuild to drive the hair blend.
    /// </summary>
    public float ForwardSpeed { get; private set; }


    #region physics variables------------------------------------ 
    /// <summary>
    /// Inspector switches, all on by default. DEBUG_IncreasedPlayerLinearDrag doubles a player's
    /// drag at initialization, and TurnOffFrictionAndDragForMultiplayerClients clears
    /// DEBUG_ExtraVerticalDrag and DEBUG_OffRoadDrag.
    /// </summary>
    [Header("Utility")]
    [SerializeField]
    [Rename("Debug: Extra vertical drag")]
    bool DEBUG_ExtraVerticalDrag = true;
    [SerializeField]
    [Rename("Debug: Player in air strafe")]
    bool DEBUG_PlayerInAirStrafe = true;
    [SerializeField]
    [Rename("Debug: Bike upright torque")]
    bool DEBUG_BikeUprightTorque = true;
    [SerializeField]
    [Rename("Debug: Angle bike down when in air")]
    bool DEBUG_AngleBikeDownWhenInAir = true;
    [SerializeField]
    [Rename("Debug: Front wheel on ground force")]
    bool DEBUG_KeepFrontWheelOnGround = true;
    [SerializeField]
    [Rename("Debug: Rear wheel on ground force")]
    bool DEBUG_KeepRearWheelOnGround = true;
    [SerializeField]
    [Rename("Debug: Off road drag")]
    bool DEBUG_OffRoadDrag = true;
    [SerializeField]
    [Rename("Debug: Player off road vertical slip")]
    bool DEBUG_PlayerOffRoadVerticalSlip = true;
    [SerializeField]
    [Rename("Debug: Reduce side friction on brake")]
    bool DEBUG_ReduceSideFrictionOnBrake = true;
    [SerializeField]
    [Rename("Debug: Increased player linear drag")]
    bool DEBUG_IncreasedPlayerLinearDrag = true;
    [SerializeField]
    [Rename("Debug: Reduced player in-air turn")]
    bool DEBUG_ReducedPlayerInAirTurn = true;
    [SerializeField]
    [Rename("Debug: Reduce player lean on object collision")]
    bool DEBUG_ReducePlayerLeanOnObjectCollision = true;
    [SerializeField]
    [Rename("Debug: Cosmetic leaning")]
    bool DEBUG_cosmeticLeaning = true;
    public bool debugCosmeticLeaning;

    public float DEBUG_offRoadCollisionThreshold;
    public float DEBUG_AlternativeStoppedTimer_timer;
    public float DEBUG_DragSmoothBike;
    public float DEBUG_LastKnownNonNullRollAngle;
    public float DEBUG_rollAngle;
    public float DEBUG_GetBikeRollRetVal;

    [Header("Drafting boost")]
    public float draftingBoostDragMultiplier;
    public float draftReliefVelocityThreshold;
    public float howLongUntilDraftingBoost = 0.2f;

    [Header("Vertical drag")]
    public float PlayerVerticalDragMultiplier = 0.04f;

    [Header("Wheel ground torques")]
    [Tooltip("Float value that controls the maximum torque that will applied to the RRBike by the BikeUpright method to keep it upright in the gameplay.")]
    public float MaxBikeUprightTorque = 30f;
    [Tooltip("Float value that controls the maximum instantaneous force applied to the bike in the down direction when the bike is in the air and features 'AngleBikeDownWhenInAir' checked in the inspector.")]
    public float AngleBikeDownWhenInAirForce = 5f;
    [Tooltip("Float value that controls the force that will be applied to the RRBike by the KeepFrontWheelOnGround method to keep the front wheel grounded after it has hit the ground. The smaller this value, the easier it is to get air with the front wheel.")]
    public float KeepFrontWheelOnGroundForce = 5f;

    [Header("Skidmarks")]
    public SkidmarkMesher SkidmarkMeshComponent;

    [Header("Hand brake particle effects")]
    [Tooltip("Float that controls the maximum size of the heavy 'hand brake smoke.'")]
    public float MaxHandBrakeSmokeParticleSize = 10f;
    [Tooltip("Float that dictates how hard handbraking needs to happen before the player gets vibrations through the controller.")]
    public float HorizontalSpeedForSkidmarksAndSmoke = HorizontalSpeedForGamepadRumble;
    private ParticleSystem.Particle[] skiddingWheels_particleArray;
    private RawImage skiddingWheels_smoke_rawImg;

    [Header("Cosmetic leaning")]
    bool isCosmeticLeaningEnabled;
    [Tooltip("The float value controls the distance leaned during the -wind-up- phase of a kick. This field is ignored if 'Instant cosmetic lean' is checked in the inspector.")]
    public float kickWindupLeanDistance = 1f;
    [Tooltip("The float value controls how quickly (and how far) the -wind-up- phase of a kick causes you to lean onto the bike. This field is ignored if 'Instant cosmetic lean' is checked in the inspector.")]
    public float kickWindupLeanLerp = 1f;
    public float physics_kickWindupLeanLerp;
    public float online_kickWindupLeanLerp = 1f;
    public float kickLegExtendLeanDistance = 1f;
    public float kickLegExtendLeanLerp = 1f;
    public float KickedCosmeticLeanMultiplier = 5f;
    public float KickedCosmeticLeanLerp = 5f;
    public float NitroMotorMultiplier = 3f;
    /// <summary>
    /// Update increments remagnetIterator each frame for eligible actors and refreshes magnet
    /// status once the iterator exceeds this value. With 3, the first refresh fires on the fifth
    /// frame (iterator 4). After that the iterator resets to 0 and is incremented to 1, so later
    /// refreshes come every fourth frame.
    /// </summary>
    byte howOftenDoWeRemagnet = 3;
    private byte remagnetIterator = 0;
    public float CosmeticLeaningMultiplier = 39f;
    public float LeanIncreaseFromHandbrakeMultiplier = 1f;

    public float MaxInputCosmeticLeanIfStopped = 0.2f;
    public float MaxInputCosmeticLeanIfSwingingMelee = 0.6f;
    public float MaxFrontwheelCosmeticPivotAngle = 27f;
    public float FrontwheelCosmeticPivotLerp = 0.03f;

    [Header("Wheel physics variables")]
    [Tooltip("This is the X dimension of the friction curve (No units. Applied to the sideways friction value), indexed by the value of the normalized forward slip.")]
    public AnimationCurve FrictionCurve_xAxis;
    [Tooltip("This is the Y dimension of the friction curve (No units. Applied to the sideways friction value), indexed by the value of the normalized forward slip.")]
    public AnimationCurve FrictionCurve_yAxis;
    [Tooltip("Controls how quickly the value of the friction curve indexes forward.")]
    public float ForwardPhysicsSpeedMultiplier;
    [Tooltip("Controls the rate at which we reduce the total amount of sideways friction we apply when changing directions or when exhibiting a sideways slip.")]
    public float SidewaysFrictionReductionMultiplier;
    [Header("Nitro and acceleration")]
    [Tooltip("How much we want to oppose the normal movement of the bike and kick it toward the direction of travel when traversing on ramps.")]
    public float SurfaceTiltAccelerationOpposingMultiplier;

    public float playerSteeringMultiplierOfCurrentBike = 35f;
    public float playerHandBrakeSteeringSupplementOfCurrentBike = 35f;

    public float playerMinHandBrakeWheelSideFrictForCurrentBike = 1f;
    public float playerMaxSpeedNitroSupplementForCurrentBike = 20f;

    // Network nitro fields (see validation in OnlineMultiplayerController with AddToNitro method)
    public ObscuredFloat nitroToUsePerSec_online = 10f;
    public ObscuredFloat nitroAmount_online;
    
    [Header("Timing")]
    public float TimeBeforeRespawn = 2.25f;
    #endregion

    #region Shhhhh...these aren't serialized in inspector
    [HideInInspector]
    public Collider bikeOnWorldCollider;


    /// <summary>
    /// Filled by the Rigidbody property. FixedUpdate's debug-sphere step reads this field directly,
    /// so the property must have been read beforehand; RRInitializeRRBike does so.
    /// </summary>
    private Rigidbody cachedRigidbody;

    	// player CLASS INSTANCE var----------------------
    	public float nearestPlayerOrAllySqrDistance = 1e9f;
    	/// <summary>
    	/// When false, Update skips lights, wheel meshes and leaning and calls
    	/// DisableCosmeticEffects every frame instead.
    	/// </summary>
    	public bool isInViewOfCamera = true;
    	/// <summary>
    	/// Read by DisableCosmeticEffects to decide whether the mesh rotation still needs zeroing.
    	/// </summary>
    	private bool wasInViewOfCamera = true;
        public float magnetingDistance = 64;
        /// <summary>
        /// Starts true, so the first DisableCosmeticEffects call reparents both skidmark renderers
        /// to the actor. While the flag stays false, later calls skip that step.
        /// </summary>
        private bool darkSkidmarksOn = true;
    Color tintColor;
    public bool shouldNotMagnetForOnlineMultiplayer;


    bool flipflop = true;

    public float contextBasedMotorVolumeMultiplier = 1;

    Vector3 CollisionRayTraceOffSetWhenGrabbed = new Vector3(0.3f, 0, 1f);


    /// <summary>
    /// RRInitializeRRBike raises this default of 23 to 30 when online mode is on.
    /// </summary>
    public float BlackHoleAttractionMultiplier = 23f;
    #endregion

    #region physics to cosmetic interpolation vars
    private float momentWhenPlayerFirstWentOffroad_playerOnly = float.MaxValue;

    float offRoadThrottleDiminisherTiltMultiplier_playerOnly = 1;
    float momentOfLasPositiveForwardSpeed = float.MaxValue;
    #endregion
    #region Drafting variables
    private float momentWeFirstGotBehindDraftingCar = float.MinValue;
    private float momentOfMostRecentRayTraceIntoDraftingCar = float.MinValue;
    #endregion

	/// <summary>
	/// Clears enabled unless the bike is already actuated. A freshly spawned bike therefore runs no
	/// Update or FixedUpdate until RRActuateRRBike sets enabled back to true.
	/// </summary>
	private void Awake()
    {
        enabled &= IsRRBikeRRActuated;

	}

	#region Unity Behaviours

	private WheelStates frontWheelState = WheelStates.ON_SMOOTH_ROAD_SURFACE;
    private WheelStates rearWheelState = WheelStates.ON_SMOOTH_ROAD_SURFACE;

    /// <summary>
    /// RRInitializeRRBike replaces this default with a coin flip (Random.value &gt; 0.5), so the
    /// starting value differs from bike to bike.
    /// </summary>
    bool onlyUpdateGroundUnderWheelColliderEveryOtherFixedUpdate = true; // default true in awake
    float momentWhenBikeLastLeftGround = float.MaxValue;
    float momentWhenInAirYVelocityTurnedNegative = float.MaxValue;


    /// <summary>
    /// Stops the off-road particle system each time the component is enabled, including the enable
    /// done by RRActuateRRBike.
    /// </summary>
    private void OnEnable()
    {
        if (OffRoadParticleSystem != null)
            OffRoadParticleSystem.Stop();
	}

    private void OnDisable()
    {
    }

    
    /// <summary>
    /// Only the copy of the wheels' sideways slip into debug fields runs before the gameplay check;
    /// everything after it waits for gameplay mode.
    /// </summary>
    private void FixedUpdate()
    {
        DEBUGsideSlipFront = frontWheelHitCollisionData.sidewaysSlip;
        DEBUGsideSlipRear = rearWheelHitCollisionData.sidewaysSlip;
        // Do not execute the FixedUpdate while the game hasn't started.
        if (RROverseer.IsGameplayModeActive == false)
        {
            return;
        }

        // Position and axes are cached once at the top of each physics step, so the steps that
        // follow work from one snapshot of the transform.
        bikePosition = bikeTransform.position;
        bikeTransformForward = bikeTransform.forward;
        bikeTransformRight = bikeTransform.right;
        bikeTransformUp = bikeTransform.up;

        if (DEBUG_Sphere != null)
        {
            DEBUG_Sphere.position = cachedRigidbody.worldCenterOfMass;
        }

        // eulerAngles.x lies in [0,360), so subtracting 360 gives a value in [-360,0). A 10° pitch
        // shows as -350.
        DEBUG_xRotation = bikeTransform.rotation.eulerAngles.x - 360;

        // Profile override applied on every physics step: gravity is on only while the brake is
        // pressed, drag is fixed at 0.085, and the stored player friction curves get stiffness 0.3
        // and 0.6. WheelFrictionCurve is a struct, so the curves must be assigned back to the
        // colliders; editing the stored fields alone would change nothing on the wheels.
        if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
        {
            if (ActorController.Brake.Value > 0)
            {
                Rigidbody.useGravity = true;
            }
            else
            {
                Rigidbody.useGravity = false;
            }
            Rigidbody.drag = 0.085f;
            playerInitFrontWheelSidewaysFriction.stiffness = 0.3f;
            playerInitRearWheelSidewaysFriction.stiffness = 0.6f;
            wheelColliderFront.sidewaysFriction = playerInitRearWheelSidewaysFriction; 
            wheelColliderRear.sidewaysFriction = playerInitRearWheelSidewaysFriction;
            wheelColliderFront.forwardFriction = playerInitFrontWheelSidewaysFriction;
            wheelColliderRear.forwardFriction = playerInitFrontWheelSidewaysFriction;
        }


		// Bike physics, jet bike physics and player attraction are all skipped while another rider
		// holds this actor.
		if (AssociatedActor.currentCapabilityState != RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
		{
			BikeFixedUpdateBehavior();

			if (AssociatedActor.hasJetBike)
				AssociatedActor.jetBike.JetBikeFixedUpdate();

			// Attraction applies only to bikes without the AI physics override. Online, it needs
			// more than one networked bike and a locally controlled actor that has not opted out.
			// Offline, it needs several local players and split-screen rubber-banding enabled in
			// the scene manager.
			if (!aiPhysicsOverride)
			{
				if (OnlineMultiplayerController.onlineModeOn)
				{
					if (OnlineMultiplayerController.Instance.multiplayerBikeTransforms.Count > 1)
					{
						// if multiplayerActorControl == CONTROLLED_ON_THIS_COMPUTER && (!shouldNotMagnetForOnlineMultiplayer)
						if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && (!shouldNotMagnetForOnlineMultiplayer))
						{
							MagnetingPlayerAttraction();
						}
					}
				}
				else if (RRGameMode.Current.Players.Count > 1 && Manager<RRSceneManager>.Instance.MultiplayerSplitScreenRubberbandingWithOtherPlayers)
				{
					MagnetingPlayerAttraction();
				}
			}
		}

		// Crash look-ahead runs only while the rider is on the bike. Online, remotely controlled
		// actors are checked only while their sync script reports a recent kick. Non-player actors
		// that are being kicked also check sideways.
		if (IsKnockedOffBike == false)
		{
			if (OnlineMultiplayerController.onlineModeOn)
			{
				if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
				{
					CheckInFrontForImpendingCrash();
				}
				else if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK
					&& AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.bikeWasKickedRecently)
				{
					CheckInFrontForImpendingCrash();
				}

			}
			else
			{
				CheckInFrontForImpendingCrash();
			}

			if (!AssociatedActor.IsPlayer && AssociatedActor.IsGettingKicked)
			{
				CheckToSideForLateralImpendingCrash();
			}
		}
	}

    /// <summary>
    /// Accumulates time while the brake value is above 0 and resets to 0 when it is released.
    /// </summary>
    void BrakeTimer()
    {
        if (ActorController.Brake.Value > 0)
        {
            brakeNotInUseTimer += Time.deltaTime;
        }
        else
        {
            brakeNotInUseTimer = 0;
        }

        if (AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ONLY_GUNS &&
            brakeNotInUseTimer > 0.8f)
        {
            // For ONLY_GUNS, after more than 0.8 s of braking the timer restarts. Damage of 0.5
            // lands only if gasNotInUseTimer is exactly 0, which GasTimer (called just before)
            // leaves when gas is at 1 or when it has just fired. The cast requires the health
            // tracker to be a PlayerHealthTracker; Update calls these timers only for players
            // still on the bike.
            if (gasNotInUseTimer == 0)
            {
                ((PlayerHealthTracker)AssociatedActor.HealthTracker).NonInterruptingDamageAttempt(0.5f);
            }
            brakeNotInUseTimer = 0;
        }
    }

    /// <summary>
    /// Accumulates time whenever gas is anything but exactly 1, so partial throttle counts too. For
    /// ONLY_GUNS, each stretch over 1.25 s deals 0.5 damage and restarts the timer; releasing gas
    /// for 2.6 s gives two hits.
    /// </summary>
    void GasTimer()
    {
        if (ActorController.Gas.Value != 1)
        {
            gasNotInUseTimer += Time.deltaTime;
        }
        else
        {
            gasNotInUseTimer = 0;
        }

        if (AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ONLY_GUNS &&
            gasNotInUseTimer > 1.25f)
        {
            ((PlayerHealthTracker)AssociatedActor.HealthTracker).NonInterruptingDamageAttempt(0.5f);
            gasNotInUseTimer = 0;
        }
    }

    /// <summary>
    /// Counts time without nitro. For INFINITE_NITRO_AND_JUMP, every stretch over 1.25 s deals 1.0
    /// damage and restarts the timer.
    /// </summary>
    void NitroTimer()
    {
        if (!IsNitroOn)
        {
            nitroNotInUseTimer += Time.deltaTime;
        }
        else
        {
            nitroNotInUseTimer = 0;
        }

        if (AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP
            && nitroNotInUseTimer > 1.25f)
        {
            ((PlayerHealthTracker)AssociatedActor.HealthTracker).NonInterruptingDamageAttempt(1.0f);
            nitroNotInUseTimer = 0;
        }
    }

    /// <summary>
    /// Per-frame order: periodic magnet refresh, freeze timer, visibility and nearest-rival
    /// tracking, player-only input with nitro and profile penalties, then sounds, road effects and
    /// camera-gated cosmetics.
    /// </summary>
    void Update()
	{
		// Do not execute the Update while the game hasn't started.
		if (RROverseer.IsGameplayModeActive == false)
			return;

		if (AssociatedActor.IsPlayer || AssociatedActor.IsAllyOfPlayer || AssociatedActor.allegiance == RRParticipant.Allegiance.Assassin
            || (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.localActorOnThisComputer == AssociatedActor))
		{
			if (remagnetIterator > howOftenDoWeRemagnet)
			{
				if (OnlineMultiplayerController.onlineModeOn)
					UpdateMagnetStatus_Online();
				else
					UpdateMagnetStatus();

				remagnetIterator = 0;
			}

			++remagnetIterator;
		}


		UpdateFreezeControlTimer();

		// if onlinemultiplayer AND the attached RRActor is NOT a local player/network AI then Check if bike is visible
		if (OnlineMultiplayerController.onlineModeOn && !AssociatedActor.myMultiplayerActorControllerScript.isLocalPlayer)
		{
			CheckIfInViewOfCameraOnline();
		}

		// Online AI bikes only look up the local player and its distance. Offline AI bikes advance
		// their lane-change timer, keep retrying the readiness check until their fixed update is
		// allowed, test camera visibility and find the nearest player or ally. Non-AI bikes search
		// for a nearest rival only online or with several local players.
		if (aiPhysicsOverride)
		{
			if (OnlineMultiplayerController.onlineModeOn)
			{
				bikeScriptMultiplayerAI.GetLocalPlayerAndDistance();
			}
			else
			{
				bikeScriptAI.timeSinceLaneChange += Time.deltaTime;

				if (!bikeScriptAI.runAIFixedUpdate)
					bikeScriptAI.CheckIfBikeScriptAIIsReady();

				CheckIfInViewOfCamera();
				bikeScriptAI.GetNearestPlayerOrAlly();
			}
		}
		else
		{
			if (OnlineMultiplayerController.onlineModeOn)
				GetNearestMultiplayerPlayer();
			else if (RRGameMode.Current.Players.Count > 1)
				GetNearestPlayer();
		}

		if (IsKnockedOffBike == false && AssociatedActor.IsPlayer)
		{
			CheckForNitroInput();

            AdjustStartupSmokeTrailEffect();

			GasTimer();
			BrakeTimer();
            NitroTimer();
            
			// Offline only: the score-menu button puts the rider back on the track.
			if (!OnlineMultiplayerController.onlineModeOn && ActorController.OpenScoreMenu.Pressed)
			{
                Debug.Log("Putting bike back on track because hit the back buttton.");
                PutThisBikerBackOnTheTrack(true);
			}

			// nitro is enabled
			if (IsNitroOn)
			{
				// Light rumble on every frame that nitro is on.
				ActorController.SetRumble(0.2f, 0.1f);

                // This dictates whether we have an infinite nitro on the level.
                // Do nothing if we don't want to remove nitro
                if (!RRDebug.InfiniteNitro && !bikeHasInfiniteNitro)
                {
                    // Nitro drains by NitroUsePerSec × deltaTime unless the debug switch, the bike
                    // or, online, the scene grants infinite nitro. Offline, the HALLOWEEN profile
                    // also loses health at a quarter of that rate, so 10 nitro per second costs
                    // 2.5 health per second.
                    if (OnlineMultiplayerController.onlineModeOn)
                    {
                        if (!OnlineMultiplayerController.Instance.sceneHasInfiniteNitro)
                        {
                            AssociatedActor.AssociatedPlayer.stats.AddToNitro(-NitroUsePerSec * Time.deltaTime);
                        }
                    }
                    else
                    {
                        // Use super booster off of health
                        if(AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HALLOWEEN)
                            ((PlayerHealthTracker)AssociatedActor.HealthTracker).NonInterruptingDamageAttempt(NitroUsePerSec * Time.deltaTime * 0.25f);

                        AssociatedActor.AssociatedPlayer.stats.AddToNitro(-NitroUsePerSec * Time.deltaTime);
                    }
                }

                // If nitro to health conversion is turned on gain a bit of HP from player nitro usage
                if (AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP &&
                    AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN &&
                    AssociatedActor.AssociatedPlayer.stats.convertNitroToHealthSkillTreeAbility)
                {
                    // Heals at 7.5% of the nitro rate, so 10 nitro per second gives 0.75 health
                    // per second. This block sits outside the infinite-nitro check, so it heals
                    // even when no nitro is spent.
                    AssociatedActor.HealthTracker.AddToCurrentHealth(NitroUsePerSec * 0.075f * Time.deltaTime);
                }
            }

            // A sideways local velocity above the rumble threshold adds a second, weaker rumble.
            if (Mathf.Abs(localVelocity.x) > HorizontalSpeedForGamepadRumble)
			{
				ActorController.SetRumble(0.1f, 0.05f);
			}
		}


        // Sounds and road-contact effects run for every bike whatever its visibility; only the
        // block below depends on the camera.
        UpdateBrakingSounds();
        UpdateEngineSounds();

    
        AdjustStandardRoadContactEffects();
        AdjustHeavySkidMarksAndTireSkidSmokeEffects();

        AdjustDrivingOnTerrainEffects();

        if (isInViewOfCamera)
        {
            // Lights and wheel and handlebar meshes update only at LOD group 0. Cosmetic leaning
            // runs at any LOD other than -1 while the rider is on the bike.
            if (rrBikeAttributes.GetCurrentLODGRoup() == 0)
            {
                UpdateEmissiveLights();

                ModulateBrakeLights();

                UpdateFrontWheelAndHandleBarMeshes();
                UpdateRearWheelMesh();
            }


            if(!IsKnockedOffBike && rrBikeAttributes.GetCurrentLODGRoup() != -1)
                LeanOnBikeCosmeticOnly();
        }
        else
        {
            DisableCosmeticEffects();
        }


        // For the trailer build...setting the hair animation status based on the player's speed
        if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE
            || AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS)
        {
            // The blend is ForwardSpeed as a fraction of MaxLeanInputPerFrame_TrailerBuild, capped
            // at 1, so a cap of 50 and a speed of 25 give 0.5. Only the upper bound is clamped.
            float trailerBuildMaxSpeed = MaxLeanInputPerFrame_TrailerBuild;
            float blendValue = Mathf.Min(ForwardSpeed / trailerBuildMaxSpeed, 1.0f);
            AssociatedActor.RiderAttributes.hairAnimator.SetFloat("Blend", blendValue);
        }

		DrawAIDEBUGindicators();
    }


    /// <summary>
    /// Called on every frame the bike is off camera. It switches off the startup and skid smoke
    /// emitters and clears the smoke trail run time.
    /// </summary>
    private void DisableCosmeticEffects()
    {
        // Only update when we need to. After we've already set it to zero, we will effectively stop updating it so the bike mesh will have its last known rotation
        if (wasInViewOfCamera)
        {
            motorcycleMeshTransform.localEulerAngles = Vector3.zero;
        }

        ToggleEmission(StartupSmokeTrailBackTire, false);
        ToggleEmission(StartupSmokeTrailFrontTire, false);
        isStartingSmokeTrailEmitting = false;
        ToggleEmission(SkiddingWheelSmoke_front, false);
        ToggleEmission(SkiddingWheelSmoke_rear, false);
        if(darkSkidmarksOn)
        {
            // Moves both skidmark renderers under the actor's transform. The flag keeps this from
            // repeating until something sets it true again.
            skidMarkRendererFront.parent = AssociatedActor.transform;
            skidMarkRendererRear.parent = AssociatedActor.transform;
            darkSkidmarksOn = false;
        }


        currentTimeLenthOfSmokeTrailEmitting = 0;
    }


    public bool IsRRBikeRRInitialized { get; private set; }
    /// <summary>
    /// 'Breathing life' into a RRBike without auto-firing any behaviors or making the app behave in any unexpected ways.
    /// </summary>
    /// <param name="actor">Instance of the associated RRActor for this RRBike.</param>
    public void RRInitializeRRBike(RRActor actor)
    {
        // Repeat calls are ignored, so the drag doubling and the captured initial values below
        // happen once per initialize/teardown cycle.
        if (IsRRBikeRRInitialized)
        {
            return;
        }

        AssociatedActor = actor;
        ActorController = actor.ActorController;
        AIBikeController = actor.AIBikeController;

        bikeOnWorldCollider = GetComponent<Collider>();
        bikeTransform = transform;
        bikePosition = bikeTransform.position;
        bikeTransformForward = bikeTransform.forward;
        bikeTransformRight = bikeTransform.right;
        bikeTransformUp = bikeTransform.up;

        // The coin flip decides where this bike starts in the alternating ground check.
        onlyUpdateGroundUnderWheelColliderEveryOtherFixedUpdate = UnityEngine.Random.value > 0.5f;

        // Scaled by the bike's mass, so a mass of 200 gives (0, 0, 200).
        KeepBikeUprightMathHolder = Vector3.forward * Rigidbody.mass;

        // Drag is doubled before initialDrag is captured, so the doubled value becomes the
        // baseline; a player bike with drag 0.05 ends at 0.1.
        if (DEBUG_IncreasedPlayerLinearDrag && AssociatedActor.IsPlayer)
        {
            Rigidbody.drag *= 2;
        }

        initialDrag = Rigidbody.drag;

        DEBUG_ResetPosition = bikeTransform.position;
        previousAngleDifferenceFromBike = 0f;
        Rigidbody.velocity = Vector3.zero;

        wheelColliderFront.motorTorque = 0f;
        wheelColliderRear.motorTorque = 0f;

        // Online, magneting is allowed and attraction uses 30 instead of the default 23.
        if (OnlineMultiplayerController.onlineModeOn)
        {
            shouldNotMagnetForOnlineMultiplayer = false;
            BlackHoleAttractionMultiplier = 30f;
        }

        // Records the authored start sizes of both skid smoke systems as their maximum sizes.
        wheelSkidSmokeMaxParticleStartSize_front = SkiddingWheelSmoke_front.startSize;
        wheelSkidSmokeMaxParticleStartSize_rear = SkiddingWheelSmoke_rear.startSize;

        IsRRBikeRRInitialized = true;
    }

    /// <summary>
    /// Cleaning up the RRBike object for the next game session. This will stop all coroutines.
    /// </summary>
    public void RRTeardownRRBike()
    {
        // Only an initialized bike is torn down. All coroutines stop, and offline player bikes in
        // campaign modes are respawned if the rider is knocked off.
        if (!IsRRBikeRRInitialized)
        {
            return;
        }

        StopAllCoroutines();

        if (!OnlineMultiplayerController.onlineModeOn && AssociatedActor.IsPlayer)
        {
            if (RRGameMode.Current is RRGameMode_CampaignCommon)
            {
                Debug.Log("Respawning player if knocked off bike before scene transition because we're in a campaign mode.");
                RespawnIfKnockedOffBikeBeforeSceneTransition();
            }
            else
            {
                Debug.Log("Not respawning player if knocked off bike before scene transition because we're NOT in a campaign mode.");
            }
        }

        IsRRBikeRRInitialized = false;
    }
    #endregion

    /// <summary>
    /// Zeroes forward and sideways friction on both wheels and the Rigidbody drag, and switches off
    /// the extra vertical and off-road drag. A new WheelFrictionCurve has every field at zero, so
    /// with stiffness 0 the wheels pass on no friction force.
    /// </summary>
    public void TurnOffFrictionAndDragForMultiplayerClients()
    {
        DEBUG_ExtraVerticalDrag = false;
        DEBUG_OffRoadDrag = false;

        WheelFrictionCurve block;
        block = new WheelFrictionCurve();
        block.stiffness = 0.00f;

        wheelColliderFront.sidewaysFriction = block;
        wheelColliderRear.sidewaysFriction = block;

        wheelColliderRear.forwardFriction = block;
        wheelColliderFront.forwardFriction = block;

        Rigidbody.drag = 0;
    }
    #region Actuation

    public bool IsRRBikeRRActuated { get; private set; }

    /// <summary>
    /// Applies auxilliary objects, coroutines, and prefabs loaded onto a bike when a player first takes control of the bike.
    /// </summary>
    public void RRActuateRRBike()
    {
        if (IsRRBikeRRActuated)
        {
            // Does the RRBike think it's already actuated? That's BAD!
            return;
        }

        // Resets reverse gear and re-enables the component, undoing Awake's disable, before
        // setting brake torque and the centre of mass.
        isInReverseGear = false;
        enabled = true;

        if (audioMotor != null)
		{
            audioMotor.Play();
		}

        SetZeroBrakeTorqueBecauseBikeNotMovingSlowly();

        SetCenterOfMassToCustomLocation();
        
        if (rrBikeAttributes.policeLights != null)
        {
            rrBikeAttributes.policeLights.SetActive(true);
        }

        // Jump jets are created only offline, only if the actor has none yet, and only for players
        // with the debug jump-jet switch or for non-players in the ImminentDeath scene. The
        // instance is stored on the actor, so a later actuation reuses it instead of creating
        // another.
        if (AssociatedActor.jumpJets == null && !OnlineMultiplayerController.onlineModeOn
        && ((AssociatedActor.IsPlayer && RRDebug.CanJumpJet)
        || !AssociatedActor.IsPlayer && RRScene.ImminentDeath.IsCurrent()))
        {
            JumpJetsScript jumpJetsScript = Instantiate(Manager<RROverseer>.Instance.GeneralData.JumpJetsPrefab);
            jumpJetsScript.SetupJumpJets(AssociatedActor);
            AssociatedActor.jumpJets = jumpJetsScript;
            AssociatedActor.jumpJets.RRActuate();
        }

        IsRRBikeRRActuated = true;
    }

    /// <summary>
    /// Disables all motorcycle (object) -specific behaviors and proerties so they can remain inactive until the next RRActuateRRBike call (loading a different motorcycle opject prefab).
    /// </summary>
    public void RRDeactuateRRBike()
    {
        if (!IsRRBikeRRActuated)
        {
            // Does the RRBike think it's already deactuated? That's BAD!
            return;
        }

        if (audioMotor != null)
		{
            audioMotor.Stop();
		}

        // Stops all coroutines, including a BoostZonePush still waiting, before the component is
        // disabled.
        StopAllCoroutines();
        enabled = false;
        IsRRBikeRRActuated = false;
        // Air-timer flags are cleared so the next actuation does not start in the airborne state.
        BikeInAirTimerTicking = false;
        InAirForAwhile = false;
    }
    /// <summary>
    /// A coroutine that automatically calls when a 'BikeTrigger' object is entered. The 'BikeTrigger' object checks for player collision.
    /// </summary>
    public IEnumerator BoostZonePush(float boostTime = 0.3f)
    {
        ForwardSpeed = boostZonePushSpeed;
        StartCoroutine(BoostEffects(boostTime));

        yield return new WaitForSeconds(boostTime);

        ForwardSpeed = 0;
    }
    #endregion

    /// <summary>
    /// Binds a bike model: its transform becomes the cosmetic mesh root, and its own Rigidbody is
    /// made kinematic so physics does not move it separately. Police lights stay off until
    /// actuation turns them on. Needs AssociatedActor, so RRInitializeRRBike must run first.
    /// </summary>
    public void SetupBikePrefabInstance(RRBikeAttributes bikeAttributes)
    {
        motorcycleMeshTransform = bikeAttributes.transform;

        rrBikeAttributes = bikeAttributes;

        bikeAttributes.GetOrAddComponent<Rigidbody>().isKinematic = true;
        if (bikeAttributes.policeLights != null)
        {
            bikeAttributes.policeLights.SetActive(false);
        }
        

        brakeLightOne = bikeAttributes.brakeLightLeft;
        brakeLightTwo = bikeAttributes.brakeLightRight;

        if (bikeAttributes.ExhaustParticlesPrefab != null)
        {
            // The field now holds the spawned exhaust instead of the prefab, parented to the mesh
            // so it follows the bike.
            bikeAttributes.ExhaustParticlesPrefab = Instantiate(bikeAttributes.ExhaustParticlesPrefab, bikeAttributes.ExhaustLocation.position, bikeAttributes.ExhaustLocation.rotation);
            bikeAttributes.ExhaustParticlesPrefab.transform.parent = motorcycleMeshTransform;
        }

        // Online, for a non-AI actor, the bike profile's PlayerMaxSpeed is set to the session's
        // maxBikeSpeed through the controller's customBikeProfile. That profile is then written
        // back to the attributes.
        if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.IsOnlineAI == false)
        {
            OnlineMultiplayerController.Instance.customBikeProfile = bikeAttributes.bikeProfileForPlayer;
            OnlineMultiplayerController.Instance.customBikeProfile.PlayerMaxSpeed = OnlineMultiplayerController.Instance.maxBikeSpeed;
            bikeAttributes.bikeProfileForPlayer = OnlineMultiplayerController.Instance.customBikeProfile;
        }

        SetupMainAudioSources();

        if (AssociatedActor.IsPlayer)
        {
            // A value of -1 or lower means no override; any larger value, including 0, replaces
            // the default 39.
            if (bikeAttributes.CosmeticLeaningMultiplierOverride > -1)
            {
                CosmeticLeaningMultiplier = bikeAttributes.CosmeticLeaningMultiplierOverride;
            }
           
            PlayerBikeProfile profile = bikeAttributes.bikeProfileForPlayer;
            if (profile != null)
            {
                // Setup profile
                SetPlayerBikePhysicsModel(bikeAttributes.bikeProfileForPlayer);
            }
            else
            {
                // A missing player profile is logged as an error and passed to
                // RRUtility.ErrorPause; the physics fields keep their defaults.
                PDLogger.LogErrorFormat(bikeAttributes, "BikeAttributes '{0}' doesn't have a player profile.", bikeAttributes.Name);
                RRUtility.ErrorPause();
            }

            // For split-screen players after the first, each listed audio source is handed to
            // Splitscreen_AttachPlayerAudioSourceToFirstPlayerBike with player one's bike. Player
            // one's actor and bike must already exist.
            if (!OnlineMultiplayerController.onlineModeOn && RRGameMode.Current.Players != null && RRGameMode.Current.Players.Count > 1 && AssociatedActor.AssociatedPlayer.playerIndex != 0 && !OnlineMultiplayerController.onlineModeOn)
            {
                Transform playerOneBikeZeroObj = RRGameMode.Current.Players[0].actor.Bike.transform;
                Splitscreen_AttachPlayerAudioSourceToFirstPlayerBike(audioMotor, playerOneBikeZeroObj);
                Splitscreen_AttachPlayerAudioSourceToFirstPlayerBike(audioBrake, playerOneBikeZeroObj);
                Splitscreen_AttachPlayerAudioSourceToFirstPlayerBike(audioNitro, playerOneBikeZeroObj);

                Splitscreen_AttachPlayerAudioSourceToFirstPlayerBike(audioNitroStart, playerOneBikeZeroObj);
                Splitscreen_AttachPlayerAudioSourceToFirstPlayerBike(audioOutOfNitro, playerOneBikeZeroObj);
                for (int i = 0; i < audiosSuspensionBounce.Length; ++i)
                    Splitscreen_AttachPlayerAudioSourceToFirstPlayerBike(audiosSuspensionBounce[i], playerOneBikeZeroObj);
            }
        }

        // The uphill curve starts as a copy of the front curve; both are structs, so later edits
        // to one do not change the other.
        initFrontWheelForwardFriction = wheelColliderFront.forwardFriction;
        initRearWheelForwardFriction = wheelColliderRear.forwardFriction;
        upHillWheelForwardFriction = initFrontWheelForwardFriction;

        SetupWheelsAndHandleBarMeshes();

        SetupNitroFlames();

        // The bike starts with high brake torque and low sideways friction; RRActuateRRBike later
        // sets the brake torque to zero.
        SetHighBrakeTorqueAndLowSidewaysFrictionBecauseMovingSlowly();


        // The body renderer is stored only when BodyMeshForGizmoDrawing is assigned.
        if (bikeAttributes.BodyMeshForGizmoDrawing)
        {
            bodyMaterial = bikeAttributes.BodyMeshForGizmoDrawing.GetComponent<MeshRenderer>();
        }
    }

    /// <summary>
    /// Sets the various properties of the bike to match the given BikeProfile.
    /// </summary>
    /// <param name="bikeProfile">PlayerBikeProfile reference that contains all custom admin game settings.</param>
    public void SetPlayerBikePhysicsModel(PlayerBikeProfile bikeProfile)
    {
            // Copies speed, acceleration, steering and handbrake tuning from the profile. Each
            // wheel's sideways friction is then rebuilt from the collider's current curve with
            // only the stiffness replaced. The auto-brake curve clones the front curve with
            // stiffness 1.
            playerMaxSpeed = bikeProfile.PlayerMaxSpeed;
        playerMaxSpeedNitroSupplementForCurrentBike = bikeProfile.PlayerMaxSpeedNitroSupplement;
        PlayerAccelerationBoostOfCurrentBike = bikeProfile.PlayerAccelerationBoost;

        playerSteeringMultiplierOfCurrentBike = bikeProfile.PlayerSteerMultiplier;
        playerHandBrakeSteeringSupplementOfCurrentBike = bikeProfile.PlayerHandbrakeSteerSupplement;

        playerMinHandBrakeWheelSideFrictForCurrentBike = bikeProfile.PlayerMinHandBrakeSideFriction;

        playerInitFrontWheelSidewaysFriction = wheelColliderFront.sidewaysFriction;
        playerInitFrontWheelSidewaysFriction.stiffness = bikeProfile.PlayerFrontWheelSidewaysFrictionStiffness;
        wheelColliderFront.sidewaysFriction = playerInitFrontWheelSidewaysFriction;

        playerInitRearWheelSidewaysFriction = wheelColliderRear.sidewaysFriction;
        playerInitRearWheelSidewaysFriction.stiffness = bikeProfile.PlayerRearWheelSidewaysFrictionStiffness;
        wheelColliderRear.sidewaysFriction = playerInitRearWheelSidewaysFriction;

        playerAutoBrakeWheelSidewaysFriction = playerInitFrontWheelSidewaysFriction;
        playerAutoBrakeWheelSidewaysFriction.stiffness = 1f;
    }

    /// <summary>
    /// In the case that the RRBike's Rigidbody physics need to refer to an alternative physics body at some point, a separate version of the bike physics body is carried on the Rider Rumble bike prefab for this use case.
    /// </summary>
    public void SetupBikeCrashedPhysicsModel()
    {
        // The spare crash model is left inert: colliders off, kinematic, no interpolation, and its
        // angular speed capped at 11 rad/s.
        for (int i = 0; i < crashedBikeColliders.Length; ++i)
        {
            crashedBikeColliders[i].enabled = false;
        }

        crashedBikePhysicsModel.interpolation = RigidbodyInterpolation.None;
        crashedBikePhysicsModel.maxAngularVelocity = 11f;
        crashedBikePhysicsModel.isKinematic = true;
    }

    /// <summary>
    /// The 'SetupWheelsAndHandleBarMeshes' method gets all the transforms for the child meshes for the front wheel,
    /// rear wheel, and handlebars for the bike. These meshes are called such that we can rotate them each frame to give the illusion of realistic wheel spin on the bike.
    /// </summary>
    public void SetupWheelsAndHandleBarMeshes()
    {
        // Wheel meshes
        wheelMesh_front = rrBikeAttributes.frontWheelMesh;
        wheelMesh_rear = rrBikeAttributes.rearWheelMesh;

        handleBarsAndForksMeshTransform = rrBikeAttributes.handleBarsAndForksMesh;

        // Marker objects are created once at the wheel colliders' positions and reused on later
        // calls. Each call reparents the front marker to the fork mesh and the rear one to the
        // body mesh, so both follow the current model.
        if (wheelFInitPosMarkerOnBike == null)
        {
            wheelFInitPosMarkerOnBike = new GameObject("TODO: Remove this - front").transform;
            wheelRInitPosMarkerOnBike = new GameObject("TODO: Remove this - rear").transform;

            wheelFInitPosMarkerOnBike.position = wheelColliderFront.transform.position;
            wheelRInitPosMarkerOnBike.position = wheelColliderRear.transform.position;
        }

        wheelFInitPosMarkerOnBike.parent = handleBarsAndForksMeshTransform;
        wheelRInitPosMarkerOnBike.parent = motorcycleMeshTransform;

        DetermineRadiusDiffBtwnFrontWheelColliderAndMesh();
        DetermineAngleBetweenFrontWheelColliderAndForksMesh();
    }

    /// <summary>
    /// Instantiates two sets of nitro particles (nitroFlameSysLeft and nitroFlameSysRight) and parents them to the bike mesh.
    /// The nitro particle systems are setup in RRBikeAttributes.cs as NitroLocationLeft and NitroLocationRight.
    /// </summary>
    public void SetupNitroFlames()
    {
        nitroFlameSysLeft = Instantiate(rrBikeAttributes.NitroParticlesPrefab, rrBikeAttributes.NitroLocationLeft.position, rrBikeAttributes.NitroLocationLeft.rotation);
        nitroFlameSysRight = Instantiate(rrBikeAttributes.NitroParticlesPrefab, rrBikeAttributes.NitroLocationRight.position, rrBikeAttributes.NitroLocationRight.rotation);

        if (nitroFlameSysLeft == null || nitroFlameSysRight == null)
        {
            PDLogger.LogWarning(this, "The bike prefab on object " + name + "doesn't have one or more nitro particle systems assigned");
        }
        else
        {
            // Both nitro instances are parented to the mesh so they stay at their locations as the
            // bike moves.
            nitroFlameSysLeft.transform.parent = motorcycleMeshTransform;
            nitroFlameSysRight.transform.parent = motorcycleMeshTransform;
        }
    }

    private void DetermineRadiusDiffBtwnFrontWheelColliderAndMesh()
    {
    }

    /// <summary>
    /// Measures the angle in degrees between world down and the forks' down axis, in the range 0 to
    /// 180, and stores its cosine. Forks tilted 25° give about 0.906.
    /// </summary>
    private void DetermineAngleBetweenFrontWheelColliderAndForksMesh()
    {
        float a;
        a = Vector3.Angle(-Vector3.up, -handleBarsAndForksMeshTransform.up);
        DEBUG_AngleBetweenHandleBarsAndUp = a;
        cosOfangleBtwnFWheelSuspensionAndForks = Mathf.Cos(Mathf.Deg2Rad * a);
    }

}
