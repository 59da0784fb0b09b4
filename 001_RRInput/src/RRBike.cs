/*
 * Declares the state of a motorcycle as one declaration of the partial RRBike MonoBehaviour. It
 * holds Inspector-assigned references to wheel colliders, audio sources, particle systems,
 * force-application points and raycast layer masks, plus tuning constants and runtime bookkeeping
 * such as timers, saved friction curves and flags. The partial modifier makes all these members
 * belong to one RRBike type, however many declarations it spans. Serialized fields take their
 * values from the scene or prefab when Unity loads the object. Constants are fixed at compile
 * time, and NonSerialized fields start at their C# defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using BradaNo.Tools.Presentation;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class RRBike : MonoBehaviour {

	/// <summary>
	/// The DEBUG_ fields here are public or marked SerializeField, so Unity serializes them and
	/// shows them in the Inspector, where the values they hold can be read during Play mode.
	/// </summary>
	[PDHeader("Debugging")]
	[Tooltip("Multipurpose debug sphere. Use it if you need it. No in-game purpose. For debugging only.")]
	[SerializeField] Transform DEBUG_Sphere;
	/// <summary>
	/// Private but marked SerializeField, so the value ticked in the Inspector is saved with the
	/// scene or prefab; it stays false if never ticked.
	/// </summary>
	[Tooltip("If this is checked, our bike will have restricted leaning when its moving slowly")] [SerializeField] bool DEBUG_RestrictLeanOnStopped;
	[SerializeField] [Tooltip("If this is checked, our player's bike will get a boost if he's driving behind a car.")] bool DEBUG_DraftingAllowed;
	public bool DEBUG_inReverseGear;
	public float DEBUG_MotorTorqueFront;
	public float DEBUG_MotorTorqueRear;
	public float DEBUG_ForwardGearForce;
	public float DEBUG_BrakeTorqueFront;
	public float DEBUG_BrakeTorqueRear;
	public float DEBUG_rpmFront;
	public float DEBUG_rpmRear;
	public float DEBUG_AngleBetweenHandleBarsAndUp;
	public float DEBUG_xRotation;
	public float DEBUG_xEuler;
	public float DEBUG_AngleValue;
	/// <summary>
	/// Color is a struct, so unless it is set in the Inspector this holds (0,0,0,0), which is fully
	/// transparent black.
	/// </summary>
	public Color DEBUG_WheelInAirColor;

	[PDHeader("AI supplement")]
	[Tooltip("This script is attached to override the physics when an AI is driving the bike.")]
	public BikeScriptAI bikeScriptAI;


	[PDHeader("Audio Related")]
	[SerializeField] [Tooltip("The standard audio source we'll use for handbraking. In the future, we might want to make different sounds for different bikes")] AudioSource audioBrake;
	[SerializeField] [Tooltip("The this sound will play when we start our nitro. Then the jet engine noise starts playing.")] AudioSource audioNitroStart;
	[SerializeField] [Tooltip("The standard audio source we'll use for nitro. In the future, we might want to make different sounds for different bikes")] AudioSource audioNitro;
	[SerializeField][Tooltip("This sound will play when we're out of nitro.")] AudioSource audioOutOfNitro;
	[SerializeField] [Tooltip("The standard audio sources we'll use for bouncing the suspension. One of these will be chosen at random.")] AudioSource[] audiosSuspensionBounce;
	[Tooltip("The audio sources we'll use for when we crash our bike completely (knocked off of it). This will be played, on top of the standard material on material collision sounds. An audiosource from this array will be chosen at random.")] [SerializeField] AudioSource[] audioCrashed;
	[SerializeField] [Tooltip("The audio sources we'll use for when we have a high horizontal velocity (smoke comes out of the tires).")] AudioSource[] audioHorizontalTireSkid;

	[PDHeader("Wheel Related")]
	public WheelCollider wheelColliderFront;
	public WheelCollider wheelColliderRear;
	[SerializeField] Transform colliderFLTransform;
	[SerializeField] Transform colliderRLTransform;
	[Tooltip("The system that generates smoke when we first start driving.")] [SerializeField] ParticleSystem StartupSmokeTrailBackTire;
	[Tooltip("The system that generates smoke when we first start driving.")] [SerializeField] ParticleSystem StartupSmokeTrailFrontTire;
	[SerializeField] [Tooltip("The system that generates smoke on our front wheel when we have a high horizontal velocity.")] ParticleSystem SkiddingWheelSmoke_front;
	[SerializeField] [Tooltip("The system that generates smoke on our rear wheel when we have a high horizontal velocity.")] ParticleSystem SkiddingWheelSmoke_rear;
	[Tooltip("Point on our back tire where we'll kick up dirt if we're driving through grass")] [SerializeField] Transform DirtParticlesPoint;
	[Tooltip("The renderer that creates a semi-transparent trail at the point where the rear wheel touches the ground. We want to hold its position still when the bike is in the air.")] public Transform roadContactRenderer;
	[Tooltip("The renderer that creates a thick black trail at the point where the front wheel touches the ground.")] public Transform skidMarkRendererFront;
	[Tooltip("The renderer that creates a thick black trail at the point where the rear wheel touches the ground.")] public Transform skidMarkRendererRear;
	[SerializeField] [Tooltip("The particle system that kicks up dirt at the point where the back wheel collider touches the ground. We want to disable its emission when the bike is in the air.")] ParticleSystem roadContactPartSystem;
	/// <summary>
	/// A LayerMask with no layers selected makes any Physics raycast that uses it hit nothing, so
	/// each mask in this class needs at least one layer ticked before its raycast can report a hit.
	/// </summary>
	[Tooltip("When player-controlled RRActors are in the air, we use this raytrace to ensure that they're angled to match the ground below them as closely as possible.  This helps ensure that all of the bike's weight doesn't come down on the rear wheel, which tends to make the bike pop up in the air because physics are fucked.")] [SerializeField] LayerMask angleDownWhenInAirLayerMask;

	[PDHeader("Wreck Related")]
	[Tooltip("What layers we'll look at, when we scan in front of our bike to determine if we should trigger a crash")] [SerializeField] LayerMask crashInFrontRayTraceMask;
	[Tooltip("Where we apply a force to send our bike careening end over end, when we're knocked off our bike from a melee attack.")] public Transform beatDownForceApplyPoint;
	[Tooltip("Where we apply a force to send our bike toppling over after our rider gets shot.")] public Transform shotOffBikeForceApplyPoint;
	[Tooltip("Where we apply a force to tip our bike over when we get wrecked in various ways.")] public Transform tipBikeOverForceApplyPoint;
	[Tooltip("When our bike crashes, this takes over our physics")] public Rigidbody crashedBikePhysicsModel;
	[Tooltip("Colliders on our crashed bike physics model")] public Collider[] crashedBikeColliders;
	[Tooltip("This object's local position will be the center of mass of our bike, when we're driving around, not crashed")] [SerializeField] Transform CenterOfMassNotCrashed;



	[PDHeader("Physics Related")]
	[SerializeField] [Tooltip("Where we'll apply our force that creates the torque to turn our bike")] Transform TurningForceApplyPoint;
	[SerializeField] [Tooltip("Where we'll apply our force that creates the torque to turn our bike when going in reverse")] Transform ReverseTurningForceApplyPoint;
	/// <summary>
	/// Being const, this and every other constant in the class is compiled in, is not shown in the
	/// Inspector, cannot differ per prefab and needs a recompile to change.
	/// </summary>
	const float ReverseGearSteerMultiplier = 2.9f;
	[Tooltip("(Players only) The layers that our drafting raytrace can collide with.")] [SerializeField] LayerMask draftingRayTraceLayers;

	const float CostmeticLeaningLerp_playerOnly = 3.3f;
	/// <summary>
	/// The player lerp value of 3.3 is about 2.6 times this AI value of 1.25.
	/// </summary>
	const float CostmeticLeaningLerp_aiOnly = 1.25f;
	[PDHeader("Cosmetic Leaning Related")]
    [Tooltip("These layers will be used by the raycast that determines if our cosmetic lean is leaning us into a wall or car.  We can then straighten out accordingly.")] public LayerMask playerCosmeticLeanCollisionMask;

	[Tooltip("This gives the bike infinite Nitro")] public bool bikeHasInfiniteNitro;
	[Tooltip("Infinite Jump Jets.")] public bool infiniteJumpJetsForBike;





	/// <summary>
	/// NonSerialized keeps these public fields out of the Inspector and out of saved scene or
	/// prefab data, so each starts at its C# default (false, 0 or null) whenever the object loads
	/// and gets any other value only at runtime.
	/// </summary>
	[System.NonSerialized] public bool isBeingCritKicked;
	[System.NonSerialized] float playerMaxSpeed;
	[System.NonSerialized] public bool isInReverseGear;
	[System.NonSerialized] public BikeOnBikeColliderScript bikeOnBikeCollider;
	AudioSource audioDrivingOnTerrain;
	AudioSource audioMotor;
	[System.NonSerialized] public RRCamera nitroCamera;
	Transform motorcycleMeshTransform;
	Rigidbody motorcycleMeshRigidbody;

	Light brakeLightOne;
	Light brakeLightTwo;
	bool brakeLightsOn;

	ParticleSystem nitroFlameSysLeft;
	ParticleSystem nitroFlameSysRight;


	const float SteeringMultiplierWhenInTheAir = 0.6f;
	const float SteeringMultiplierWhenGrabbingOtherRider = 0.66f;
	const float nitroToUsePerSec = 10f;
	const float BounceForceMultiplier = 0.03f;
	/// <summary>
	/// WheelHit is a struct, so these fields hold copies of contact data that keep their last
	/// contents until they are overwritten.
	/// </summary>
	WheelHit frontWheelHitCollisionData;
	WheelHit rearWheelHitCollisionData;

	ParticleSystem OffRoadParticleSystem;
	MultiParticleSystemsModulator OffRoadParticleModulator;

	float initialDrag;
	/// <summary>
	/// WheelFrictionCurve is a struct, so these fields keep independent copies; editing one does
	/// not affect a WheelCollider until it is assigned back through forwardFriction or
	/// sidewaysFriction.
	/// </summary>
	WheelFrictionCurve initRearWheelForwardFriction;
	WheelFrictionCurve initFrontWheelForwardFriction;
	WheelFrictionCurve playerInitRearWheelSidewaysFriction;
	WheelFrictionCurve playerInitFrontWheelSidewaysFriction;
	WheelFrictionCurve playerAutoBrakeWheelSidewaysFriction;
	/// <summary>
	/// 8000 RPM is about 133 revolutions per second (8000 / 60).
	/// </summary>
	const float MaxWheelColliderRPM = 8000f;
	WheelFrictionCurve upHillWheelForwardFriction;
	/// <summary>
	/// The crash upward force and the explosion upward force share the same value, 24.
	/// </summary>
	const float MaxCrashedUpwardForce = 24f;
	const float HitByExplosionUpwardForce = 24f;
	const float HitByExplosionSpinTorque = 20f;

	[System.NonSerialized] public Transform bikeTransform;
	Transform wheelMesh_front;
	Transform wheelMesh_rear;
	Transform handleBarsAndForksMeshTransform;
	const float HorizontalSpeedForGamepadRumble = 4.5f;
	float wheelSkidSmokeMaxParticleStartSize_front;
	float wheelSkidSmokeMaxParticleStartSize_rear;
	const float InAirStrafeMultiplier_playerOnly = 500f;
	public float DEBUGsideSlipFront;
	public float DEBUGsideSlipRear;
	float brakeNotInUseTimer;
	float gasNotInUseTimer;
	float nitroNotInUseTimer;
	bool keepNitroBoostEffectOn;
	float howLongHaveWeBeenBoosting;
	Transform wheelFInitPosMarkerOnBike;
	Transform wheelRInitPosMarkerOnBike;
	float cosOfangleBtwnFWheelSuspensionAndForks;
	float rpmForMaxMotorAudioPower;
	float minMotorAudioPitch;
	float maxMotorAudioPitch;
	float minMotorAudioVolume;
	float maxMotorAudioVolume;
	float initBrakeAudioVolume;
	float initDrivingOffRoadVolume;
	[System.NonSerialized] public bool aiPhysicsOverride;
	[System.NonSerialized] public BikeScriptMultiplayerAI bikeScriptMultiplayerAI;
	/// <summary>
	/// Public and initialized inline, so the list exists as soon as the component is created and
	/// Unity serializes it. List itself rejects neither duplicate nor null entries.
	/// </summary>
	public List<Transform> bikeTransformsWeAreCurrentlyCollidingWith = new List<Transform>();
	RRBike nearestPlayerBikeScript;
	bool isInFrontOfPlayer;
	[System.NonSerialized] public bool isWithin200UnitsOfPlayerOrAlly;

	Transform roadContactRendererInitParent;
	Transform skidMarkRendererFrontInitParent;
	Transform skidMarkRendererRearInitParent;
	bool isStartingSmokeTrailEmitting;
	float currentTimeLenthOfSmokeTrailEmitting;
	const float SpeedForMaxDrivingOnTerrainEffects = 40f;
	bool areDrivingOnTerrainEffectsPlaying;
	bool drawGroundContactEffects;
	bool isDrivingOnTerrainSoundPlaying;
	bool isDrivingOnTerrainParticleSystemPlaying;
	const float OffRoadRumbleStrength = 0.1f;
	float emissiveTimer;
	Renderer bodyMaterial;
	const float MaxVisualMeshRotationSpeed = 17f;
	/// <summary>
	/// At Unity's default fixed timestep of 0.02 s this limit works out to 0.0053 / 0.02 = 0.265
	/// units per second.
	/// </summary>
	const float WheelMeshMaxExtensionPerFixedUpdate = 0.0053f;
	float currentWheelRearDistanceFromCenterPos;
	float currentWheelExtensionDistanceAlongForks;
	float currentLeanValueFromSteerInput;
	/// <summary>
	/// This constant is separate from CostmeticLeaningLerp_aiOnly (1.25); the two AI-named leaning
	/// constants hold different values.
	/// </summary>
	const float CosmeticLeaningLerpAI = 0.7f;
	const float MaxInputCosmeticLeanIfRaytraceCollision = 0.12f;
	const float MultiplayerLeanValueMultiplier = 2.4f;
	float currentLeanValueFromExecutingKick;
	bool bDoAdditionalLeanFromDoingAKick;
	bool bCurrentKickWindupLeanComplete;
	bool bCurrentKickLegExtensionComplete;
	float currentLeanValueFromBeingKicked;
	bool noCosmeticLeaningBecauseEngagedInGrab;
	bool doKickedCosmeticLean;
	const float PlayerCosmeticLeanCollisionRaytraceOffset = 1f;
	float online_currentClientLeanAmount;
	const float MaxLeanInputPerFrame_TrailerBuild = 60f;
	const float StorySequenceMotorVolumeMultiplier = 0.2f;
	float currentMotorAudioPowerPercent;
	float lastCurrentMotorAudioPowerPercent;
	const float MinCrashInFrontRaytraceDistance = 0.8f;
	RaycastHit crashRayCastHitData;
	const float MaxRaytraceCrashDotProductForCrash = -0.7f;
	/// <summary>
	/// As declared, the grabbed-AI threshold (10) is the lowest, the kill-claimed AI threshold (40)
	/// comes next, and the non-kill-claimed threshold (65) is the highest.
	/// </summary>
	const float MinRelativeVelocityForKillClaimedAICrash = 40f;
	const float MinRelativeVelocityForGrabbedAICrash = 10f;
	const float MinRelativeVelocityForNonKillClaimedCrash = 65f;
	const float CrashBikeCameraShakeDistance = 0.1f;
	/// <summary>
	/// Unlike the NonSerialized fields, HideInInspector only hides this public field, so Unity
	/// still serializes it and a value saved in a scene or prefab is restored on load.
	/// </summary>
	[HideInInspector] public float yCoordinateWhenKnockedOffBike;
	const float CrashRaytracePointOffset = 1f;
	Collider mostRecentColliderInFrontOfRaycast;
	const float TimeAfterShotToKnockBikeBackwards = 0.15f;
	const float BikePowershieldForce = 11f;
	const float BikePowershieldTorque = 6f;
	const float TimeBeforeDisplayGetBackOnRoadPrompt_playerOnly = 7f;
	float freezeTurningTimer;
	/// <summary>
	/// An int counter that starts at 0; it is public, so any script holding a reference to the bike
	/// can change it.
	/// </summary>
	[System.NonSerialized] public int inShortcutTriggerBoxCount;
	/// <summary>
	/// At 0.4 s this is twice the 0.2 s off-ground time used for being in the air awhile, so the
	/// shorter threshold is passed first.
	/// </summary>
	const float TimeOffGroundUntilRiderStandup = 0.4f;
	const float TimeOffGroundUntilSaidToBeInAirAwhile = 0.2f;
	bool inAirYVelocityIsNegative;
	const float MinTimeFallingForCameraShake = 0.2f;
	const float MaxCameraShakeOnLanding = 0.35f;
	const float FallingTimeForMaxCameraShake = 2f;
	/// <summary>
	/// The normal-landing threshold (0.25 s) sits below the hard-landing threshold (0.75 s). The
	/// minimum falling time for camera shake (0.2 s) sits below the time for maximum shake (2 s).
	/// </summary>
	const float FallingTimeThresholdForNormalLandingAnimation = 0.25f;
	const float FallingTimeThresholdForHardLandingAnimation = 0.75f;
	const float FallingTimeForMaxSuspensionVolume = 2.5f;
	float currentBikeTiltFromNormal;
	float angleDifferenceFromBike;
	float previousAngleDifferenceFromBike;
	const float MaxDownTiltAngleToApplyInTheAir = 5f;
	RaycastHit raycastHitDataForAnglingDownInAir_playerOnly;
	bool offRoadPhysicsOn_playerOnly;
	const float OffRoadLinearDragMultiplier_playerOnly = 7f;
	const float OffRoadMaxSpeedMultiplier_playerOnly = 0.7f;
	bool areWeAPlayerTouchingAnotherPlayer;
	const float BasePlayerMotorForce = 1000f;
	const float AutoBrakeSpeedThreshold = 0.5f;
	const float MaximumManualReverseForce = 1200f;
	public bool highBrakeTorqueBecauseMovingSlowly;
	float howLongHaveWeBeenInADraftingZone;
	bool draftingBoostOn;
	bool draftableCarInFrontofUs;
	const float DraftRayTraceDistance = 120f;
	int draftingCodeIterations;
	/// <summary>
	/// The force lasts 0.1 s, against effect durations of 1 s for AI and 0.5 s for players; as
	/// declared, AI bikes get both the larger kick force (2.7 against 1.8) and the longer effect
	/// window.
	/// </summary>
	const float KickedForceApplyDuration = 0.1f;
	const float ForceWhenKicked_AI = 2.7f;
	const float ForceWhenKicked_Player = 1.8f;
	const float KickedEffectsDuration_AI = 1f;
	const float KickedEffectsDuration_Player = 0.5f;
	/// <summary>
	/// Starts at 0 and holds that value until something assigns a kick time.
	/// </summary>
	[System.NonSerialized] public float momentWhenKickedLast;
	float horizontalDragMultiplierBeforeKicked;
	/// <summary>
	/// These saved curves are struct copies, so they keep the pre-kick friction even while the
	/// wheel colliders' own curves are changed; restoring them means assigning them back to the
	/// colliders.
	/// </summary>
	WheelFrictionCurve forwardFrictionBeforeKicked_frontWheel;
	WheelFrictionCurve forwardFrictionBeforeKicked_rearWheel;
	WheelFrictionCurve sideFrictionBeforeKicked_frontWheel;
	WheelFrictionCurve sideFrictionBeforeKicked_rearWheel;
	/// <summary>
	/// Until assigned, an enum field holds the AttackSide value whose underlying number is 0.
	/// </summary>
	public MeleeCombatScript.AttackSide sideOfEnemyThatKickedUs;
	public bool wereWeBumpedBySomeoneWhoWasKicked;
	Transform myParentBeforeBeingGrabbed;
	MeleeCombatScript.AttackSide sideOfGrabberWhenGrabbed;
}
