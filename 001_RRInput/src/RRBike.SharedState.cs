using UnityEngine;

// The members of RRBike that the other pieces use and none of them declares.
public partial class RRBike : MonoBehaviour {

	// Cached once per physics step (RRInitialize and FixedUpdate), read by other bikes, cars and AI.
	[System.NonSerialized] public Vector3 bikePosition;
	[System.NonSerialized] public Vector3 bikeTransformForward;
	[System.NonSerialized] public Vector3 bikeTransformRight;
	Vector3 bikeTransformUp;
	Vector3 localVelocity;
	Vector3 localTiltGoal;
	Vector3 KeepBikeUprightMathHolder;
	[System.NonSerialized] public Vector3 kickedDirectionForNextFixedUpdate;
	Vector3 goalLocalPositionWhenGrabbed;
	Vector3 locationWhenKnockedOffBike;
	public bool KnockedOffBikeBecauseCrashed { get; private set; }
	float TimeWhenRespawningBike;
	static Vector3 DEBUG_ResetPosition;

	// Where and how fast the bike was driving at its last physics step, before a crash resets the rigidbody.
	Vector3 drivingPosition { get { return bikePosition; } }
	Vector3 drivingVelocity { get { return bikeTransformRight * localVelocity.x + bikeTransformUp * localVelocity.y + bikeTransformForward * localVelocity.z; } }
	[SerializeField] Vector3 positionJumpOffSet = Vector3.zero;

	Vector3 roadContactRendererInitLocalPos;
	Vector3 skidMarkRendererFrontInitLocalPos;
	Vector3 skidMarkRendererRearInitLocalPos;

	[Tooltip("Raycasts that keep the player's wheels on the ground. Disabled while the rider is knocked off.")] [SerializeField] MonoBehaviour rayCastFront;
	[SerializeField] MonoBehaviour rayCastRear;
	[Tooltip("Pushes an AI bike on when it gets stuck. Disabled when the bike crashes.")] [SerializeField] MonoBehaviour moveVehicleIfAIIsStuckScript;
	[Tooltip("Shown to the player when the rider is knocked off the bike.")] [SerializeField] GameObject CrashFlashPopup;
	[Tooltip("The forward speed a boost zone gives the bike.")] public float boostZonePushSpeed = 80f;

	const float TimeToWaitBeforePlayingCrashAudio = 0.5f;
	const float KnockbackPlayerDownAndRestandPlayerDelay = 0.35f;
	const float KnockbackPlayerDownAndRestandPlayerWaitTime = 0.5f;
	const float RespawnTransitionPreLoad = 0.5f;
	const float CrashedRespawnSpeedLerp = 0.05f;
	const float CrashedRespawnAngularLerp = 0.1f;
	const float MaxVerticalReachBeforeRecovery = 1000f;
	const float StandardPlayerLowerUpForce = 20f;
	const float ThanosTransitionTime = 1.5f;
	const float ThanosTransitionWaitTime = 3f;

	/// <summary>
	/// While true, the physics engine may not move or turn the bike; only position syncing places it.
	/// </summary>
	public bool DontLetPhysicsMoveBikeThisFrame {
		get { return Rigidbody.constraints == RigidbodyConstraints.FreezeAll; }
		set {
			if (value) {
				Rigidbody.velocity = Vector3.zero;
				Rigidbody.angularVelocity = Vector3.zero;
			}
			Rigidbody.constraints = value ? RigidbodyConstraints.FreezeAll : RigidbodyConstraints.None;
		}
	}

	/// <summary>
	/// Called when the player's screen has faded out after a crash: hides the crash popup, gives the
	/// wheels and their raycasts back and puts the rider back on the road.
	/// </summary>
	void FallOffBikeAndReSprintCallback()
	{
		CrashFlashPopup.SetActive(false);
		wheelColliderFront.enabled = true;
		wheelColliderRear.enabled = true;
		rayCastFront.enabled = true;
		rayCastRear.enabled = true;
		AttemptRespawnAfterKnockedOffBike();
	}

	/// <summary>Where the shot that knocked the rider into the crashed bike's back seat came from.</summary>
	Vector3 positionOfOurAttacker;
}
