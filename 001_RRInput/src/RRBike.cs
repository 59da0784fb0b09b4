using UnityEngine;
using System.Collections.Generic;
using BradaNo.Tools.Presentation;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class RRBike : MonoBehaviour {

	[PDHeader("Debugging")]
	[Tooltip("Multipurpose debug sphere. Use it if you need it. No in-game purpose. For debugging only.")]
	[SerializeField] Transform DEBUG_Sphere;
	[Tooltip("If this is checked, the bike will have an extra heavy linear drag applied above its head. This extra drag exists to minimize the bike popping into the air when it has a weird collision with uneven terrain and the colliders end up inside eachother.")]
	[SerializeField] bool DEBUG_ExtraVerticalDrag;
	[Tooltip("If this is checked, our player-controlled bike will be able to strafe while it's in the air.")]
	[SerializeField] bool DEBUG_PlayerInAirStrafe;
	[SerializeField] [Tooltip("If this is checked, a torque will be applied around our bike's Z axis preventing the bike from falling over on its side. Without this force, the bike can easily topple over onto its left or right side.")] bool DEBUG_BikeUprightTorque;
	[Tooltip("If this is checked, a torque will be applied to our bike when it's in the air to make it less likely that we'll land hard on our back wheel (which can cause the bike to bounce up in a way we don't like.)")] [SerializeField] bool DEBUG_AngleBikeDownWhenInAir;
	[SerializeField] [Tooltip("If this is checked, a torque will be applied to our bike when the front wheel is not touching the ground and the rear wheel is. The torque will attempt to get the front wheel to touch the ground. This exists due to the fact that our angular drag, around the bike's X axis, is stronger than usual, which causes a delay in the normal tilting forward and back of the bike that we'd see otherwise.")] bool DEBUG_KeepFrontWheelOnGround;
	[Tooltip("If this is checked, a torque will be applied to our bike when the rear wheel is not touching the ground and the front wheel is. The torque will attempt to get the rear wheel to touch the ground. This exists due to the fact that our angular drag, around the bike's X axis, is stronger than usual, which causes a delay in the normal tilting forward and back of the bike that we'd see otherwise.")] [SerializeField] bool DEBUG_KeepRearWheelOnGround;
	[Tooltip("If this is checked, our bike will experience increased regidbody linear drag when it goes off-road")] [SerializeField] bool DEBUG_OffRoadDrag;
	[Tooltip("If this is checked, our bike tire's forward friction will be reduced, when offroad, based on its angle in the air.")] [SerializeField] bool DEBUG_PlayerOffRoadVerticalSlip;
	[Tooltip("If this is checked, our player's bike sideways friction will be lowered on the rear wheel to facilitate powersliding.")] [SerializeField] bool DEBUG_ReduceSideFrictionOnBrake;
	[SerializeField] [Tooltip("If this is checked, our player's bike rigidbody's linear drag will be doubled that of AI. This is to facilitate staying on the road more.")] bool DEBUG_IncreasedPlayerLinearDrag;
	[SerializeField] [Tooltip("If this is checked, our player's bike will lose a bit of its ability to turn while in mid-air.  This will compensate for the fact that there's no wheel friction in the air.")] bool DEBUG_ReducedPlayerInAirTurn;
    [Tooltip("If this is checked, our player's bike will adjust its cosmetic lean if it rubs up against something like a car. This is to prevent a player bike from clipping through a car.")] [SerializeField] bool DEBUG_ReducePlayerLeanOnObjectCollision;
    [SerializeField] [Tooltip("If this is checked, our bike mesh will lean.  This won't affect the actual bike phyciscs object.")] bool DEBUG_cosmeticLeaning;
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
	public Color DEBUG_WheelInAirColor;
	[SerializeField] float howLongUntilDraftingBoost;

	[PDHeader("AI supplement")]
	[Tooltip("This script is attached to override the physics when an AI is driving the bike.")]
	public BikeScriptAI bikeScriptAI;

	[Tooltip("The amount of extra heavy linear drag applied above its head. This extra drag exists to minimize the bike popping into the air when it has a weird collision with uneven terrain and the colliders end up inside eachother.")]
	[PDHeader("Tweaking Variables")]
	public float PlayerVerticalDragMultiplier;
	[SerializeField] [Tooltip("The max amount of torque that's applied to our bike to keep it upright. The bike will attempt to conform to the normal of the road surface that its driving on.")] float MaxBikeUprightTorque;
	[Tooltip("How much torque we'll add to our bike when it's in the air, to angle it down so as not to land hard on our back wheel.")] [SerializeField] float AngleBikeDownWhenInAirForce;
	[SerializeField] [Tooltip("How much torque we'll add to our bike to keep its when it's trying to do a wheelie")] float KeepFrontWheelOnGroundForce;
	public bool shouldNotMagnetForOnlineMultiplayer;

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
	[Tooltip("Modulates the size of the smoke particles that appear behind our back tire when we apply the handbrake.")] public float MaxHandBrakeSmokeParticleSize;
	[Tooltip("When our bike's horizontal speed is this or greater, we draw skidmarks and smoke on the ground.")] public float HorizontalSpeedForSkidmarksAndSmoke;
	[Tooltip("When player-controlled RRActors are in the air, we use this raytrace to ensure that they're angled to match the ground below them as closely as possible.  This helps ensure that all of the bike's weight doesn't come down on the rear wheel, which tends to make the bike pop up in the air because physics are fucked.")] [SerializeField] LayerMask angleDownWhenInAirLayerMask;

	[PDHeader("Wreck Related")]
	[Tooltip("What layers we'll look at, when we scan in front of our bike to determine if we should trigger a crash")] [SerializeField] LayerMask crashInFrontRayTraceMask;
	[Tooltip("Where we apply a force to send our bike careening end over end, when we're knocked off our bike from a melee attack.")] public Transform beatDownForceApplyPoint;
	[Tooltip("Where we apply a force to send our bike toppling over after our rider gets shot.")] public Transform shotOffBikeForceApplyPoint;
	[Tooltip("Where we apply a force to tip our bike over when we get wrecked in various ways.")] public Transform tipBikeOverForceApplyPoint;
	[Tooltip("When our bike crashes, this takes over our physics")] public Rigidbody crashedBikePhysicsModel;
	[Tooltip("Colliders on our crashed bike physics model")] public Collider[] crashedBikeColliders;
	[Tooltip("This object's local position will be the center of mass of our bike, when we're driving around, not crashed")] [SerializeField] Transform CenterOfMassNotCrashed;

	[PDHeader("Kick Lean Related")]
	[Tooltip("How much additional cosmetic lean we should add to our bike when our kick attack is winding up")] public float kickWindupLeanDistance;
	[Tooltip("How quickly we should apply our additional cosmetic lean, when we're winding up a kick (this will be multiplied by Time.deltaTime).")] public float kickWindupLeanLerp;
	[Tooltip("In an online multiplayer game, how quickly we should apply our additional cosmetic lean, when we're winding up a kick (this will be multiplied by Time.deltaTime).  Since online kicks have a longer windup, we want this value to be smaller than the non-online value")] public float online_kickWindupLeanLerp;
	[Tooltip("How much additional cosmetic lean we should add during the portion of our kick attack where we're actually throwing our leg out.")] public float kickLegExtendLeanDistance;
	[Tooltip("How quickly we should apply our additional cosmetic lean, when we're extending our leg to execute a kick (this will be multiplied by Time.deltaTime).")] public float kickLegExtendLeanLerp;

	[PDHeader("Being Kicked Lean Related")]
	[Tooltip("(only applies to players at the moment) How much our bike will lean when it's kicked by another rider")] public float KickedCosmeticLeanMultiplier;
	[Tooltip("(only applies to players at the moment) How quickly our 'being kicked' lean value changes, from frame to frame.")] public float KickedCosmeticLeanLerp;

	[PDHeader("Physics Related")]
	[SerializeField] [Tooltip("Where we'll apply our force that creates the torque to turn our bike")] Transform TurningForceApplyPoint;
	[SerializeField] [Tooltip("Where we'll apply our force that creates the torque to turn our bike when going in reverse")] Transform ReverseTurningForceApplyPoint;
	const float ReverseGearSteerMultiplier = 2.9f;
	[Tooltip("How much we multiply our MaxMotorTorque by, when we hold down the nitro button")] public float NitroMotorMultiplier;
	[Tooltip("How often we update which AI is magneting the player, we do this in the Update")] public int howOftenDoWeRemagnet;
	[Tooltip("(Players only) The layers that our drafting raytrace can collide with.")] [SerializeField] LayerMask draftingRayTraceLayers;

	[PDHeader("Cosmetic Leaning Related")]
	[Tooltip("The higher this number is is, the more a player's bike is able to lean (the bike mesh is the only thing rotated here. No actual torque is applied to our actual rigidbody).")] float CosmeticLeaningMultiplier;
	const float CostmeticLeaningLerp_playerOnly = 3.3f;
	const float CostmeticLeaningLerp_aiOnly = 1.25f;
	[Tooltip("How much additional cosmetic lean we should add to our bike, based on the fact that we're handbraking")] public float LeanIncreaseFromHandbrakeMultiplier;
	[Tooltip("The maximum allowed percent of bike cosmetic lean if we're stopped.")] public float MaxInputCosmeticLeanIfStopped;
	[Tooltip("The maximum allowed percent of bike cosmetic lean if we're swinging a melee weapon. In these cases, we want the bike to straighten up somewhat, so the player isn't attacking the ground.")] public float MaxInputCosmeticLeanIfSwingingMelee;
    [Tooltip("These layers will be used by the raycast that determines if our cosmetic lean is leaning us into a wall or car.  We can then straighten out accordingly.")] public LayerMask playerCosmeticLeanCollisionMask;

	[Tooltip("This gives the bike infinite Nitro")] public bool bikeHasInfiniteNitro;
	[Tooltip("Infinite Jump Jets.")] public bool infiniteJumpJetsForBike;

	[PDHeader("Cosmetic Handlebar Related")]
	public float MaxFrontwheelCosmeticPivotAngle;
	public float FrontwheelCosmeticPivotLerp;




	Rigidbody cachedRigidbody;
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


	float playerSteeringMultiplierOfCurrentBike;
	float playerHandBrakeSteeringSupplementOfCurrentBike;
	float playerMinHandBrakeWheelSideFrictForCurrentBike;
	float playerMaxSpeedNitroSupplementForCurrentBike;
	const float SteeringMultiplierWhenInTheAir = 0.6f;
	const float SteeringMultiplierWhenGrabbingOtherRider = 0.66f;
	const float nitroToUsePerSec = 10f;
	ObscuredFloat nitroToUsePerSec_online;
	const float BounceForceMultiplier = 0.03f;
	WheelHit frontWheelHitCollisionData;
	WheelHit rearWheelHitCollisionData;

	ParticleSystem OffRoadParticleSystem;
	MultiParticleSystemsModulator OffRoadParticleModulator;

	float initialDrag;
	WheelFrictionCurve initRearWheelForwardFriction;
	WheelFrictionCurve initFrontWheelForwardFriction;
	WheelFrictionCurve playerInitRearWheelSidewaysFriction;
	WheelFrictionCurve playerInitFrontWheelSidewaysFriction;
	WheelFrictionCurve playerAutoBrakeWheelSidewaysFriction;
	const float MaxWheelColliderRPM = 8000f;
	WheelFrictionCurve upHillWheelForwardFriction;
	float TimeBeforeRespawn;
	const float MaxCrashedUpwardForce = 24f;
	const float HitByExplosionUpwardForce = 24f;
	const float HitByExplosionSpinTorque = 20f;

	[System.NonSerialized] public Transform bikeTransform;
	[System.NonSerialized] public Collider bikeOnWorldCollider;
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
	public List<Transform> bikeTransformsWeAreCurrentlyCollidingWith;
	[System.NonSerialized] public float nearestPlayerOrAllySqrDistance;
	int remagnetIterator;
	RRBike nearestPlayerBikeScript;
	bool isInFrontOfPlayer;
	[System.NonSerialized] public bool isWithin200UnitsOfPlayerOrAlly;
	[System.NonSerialized] public bool isInViewOfCamera;
	[System.NonSerialized] public bool wasInViewOfCamera;
	float magnetingDistance;

	Transform roadContactRendererInitParent;
	Transform skidMarkRendererFrontInitParent;
	Transform skidMarkRendererRearInitParent;
	bool isStartingSmokeTrailEmitting;
	float currentTimeLenthOfSmokeTrailEmitting;
	const float SpeedForMaxDrivingOnTerrainEffects = 40f;
	bool areDrivingOnTerrainEffectsPlaying;
	bool drawGroundContactEffects;
	bool darkSkidmarksOn;
	bool isDrivingOnTerrainSoundPlaying;
	bool isDrivingOnTerrainParticleSystemPlaying;
	const float OffRoadRumbleStrength = 0.1f;
	float emissiveTimer;
	Renderer bodyMaterial;
	bool flipflop;
	const float MaxVisualMeshRotationSpeed = 17f;
	const float WheelMeshMaxExtensionPerFixedUpdate = 0.0053f;
	float currentWheelRearDistanceFromCenterPos;
	float currentWheelExtensionDistanceAlongForks;
	float currentLeanValueFromSteerInput;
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
	float contextBasedMotorVolumeMultiplier;
	float currentMotorAudioPowerPercent;
	float lastCurrentMotorAudioPowerPercent;
	const float MinCrashInFrontRaytraceDistance = 0.8f;
	RaycastHit crashRayCastHitData;
	const float MaxRaytraceCrashDotProductForCrash = -0.7f;
	const float MinRelativeVelocityForKillClaimedAICrash = 40f;
	const float MinRelativeVelocityForGrabbedAICrash = 10f;
	const float MinRelativeVelocityForNonKillClaimedCrash = 65f;
	const float CrashBikeCameraShakeDistance = 0.1f;
	[HideInInspector] public float yCoordinateWhenKnockedOffBike;
	const float CrashRaytracePointOffset = 1f;
	Collider mostRecentColliderInFrontOfRaycast;
	const float TimeAfterShotToKnockBikeBackwards = 0.15f;
	const float BikePowershieldForce = 11f;
	const float BikePowershieldTorque = 6f;
	float BlackHoleAttractionMultiplier;
	float momentWhenPlayerFirstWentOffroad_playerOnly;
	const float TimeBeforeDisplayGetBackOnRoadPrompt_playerOnly = 7f;
	float freezeTurningTimer;
	[System.NonSerialized] public int inShortcutTriggerBoxCount;
	WheelStates frontWheelState;
	WheelStates rearWheelState;
	bool onlyUpdateGroundUnderWheelColliderEveryOtherFixedUpdate;
	float momentWhenBikeLastLeftGround;
	const float TimeOffGroundUntilRiderStandup = 0.4f;
	const float TimeOffGroundUntilSaidToBeInAirAwhile = 0.2f;
	bool inAirYVelocityIsNegative;
	float momentWhenInAirYVelocityTurnedNegative;
	const float MinTimeFallingForCameraShake = 0.2f;
	const float MaxCameraShakeOnLanding = 0.35f;
	const float FallingTimeForMaxCameraShake = 2f;
	const float FallingTimeThresholdForNormalLandingAnimation = 0.25f;
	const float FallingTimeThresholdForHardLandingAnimation = 0.75f;
	const float FallingTimeForMaxSuspensionVolume = 2.5f;
	float currentBikeTiltFromNormal;
	float angleDifferenceFromBike;
	float previousAngleDifferenceFromBike;
	const float MaxDownTiltAngleToApplyInTheAir = 5f;
	RaycastHit raycastHitDataForAnglingDownInAir_playerOnly;
	bool offRoadPhysicsOn_playerOnly;
	float offRoadThrottleDiminisherTiltMultiplier_playerOnly;
	const float OffRoadLinearDragMultiplier_playerOnly = 7f;
	const float OffRoadMaxSpeedMultiplier_playerOnly = 0.7f;
	bool areWeAPlayerTouchingAnotherPlayer;
	const float BasePlayerMotorForce = 1000f;
	const float AutoBrakeSpeedThreshold = 0.5f;
	const float MaximumManualReverseForce = 1200f;
	public bool highBrakeTorqueBecauseMovingSlowly;
	float momentOfLasPositiveForwardSpeed;
	float momentWeFirstGotBehindDraftingCar;
	float momentOfMostRecentRayTraceIntoDraftingCar;
	float howLongHaveWeBeenInADraftingZone;
	bool draftingBoostOn;
	bool draftableCarInFrontofUs;
	const float DraftRayTraceDistance = 120f;
	int draftingCodeIterations;
	const float KickedForceApplyDuration = 0.1f;
	const float ForceWhenKicked_AI = 2.7f;
	const float ForceWhenKicked_Player = 1.8f;
	const float KickedEffectsDuration_AI = 1f;
	const float KickedEffectsDuration_Player = 0.5f;
	[System.NonSerialized] public float momentWhenKickedLast;
	float horizontalDragMultiplierBeforeKicked;
	WheelFrictionCurve forwardFrictionBeforeKicked_frontWheel;
	WheelFrictionCurve forwardFrictionBeforeKicked_rearWheel;
	WheelFrictionCurve sideFrictionBeforeKicked_frontWheel;
	WheelFrictionCurve sideFrictionBeforeKicked_rearWheel;
	public MeleeCombatScript.AttackSide sideOfEnemyThatKickedUs;
	public bool wereWeBumpedBySomeoneWhoWasKicked;
	Transform myParentBeforeBeingGrabbed;
	MeleeCombatScript.AttackSide sideOfGrabberWhenGrabbed;
}
