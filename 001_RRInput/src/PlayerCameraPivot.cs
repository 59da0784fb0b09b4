using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BradaNo.Tools;
using BradaNo.Tools.Input;

public partial class PlayerCameraPivot : MonoBehaviour {

	[SerializeField, Tooltip("We'll use this object to determine the lenght of a raytrace that we'll use to test if the camera is colliding with geometry (walls, the floor, etc)")]
	private Transform cameraCollideRayStartLocation;
	[SerializeField, Tooltip("We'll use these layers to do a raycast to determine if the camera is colliding with geometry (walls, the floor, etc)")]
	private LayerMask cameraCollideRayLayers;
    
	[Tooltip("How tightly our camera will stick to our bike when it's crashed and (presumably) flying through the air.")]
	[SerializeField] private float PositionLerpWhenCrashed = 0.8f;
	[SerializeField, Tooltip("How tightly our camera will attempt to rotate so that it's looking at the bike, when the bike is crashed (riderless).")]
	private float RotationLerpWhenCrashed = 0.5f;
	[SerializeField, Tooltip("How quickly our camera pivot object responds to changes in the bike's horizontal rotation. Higher number means that it will try respond to changes in the bike's rotation faster.")]
	private float BikeYawConformLerp = 2.6f;
	[SerializeField, Tooltip("How quickly our camera pivot object responds to changes in the bike's vertical rotation. Higher number means that it will try respond to changes in the bike's rotation faster.")]
	private float BikePitchConformLerp = 2f;
	[Tooltip("How quickly our camera pivot object responds to changes in the bike's twist rotation. Higher number means that it will try respond to changes in the bike's lean rotation faster.")]
	[SerializeField] private float BikeTwistConformLerp = 2f;
	[SerializeField] private bool bAimConformToBikeRotationDelayDEBUG;

	//aim assist is governed in part by how close these targets are to the player's camera crosshair
	[SerializeField]
	private List<Transform> potentialAutoAimTargets = new List<Transform>();
	[SerializeField, Tooltip("How many pixels a potential target has to be from the screen position of our crosshair, before we stop adjusting our camera sensitity to help him out This is the standard because it assumes a viewport width of 1280 for this camera")]
	private float MaxAimSensitivityAdjustCrossHairDistStandard = 300;
	[Tooltip("Aim assist makes the camera rotation slow down when your crosshair is near a target. This value can enhance that slowdown.")]
	[SerializeField]
	private float AimSensititivtyAdjustMultiplier = 2;

	[Tooltip("The aiming sensitivity if this player is controlled by a gamepad, rather than mouse and keyboard")]
	[SerializeField]
	private float Gamepad_HorizontalAimingSensitivityBase = 0.3f;
	[NonSerialized]
	public float Gamepad_HorizontalAimingSensitivitySetting = 5f;
	private float Gamepad_HorizontalAimingSensitivity { get { return Gamepad_HorizontalAimingSensitivityBase * Gamepad_HorizontalAimingSensitivitySetting; } }
	[Tooltip("The aiming sensitivity if this player is controlled by a gamepad, rather than mouse and keyboard")]
	[SerializeField]
	private float Gamepad_VerticalAimingSensitivityBase = 0.3f;
	[NonSerialized]
	public float Gamepad_VerticalAimingSensitivitySetting = 5f;
	private float Gamepad_VerticalAimingSensitivity { get { return Gamepad_VerticalAimingSensitivityBase * Gamepad_VerticalAimingSensitivitySetting; } }

	[Tooltip("The aiming sensitivity if this player is controlled by a mouse, rather than a gamepad.")]
	[SerializeField]
	private float Mouse_HorizontalAimingSensitivityBase = 2f;
	[NonSerialized]
	public float Mouse_HorizontalAimingSensitivitySetting = 5f;
	private float Mouse_HorizontalAimingSensitivity { get { return Mouse_HorizontalAimingSensitivityBase * Mouse_HorizontalAimingSensitivitySetting; } }
	private const float MeleeWeaponMouseAimingSensitivityMultiplier = 0.6f;

	[Tooltip("The aiming sensitivity if this player is controlled by a mouse, rather than a gamepad.")]
	[SerializeField]
	private float Mouse_VerticalAimingSensitivityBase = 2f;
	[NonSerialized]
	public float Mouse_VerticalAimingSensitivitySetting = 5f;
	private float Mouse_VerticalAimingSensitivity { get { return Mouse_VerticalAimingSensitivityBase * Mouse_VerticalAimingSensitivitySetting; } }

	private RRPlayer player;

	/// <summary>
	/// Final versions of <see cref="Gamepad_HorizontalAimingSensitivity"/> or <see cref="Mouse_HorizontalAimingSensitivity"/>, which ever applies to the player.
	/// </summary>
	private float currentHorizontalAimingSensitivity;

	/// <summary>
	/// Final versions of <see cref="Gamepad_VerticalAimingSensitivity"/> or <see cref="Mouse_VerticalAimingSensitivity"/>, which ever applies to the player.
	/// </summary>
	private float currentVerticalAimingSensitivity;
	private float maxAimSensitivityAdjustCrossHairDist;

	private const float GoalDistanceAboveActor = 0.4f;

	private float aimingYaw = 0;
	private float aimingPitch = 0;

	private bool movingBackToPlayerRespawnPoint = false;

	private bool objectDeparented = false;

	private Transform transformBeforeDeparent;
	
	private const float CameraJoystickHorizAccelerationRate = 0.2f;
	private const float MaxCameraJoystickHorizAcceleratedSpeedMultiplier = 6f;

	private const float CameraPitchClampValueMin = -79;
	private const float CameraPitchClampValueMax = 90;

	private const float MomentAfterCrashToFreezeCamera = 4f; //we stop moving the camera this long after the bike crashes

	private float MaxDistanceFromActorForRespawnLerp = 1f;

	public bool currentWeaponAllowsForDynamicZoom = false;

	private const float CrashedCamDropLimit = 5f;

	private CurrentPositionLerpMode currentPositionLerpMode;
	
	[NonSerialized]
	public float DEBUGtrailerYaw = 0;
	[NonSerialized]
	public float DEBUGtrailerPitch = 0;
	private const float DEBUGtrailerAdjustDegreesPerSecond = 350f;
	
	private float currentCameraJoystickHorizAcceleratedSpeedMultiplier = 1f;
	private float invertVerticalCameraMultiplier = 1f;
	private float DEBUGacceleratingRateYaw = 0;
	private float DEBUGrightJoystickMagnitude = 0;
	public bool IsCamPivotRRActuated { get; private set; }

	public void RRActuateCamPivot(RRPlayer player) {
		if (IsCamPivotRRActuated) {
			return;
		}

		this.player = player;

		Vector3 startingRotation = player.actor.VehicleTransform.rotation.eulerAngles;

		//we will never use the z-rotation to determine where the camera should look, as this will cause it to panic when it's flipping around
		//with the bike (when it's crashed in the air)
		startingRotation.z = 0;

		transform.rotation = Quaternion.Euler(startingRotation);
		currentConformToBikeRotation = startingRotation;
		worldSpaceBikeFollowPoint = Vector3.zero;

		Camera camera = player.rrCamera.Camera;
		maxAimSensitivityAdjustCrossHairDist = MaxAimSensitivityAdjustCrossHairDistStandard * (camera.pixelWidth / (1280f)); //this FOV is fixed, so we have to adjust this value if our width is bigger or smaller than 1280
		CrossHairScreenPosition = new Vector2(camera.pixelRect.x + 0.5f * camera.pixelWidth, camera.pixelRect.y + 0.5f * camera.pixelHeight);

		RefreshInputSettings();

		enabled = true;
		IsCamPivotRRActuated = true;
	}

	public void RRDeactuateCamPivot() {
		if (!IsCamPivotRRActuated) {
			return;
		}
		enabled = false;
		IsCamPivotRRActuated = false;
	}

	public LayerMask CameraCollideRayLayers { get { return cameraCollideRayLayers; } }

	/// <summary>
	/// This is the position of the camera's area marker in screen space, which is assumed to be almost exactly equal to the player's reticle.
	/// </summary>
	public Vector2 CrossHairScreenPosition { get; private set; }

	/// <summary>
	/// Because sometimes we want to crash the player into the ground so they appear to be high up in the air (such as with the demon throwing knives attack),
	/// we need to know what the yaw and pitch were when the bike crashed. Since the yaw only makes sense (for the camera, at least) if the player is
	/// standing with his or her feet on the ground, we only worry about pitch.
	/// </summary>
	public float CurrentAimingPitch {
		get { return aimingPitch; }
	}
	
	public void RefreshInputSettings() {
		bool shouldInvertVerticalCamera = player.inputSource == InputSource.MouseAndKeyboard ? SavedDataManager.CurrentProfileSettings.mouseInvertYAxis : SavedDataManager.CurrentProfileSettings.controllerInvertYAxis;
		invertVerticalCameraMultiplier = shouldInvertVerticalCamera ? -1 : 1;
		Mouse_HorizontalAimingSensitivitySetting = SavedDataManager.CurrentProfileSettings.mouseXSensitivity;
		Mouse_VerticalAimingSensitivitySetting = SavedDataManager.CurrentProfileSettings.mouseYSensitivity;
		Gamepad_HorizontalAimingSensitivitySetting = SavedDataManager.CurrentProfileSettings.controllerXSensitivity;
		Gamepad_VerticalAimingSensitivitySetting = SavedDataManager.CurrentProfileSettings.controllerYSensitivity;
	}

	private void Awake(){
		//we will allow the player to activate this component once the race scene loads. We need this in awake because the actual update and other movements of the bike happens in awake
		enabled &= IsCamPivotRRActuated;
	}

	private void OnLevelWasLoaded () {
		//The camera pivot component exists between racing areas. So, we must
		//reset the list of potentialAutoAimTargets when a new level is loaded so we don't have dead references to targets in the previous level.
		potentialAutoAimTargets.Clear();
	}

	private void Update() {
		if (player.actor.Bike.IsKnockedOffBike == false) {
			positionBeforeCrash = transform.position;
			rotationBeforeCrash = transform.rotation;
			
			if (player.inputSource != InputSource.MouseAndKeyboard) {
				JoystickAimAssistSensitivityAdjust();
			}
		}

		if (movingBackToPlayerRespawnPoint) {
			CheckIfCameraPivotObjCaughtUpAfterRespawn();
		}
	}

	private void LateUpdate () {
		if (player.actor.Bike.IsKnockedOffBike == false) {
			if (objectDeparented) {
				objectDeparented = false;
				transform.SetParent (transformBeforeDeparent);
			}

			if (movingBackToPlayerRespawnPoint) {
				SetPosition_BikeRespawned_Update();
			} else if (player.inputSource == InputSource.MouseAndKeyboard) {
				if (player.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected is ProjectileWeaponBase) {
					currentHorizontalAimingSensitivity = Mouse_HorizontalAimingSensitivity;
					currentVerticalAimingSensitivity = Mouse_VerticalAimingSensitivity;
				} else {
					currentHorizontalAimingSensitivity = Mouse_HorizontalAimingSensitivity * MeleeWeaponMouseAimingSensitivityMultiplier;
					currentVerticalAimingSensitivity = Mouse_VerticalAimingSensitivity * MeleeWeaponMouseAimingSensitivityMultiplier;
				}

				DetermineRotationInput_BikeNotCrashed_MouseAndKeyboard();
			} else {
				DetermineRotationInput_BikeNotCrashed_Joystick();
			}

			SetRotation_BikeNotCrashed();
		} else {
			//On the first frame post-crash we attach the camera pivot to the actor and restore the position and rotation it had before the crash,
			//then for a while after the crash we follow and look at the rider.

			if (objectDeparented == false) {
				objectDeparented = true;
				transformBeforeDeparent = transform.parent;
				transform.SetParent(player.actor.transform);
				transform.position = positionBeforeCrash;
				transform.rotation = rotationBeforeCrash;
			}

			if (Time.time < player.actor.Bike.MomentWhenKnockedOffBike + MomentAfterCrashToFreezeCamera) {
				if (player.actor.Bike.SnappedByThanos) {
					Transform targetTransform = player.actor.RiderAnim.transform;
					SetCameraPivotObjectPositionBikeCrashed(targetTransform);
					SetCameraPivotObjectRotationBikeCrashed(targetTransform);
				} else if (player.actor.RiderAttributes.DEBUG_IsOptimized) {
					RagdollController rider = player.actor.GetRagdoll(false);
					if (rider != null) {
						Transform targetTransform = rider.ragdollRootBone.transform;
						SetCameraPivotObjectPositionBikeCrashed(targetTransform);
						SetCameraPivotObjectRotationBikeCrashed(targetTransform);
					}
				} else {
					RagdollController rider = player.actor.GetRagdoll(false);
					Transform targetTransform = rider.ragdollRootBone.transform;
					SetCameraPivotObjectPositionBikeCrashed(targetTransform);
					SetCameraPivotObjectRotationBikeCrashed(targetTransform);
				}
			}
		}

		player.rrCamera.UpdateCamera();
	}

	public void RevertCameraBackToBeforeUpdate() {
		transform.position = positionBeforeCrash;
		transform.rotation = rotationBeforeCrash;
	}

	private void FixedUpdate() {
		if (player.actor.Bike.IsKnockedOffBike == false && movingBackToPlayerRespawnPoint == false) {
			SetPosition_BikeNotCrashed_FixedUpdate();
		}
	}
	
	private void CheckIfCameraPivotObjCaughtUpAfterRespawn() {
		if (Vector3.Distance(transform.position, player.actor.VehicleTransform.position + new Vector3(0, GoalDistanceAboveActor, 0)) < MaxDistanceFromActorForRespawnLerp) {
			movingBackToPlayerRespawnPoint = false;

			player.rrCamera.ToggleRespawnMotionBlur(false);
			WeaponBase equippedWeapon = player.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;
			if (equippedWeapon is ProjectileWeaponBase) {
				ChangePositionDelayToGunMode();
			} else {
				ChangePositionDelayToNonGunMode();
			}
		}
	}

	private void JoystickAimAssistSensitivityAdjust() {
		WeaponBase currentWeapon = player.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;
		bool shouldDoAimAssist = false;

		if (potentialAutoAimTargets.Count > 0) {
			if (currentWeapon is ProjectileWeaponBase) {
				shouldDoAimAssist = true;
			} else if (currentWeapon is ThrowableMeleeWeapon) {
				//if this weapon is a throwing weapon, we only do aim assist if
				//we're actually aiming it
				ThrowableMeleeWeapon ltc = (ThrowableMeleeWeapon) currentWeapon;
				if (ltc.currentThrowableWeaponState == ThrowableMeleeWeapon.ThrowableWeaponState.AIMING) {
					shouldDoAimAssist = true;
				}
			}
		}
		
		if (shouldDoAimAssist == false) {
			currentHorizontalAimingSensitivity = Gamepad_HorizontalAimingSensitivity;
			currentVerticalAimingSensitivity = Gamepad_VerticalAimingSensitivity;
		} else {
			float closestGrabbableSurface = PixelDistanceOfClosestGunTargetFromCrossHair();
			Axis2D inputAim = player.actor.ActorController.Camera;

			float aimAssistModifier = Mathf.Clamp01(1f - AimSensititivtyAdjustMultiplier * Mathf.Clamp01(closestGrabbableSurface / maxAimSensitivityAdjustCrossHairDist));
			float currentAimAssistHorizAmt = aimAssistModifier * (1 - Mathf.Abs(inputAim.Horizontal.Value));
			float currentAimAssistVerticalAmt = aimAssistModifier * (1 - Mathf.Abs(inputAim.Vertical.Value));

			currentHorizontalAimingSensitivity = Gamepad_HorizontalAimingSensitivity - Gamepad_HorizontalAimingSensitivity * currentAimAssistHorizAmt;
			currentVerticalAimingSensitivity = Gamepad_VerticalAimingSensitivity - Gamepad_VerticalAimingSensitivity * currentAimAssistVerticalAmt;
		}
	}

	public void SnapCameraPivotObjectToStandardPosition() {
		worldSpaceBikeFollowPoint = player.actor.VehicleTransform.position + GoalDistanceAboveActor * Vector3.up;
	}

	/// <summary>
	/// This function governs how the camera moves based on changes in the bikes' position.
	/// </summary>
	private void SetPosition_BikeNotCrashed_FixedUpdate() {
		Vector3 bikeFollowLocal = player.actor.VehicleTransform.InverseTransformPoint(worldSpaceBikeFollowPoint);
		Vector3 bikeFollowLerpedLocal = new Vector3(
			Mathf.Lerp(bikeFollowLocal.x, 0f, currentPivotObjPosLerp.x),
			Mathf.Lerp(bikeFollowLocal.y, GoalDistanceAboveActor, currentPivotObjPosLerp.y),
			Mathf.Lerp(bikeFollowLocal.z, 0f, currentPivotObjPosLerp.z)
		);

		transform.localPosition = bikeFollowLerpedLocal;
		worldSpaceBikeFollowPoint = player.actor.VehicleTransform.TransformPoint(bikeFollowLerpedLocal);
	}

	/// <summary>
	/// This method control how the camera lerps after being recently respawned. It's special compared to its' counterparts to prevent motion sickness.
	/// </summary>
	private void SetPosition_BikeRespawned_Update() {
        Vector3 currentRespawnPosLerp = currentPivotObjPosLerp * 50f * Time.deltaTime;

		Vector3 bikeFollowLocal = player.actor.VehicleTransform.InverseTransformPoint(worldSpaceBikeFollowPoint);
		Vector3 bikeFollowLerpedLocal = new Vector3(
			Mathf.Lerp(bikeFollowLocal.x, 0f, currentRespawnPosLerp.x),
			Mathf.Lerp(bikeFollowLocal.y, GoalDistanceAboveActor, currentRespawnPosLerp.y),
			Mathf.Lerp(bikeFollowLocal.z, 0f, currentRespawnPosLerp.z)
		);

		transform.localPosition = bikeFollowLerpedLocal;
		worldSpaceBikeFollowPoint = player.actor.VehicleTransform.TransformPoint(bikeFollowLerpedLocal);
	}
	
	private void SetCameraPivotObjectPositionBikeCrashed(Transform ragdollTransform) {
		//Fix for broken new online mode.
		if (OnlineMultiplayerController.onlineModeOn == true)
		{
			if (ragdollTransform == null)
				return;
			
			return;
		}
	

        Vector3 goalPosition;
		
		if (ShouldLimitCameraFollow(ragdollTransform)) {
			goalPosition = new Vector3(transform.position.x, player.actor.Bike.yCoordinateWhenKnockedOffBike - CrashedCamDropLimit, transform.position.z);
		} else {
			goalPosition = ragdollTransform.position + new Vector3(0, 1f, 0);
		}

		transform.position = Vector3.Lerp(transform.position, goalPosition, PositionLerpWhenCrashed);
	}

	public bool ShouldLimitCameraFollow(Transform ragdollTransform) {
		 bool limitCamFollow = false;
		 bool toCloseToGround = ragdollTransform.position.y < player.actor.Bike.yCoordinateWhenKnockedOffBike - CrashedCamDropLimit;

		 if(OnlineMultiplayerController.onlineModeOn) {
			 //If we are in online mode and we want to limit the camera, then we need to check distance of the actor.
			 if(OnlineMultiplayerController.Instance.limitCrashCamMinY && toCloseToGround) {
				 limitCamFollow = true;
			 }
		 }
		 //If we aren't in online mode, then we can check world copy.
		 else {
			 if(RRSceneManager.Instance.limitCrashCamMinY && toCloseToGround) {
				 limitCamFollow = true;
			 }
		 }

		 return limitCamFollow;
	}

	public void ChangePositionDelayToGunMode() {
		currentPositionLerpMode = CurrentPositionLerpMode.USING_GUN;
		StartCoroutine(GradualPositionDelayChange(PositionLerpWithGun));
	}

	public void ChangePositionDelayToNonGunMode() {
		currentPositionLerpMode = CurrentPositionLerpMode.NOT_USING_GUN;
		StartCoroutine(GradualPositionDelayChange(PositionLerpWithoutGun));
	}

	private const float GradualPositionDelayLerpChangeLerp = 3f;

	private IEnumerator GradualPositionDelayChange(Vector3 goalPositionDelay) {
		float momentCoroutineStarted = Time.time;
		CurrentPositionLerpMode modeAtStartOfCoroutine = currentPositionLerpMode;

		while (modeAtStartOfCoroutine == currentPositionLerpMode && Time.time < momentCoroutineStarted + GradualPositionDelayLerpChangeLerp) {
			currentPivotObjPosLerp = Vector3.Lerp(currentPivotObjPosLerp, goalPositionDelay, GradualPositionDelayLerpChangeLerp * Time.deltaTime);
			yield return null;
		}
	}

	private void ChangePositionDelayToRespawnMode() {
		currentPositionLerpMode = CurrentPositionLerpMode.RECENTLY_RESPAWNED;
		currentPivotObjPosLerp = PositionLerpWhileRespawning;
	}

	public void ActorRespawned() {
		movingBackToPlayerRespawnPoint = true;
		worldSpaceBikeFollowPoint = transform.position;
		ChangePositionDelayToRespawnMode();
		player.rrCamera.ToggleRespawnMotionBlur(true);
		ResetRotation();
	}

	public void SnapCameraPivotObjectToStandardRotation() {
		ResetRotation();
		currentConformToBikeRotation = player.actor.VehicleTransform.rotation.eulerAngles;
	}

	private void ResetRotation() {
		aimingYaw = 0f;
		aimingPitch = 0f;
	}

	private void SetCameraPivotObjectRotationBikeCrashed(Transform ragdollTransform) {
		Quaternion goalRotation = Quaternion.LookRotation(ragdollTransform.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, goalRotation, RotationLerpWhenCrashed);
	}

	/// <summary>
	/// Determines the rotation input.
	/// NOTE: If we decide at any point that might potentially want to give mouse and keyboard players analog control over rider rotation, this way of
	/// calculating rotation/having input governed by yaw and pitch variables might not work.
	/// </summary>
	private void DetermineRotationInput_BikeNotCrashed_MouseAndKeyboard() {
		if (!RROverseer.IsGameplayModeActive || RROverseer.IsGamePaused) {
			return;
		}

		Axis2D input = player.actor.ActorController.Camera;

		if (input.Magnitude > 0) {
			aimingYaw += Time.timeScale * input.Horizontal.Value * currentHorizontalAimingSensitivity;
			aimingPitch -= invertVerticalCameraMultiplier * Time.timeScale * input.Vertical.Value * currentVerticalAimingSensitivity;
		}
	}

	private void DetermineRotationInput_BikeNotCrashed_Joystick() {
		if (!RROverseer.IsGameplayModeActive || RROverseer.IsGamePaused || player.actor.ActorController.Camera == null) {
			return;
		}

		Axis2D input = player.actor.ActorController.Camera;

		if (Mathf.Abs(input.Magnitude) >= 0.95f) {
			if (currentCameraJoystickHorizAcceleratedSpeedMultiplier < MaxCameraJoystickHorizAcceleratedSpeedMultiplier) {
				currentCameraJoystickHorizAcceleratedSpeedMultiplier += CameraJoystickHorizAccelerationRate * (Time.deltaTime * 50);
			}
		} else {
			currentCameraJoystickHorizAcceleratedSpeedMultiplier = 1f;
		}

		if (input.Magnitude > 0) {
			aimingYaw += Time.timeScale * input.Horizontal.Value * currentHorizontalAimingSensitivity * currentCameraJoystickHorizAcceleratedSpeedMultiplier * (Time.deltaTime * 50);
			aimingPitch -= Time.timeScale * input.Vertical.Value * invertVerticalCameraMultiplier * currentVerticalAimingSensitivity * (Time.deltaTime * 50);
		}
	}

	public void DEBUGChangeCameraPivotRotationForTrailerAndScreenshots() {
		if (Input.GetKey(KeyCode.Keypad1)) {
			DEBUGtrailerYaw -= DEBUGtrailerAdjustDegreesPerSecond * (Time.deltaTime * 1 / Time.timeScale) * DEBUGAngleAdjustForTrailerBasedOnCameraDistance();
		} else if (Input.GetKey(KeyCode.Keypad3)) {
			DEBUGtrailerYaw += DEBUGtrailerAdjustDegreesPerSecond * (Time.deltaTime * 1 / Time.timeScale) * DEBUGAngleAdjustForTrailerBasedOnCameraDistance();
		}

		if (Input.GetKey(KeyCode.KeypadMinus)) {
			DEBUGtrailerPitch -= DEBUGtrailerAdjustDegreesPerSecond * (Time.deltaTime * 1 / Time.timeScale) * DEBUGAngleAdjustForTrailerBasedOnCameraDistance();
		} else if (Input.GetKey(KeyCode.KeypadPlus)) {
			DEBUGtrailerPitch += DEBUGtrailerAdjustDegreesPerSecond * (Time.deltaTime * 1 / Time.timeScale) * DEBUGAngleAdjustForTrailerBasedOnCameraDistance();
		}

		if (Input.GetKey(KeyCode.Keypad2)) {
			DEBUGtrailerYaw = 0;
			DEBUGtrailerPitch = 0;
			ResetRotation();
		}
	}

	private float DEBUGAngleAdjustForTrailerBasedOnCameraDistance() {
		float dist = (transform.position - player.rrCamera.transform.position).magnitude;
		return 1f / dist;
	}
	
	/// <summary>
	/// Sets the rotation; however, this also factors in the recentering we do for the mouse, if the direction the player is looking happens to be very far away from dead ahead.
	/// </summary>
	private void SetRotation_BikeNotCrashed() {
		CheckForCameraRecenter();
		CheckForCameraLookback();
		
		Vector3 currentBikeRotation = player.actor.VehicleTransform.rotation.eulerAngles;

		if (bAimConformToBikeRotationDelayDEBUG == true) {
			float lerpValue = 50f * Time.deltaTime;

			currentConformToBikeRotation.x = Mathf.LerpAngle(currentConformToBikeRotation.x, currentBikeRotation.x, lerpValue * BikePitchConformLerp);
			currentConformToBikeRotation.y = Mathf.LerpAngle(currentConformToBikeRotation.y, currentBikeRotation.y, lerpValue * BikeYawConformLerp);
			currentConformToBikeRotation.z = Mathf.LerpAngle(currentConformToBikeRotation.z, currentBikeRotation.z, lerpValue * BikeTwistConformLerp);
		} else {
			currentConformToBikeRotation = currentBikeRotation;
		}
		
		aimingPitch = Mathf.Clamp(aimingPitch, CameraPitchClampValueMin, CameraPitchClampValueMax);
		float controlledYaw = aimingYaw + currentConformToBikeRotation.y + DEBUGtrailerYaw;
		float controlledPitch = aimingPitch + currentConformToBikeRotation.x + DEBUGtrailerPitch;

		transform.rotation = Quaternion.Euler(new Vector3(controlledPitch, controlledYaw, currentConformToBikeRotation.z));
	}

	public bool CurrentWeaponAllowsAutoRecenter { get; set; }

	private enum CurrentPositionLerpMode {
		USING_GUN,
		NOT_USING_GUN,
		RECENTLY_RESPAWNED
	}

	private enum RecenterState {
		NotRecentering,
		ManuallyRecentering,
		AutomaticallyRecentering
	}

	private const float autoRecenterSpeed = 0.5f;
	private const float manualRecenterSpeed = 2f;
	private const float maxAimOffsetForAutocentering = 65f;
	private const float automaticRecenterDelay = 0.7f;
	private const float MinCameraInputToCancelManualRecenter = 1.99f;

	private RecenterState recenterState;
	private float timeInRecenterState;
	private float recenterDuration;

	private void CheckForCameraRecenter() {
		timeInRecenterState += Time.deltaTime;

		// Calculate player aiming angle and convert to continously increasing angle
		float normAimingPitch = (aimingPitch + 180) % 360 - 180;
		float normAimingYaw = (aimingYaw + 180) % 360 - 180;
		float aimingMagnitudeModulo = Mathf.Sqrt(normAimingPitch * normAimingPitch + normAimingYaw * normAimingYaw) % 360;

		// State transitions
		if (recenterState == RecenterState.NotRecentering) {
			if (player.actor.ActorController.RecenterCamera != null && player.actor.ActorController.RecenterCamera.Pressed) {
				recenterState = RecenterState.ManuallyRecentering;
				timeInRecenterState = 0;
				recenterDuration = Mathf.Max(0.01f, Mathf.Log10(aimingMagnitudeModulo) / manualRecenterSpeed);

			} else if (OnlineMultiplayerController.onlineModeOn && CurrentWeaponAllowsAutoRecenter &&
			aimingMagnitudeModulo > 0.05f && aimingMagnitudeModulo <= maxAimOffsetForAutocentering &&
			timeInRecenterState >= automaticRecenterDelay) {
				recenterState = RecenterState.AutomaticallyRecentering;
				timeInRecenterState = 0;
				recenterDuration = Mathf.Max(0.01f, Mathf.Log10(aimingMagnitudeModulo) / autoRecenterSpeed);
			}
		}
		HandleCameraRecenteringState();
	}

	private void HandleCameraRecenteringState() {
		switch (recenterState) {
		case RecenterState.NotRecentering:
			return;
		case RecenterState.ManuallyRecentering:
			if (player.actor.ActorController.Camera.Magnitude > MinCameraInputToCancelManualRecenter && timeInRecenterState >= 0.1f) {
				CancelCameraRecentering();
			} else {
				ApplyCameraRecentering_YawAndPitch();
			}
			return;
		case RecenterState.AutomaticallyRecentering:
			if (player.actor.ActorController.Camera.Magnitude > 0) {
				CancelCameraRecentering();
			} else {
				ApplyCameraRecentering_YawOnly();
			}
			return;
		default:
			PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", recenterState.GetType (), recenterState);
			recenterState = RecenterState.NotRecentering;
			timeInRecenterState = 0;
			break;
		}
	}
	
	private void ApplyCameraRecentering_YawAndPitch() {
		float lerp = recenterCurve.Evaluate (timeInRecenterState / recenterDuration);
		aimingYaw = Mathf.LerpAngle (aimingYaw, 0, lerp);
		aimingPitch = Mathf.LerpAngle (aimingPitch, 0, lerp);
		if (lerp >= 1f) {
			// Instantly reset state after last application of lerping
			recenterState = RecenterState.NotRecentering;
			timeInRecenterState = 0;
		}
	}

	private void ApplyCameraRecentering_YawOnly() {
		float lerp = recenterCurve.Evaluate (timeInRecenterState / recenterDuration);
		aimingYaw = Mathf.LerpAngle (aimingYaw, 0, lerp);
		if (lerp >= 1f) {
			// Instantly reset state after last application of lerping
			recenterState = RecenterState.NotRecentering;
			timeInRecenterState = 0;
		}
	}

	private void CancelCameraRecentering() {
		recenterState = RecenterState.NotRecentering;
		timeInRecenterState = 0;
	}
	
	private void CheckForCameraLookback() {
		if(player.actor.ActorController.Lookback != null && player.actor.ActorController.Lookback.IsDown) {
			if(lookbackFactor == 0) {
				// Get start angle
				float lookbackEulerY = (aimingPitch % 360);
				if(lookbackEulerY > 180) lookbackEulerY -= 360;
				if(lookbackEulerY < -180) lookbackEulerY += 360;
				float lookbackEulerX = (aimingYaw % 360);
				if(lookbackEulerX > 180) lookbackEulerX -= 360;
				if(lookbackEulerX < -180) lookbackEulerX += 360;
				lookbackStartAngle = new Vector2(lookbackEulerX, lookbackEulerY);

				// Get target angle
				lookbackTargetAngle = lookbackAngle;
				lookbackTargetAngle.x *= lookbackEulerX > 0 ? 1 : -1;

				// Calculate duration required so that animation takes a constant amount of time for a full turn
				float lookbackDistance = Mathf.Abs(lookbackStartAngle.magnitude % 360f - lookbackTargetAngle.magnitude % 360f);

				lookbackDuration = Mathf.Max(0.01f, Mathf.Log10(lookbackDistance) / lookbackSpeed);

				// Init stretch to neutral point
				lookbackStretch = Vector2.zero;
			}

			// Get weapon state
			WeaponBase equippedWeapon =
			player.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;
			bool weaponIsGun = equippedWeapon is ProjectileWeaponBase;

			// Step lookback animation
			lookbackFactor += Time.deltaTime / lookbackDuration;

			// Finish instantly unless a gun is equipped, and clamp lookback factor
			if(!weaponIsGun || lookbackFactor > 1f) {
				lookbackFactor = 1f;
			}

			// Apply curve correction
			float lerp = lookbackCurve.Evaluate(lookbackFactor);

			// Apply camera 
			aimingYaw = Mathf.LerpAngle(lookbackStartAngle.x, lookbackTargetAngle.x, lerp);
			aimingPitch = Mathf.LerpAngle(lookbackStartAngle.y, lookbackTargetAngle.y, lerp);

			// Stretch lookback animation
			if(lookbackFactor == 1) {
				// Get player input vector
				Vector2 playerInput = Time.timeScale * 
					new Vector2(player.actor.ActorController.Camera.Horizontal.Value, player.actor.ActorController.Camera.Vertical.Value);

				// Get old vector length
				Vector2 oldLookbackStretch = lookbackStretch;
				lookbackStretch += playerInput;

				// Get old vector length
				float oldStretchMagnitude = oldLookbackStretch.magnitude;
				float stretchMagnitude = lookbackStretch.magnitude;

				// Get required length
				float stretchFactor = (stretchMagnitude - oldStretchMagnitude);

				if(stretchFactor > 0) {
					// Get original displacement from current stretch
					float displacement = UndampenStretch(oldStretchMagnitude);

					// Group vector components into group for cheaper dampening
					lookbackStretch *= DampenStretch(displacement + stretchFactor) / stretchMagnitude;
				}

				// Apply vector add damped animation strech
				aimingYaw += lookbackStretch.x;
				aimingPitch -= lookbackStretch.y;
			}
		} else if(lookbackFactor > 0) {
			// Get weapon state
			WeaponBase equippedWeapon =
			player.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;
			bool weaponIsGun = equippedWeapon is ProjectileWeaponBase;

			// Step reverse lookback animation
			lookbackFactor -= Time.deltaTime / lookbackDuration;

			// Finish instantly unless a gun is equipped, and clamp lookback factor
			if(!weaponIsGun || lookbackFactor < 0f) {
				lookbackFactor = 0f;
			}

			// Apply curve correction
			float lerp = lookbackCurve.Evaluate(lookbackFactor);

			// Apply camera 
			aimingYaw = Mathf.LerpAngle(lookbackStartAngle.x, lookbackTargetAngle.x + lookbackStretch.x, lerp);
			aimingPitch = Mathf.LerpAngle(lookbackStartAngle.y, lookbackTargetAngle.y - lookbackStretch.y, lerp);
		}
	}

	private const float lookbackSpeed = 40f;

	private const float lookbackCancelInputThreshold = 0.2f;

	private const float lookbackStretchModifier = 0.3f;
	private const float lookbackMaxStretch = 45f;

	private readonly Vector2 lookbackAngle = new Vector2(160f, 0f);

	readonly AnimationCurve recenterCurve = AnimationCurve.EaseInOut (0, 0, 1, 1);
	readonly AnimationCurve lookbackCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);


	private Vector2 lookbackStartAngle;
	private Vector2 lookbackTargetAngle;

	private Vector2 lookbackStretch;

	private float lookbackFactor = 0f;
	private float lookbackDuration;

	float DampenStretch(float displacement) {
		return lookbackMaxStretch * Mathf.Sign(displacement) * (1f - 1f / (lookbackStretchModifier * Mathf.Abs(displacement) + 1f));
	}
	
	float UndampenStretch(float displacement) {
		return (1f / lookbackStretchModifier) * Mathf.Sign(displacement) * (1f / (1f - Mathf.Abs(displacement) / lookbackMaxStretch) - 1f);
	}

	/// <summary>
	/// Adds a new active target.
	/// </summary>
	/// <param name="newPotentialAutoAimTargetInRange">The new target we're adding.</param>
	public void NewPotentialAutoAimTarget(Transform newPotentialAutoAimTargetInRange) {
		potentialAutoAimTargets.Add(newPotentialAutoAimTargetInRange);
	}

	/// <summary>
	/// Removes a target because it's no longer active.
	/// </summary>
	/// <param name="potentialAutoAimTargetToRemove">The target we no longer want active.</param>
	public void RemovePotentialAutoAimTarget(Transform potentialAutoAimTargetToRemove) {
		potentialAutoAimTargets.Remove(potentialAutoAimTargetToRemove);
	}

	private float PixelDistanceOfClosestGunTargetFromCrossHair() {
		float closestPotentialTargetDist = 99999f;
		bool foundNullReference = false;

		for (int i = 0; i < potentialAutoAimTargets.Count; i++) {
			if (potentialAutoAimTargets[i] != null) {
				Vector3 newPotentialTargetScreenPos3D = player.rrCamera.Camera.WorldToScreenPoint(potentialAutoAimTargets[i].position);
				Vector2 newPotentialTargetScreenPos2D = new Vector2(newPotentialTargetScreenPos3D.x, newPotentialTargetScreenPos3D.y);
				float newPotentialDist = Vector2.Distance(CrossHairScreenPosition, newPotentialTargetScreenPos2D);

				if (newPotentialDist < closestPotentialTargetDist) {
					if (potentialAutoAimTargets[i].GetComponent<TAGAimAssistGunTarget>() != null) {
						closestPotentialTargetDist = newPotentialDist;
					}
				}
			} else {
				foundNullReference = true;
			}
		}
		//remove any potential targets that are null at the end (cleans out previous targets the player is no longer near, which they can be without OnTriggerExit ever being called)
		if (foundNullReference) {
			potentialAutoAimTargets.RemoveAll(item => item == null);
		}

		return closestPotentialTargetDist;
	}

	private float PixelDistanceOfClosestGrapplingHookTargetFromCrossHair() {
		float closestPotentialTargetDist = 99999f;
		bool foundNullReference = false;

		for (int i = 0; i < potentialAutoAimTargets.Count; i++) {
			if (potentialAutoAimTargets[i] != null) {
				Vector3 newPotentialTargetScreenPos3D = player.rrCamera.Camera.WorldToScreenPoint(potentialAutoAimTargets[i].position);
				Vector2 newPotentialTargetScreenPos2D = new Vector2(newPotentialTargetScreenPos3D.x, Screen.height - newPotentialTargetScreenPos3D.y);
				float newPotentialDist = Vector2.Distance(CrossHairScreenPosition, newPotentialTargetScreenPos2D);

				if (newPotentialDist < closestPotentialTargetDist) {
					if (potentialAutoAimTargets[i].GetComponent<TAGAimAssistGrapplingHookTarget>() != null) {
						closestPotentialTargetDist = newPotentialDist;
					}
				}
			} else {
				foundNullReference = true;
			}
		}
		//remove any potential targets that are null at the end (cleans out previous targets the player is no longer near, which they can be without OnTriggerExit ever being called)
		if (foundNullReference) {
			potentialAutoAimTargets.RemoveAll(item => item == null);
		}

		return closestPotentialTargetDist;
	}

	public enum AutoAimTargetType {
		GUN_TARGET,
		GRAPPLING_HOOK_TARGET
	}
	
	private const float AutoAimPxRadiusDistanceRatio_LongRangeWpn = 0.003f;
	private const float AutoAimPxRadiusDistanceRatio_MediumRangeWpn = 0.007f;
	private const float AutoAimPxRadiusDistanceRatio_ShortRangeWpn = 0.01f;
	
	public Transform GetBestEligibleAutoAimTarget(RayTraceProjectileWeapon.AutoAimMode weaponAutoAimMode, float wpnAutoAimMaxPxRadius, AutoAimTargetType targetType) {
		Transform closestTarget = null;
		float smallestPxDistToCrossHair = float.MaxValue;
		
		for (int i = 0; i < potentialAutoAimTargets.Count; i++) {
			if (potentialAutoAimTargets[i] != null) {
				//Note, the closer they are to the player, the smaller the range, and vice versa, according to the wpnAutoAimMaxPxRadius and the initial distance of the target.
				//This way, when the weapon has a long autoaim distance, the player has to be pretty close for the weapon to autoaim, rather than the opposite when the weapon's
				//autoaim distance is not very large.
				Vector3 potentialAutoAimTargetDir = potentialAutoAimTargets[i].position - player.actor.VehicleTransform.position;
				Vector3 newPotentialTargetScreenPos3D = player.rrCamera.Camera.WorldToScreenPoint(potentialAutoAimTargets[i].position);
				float newPotentialPixelDist = Vector2.Distance(CrossHairScreenPosition, new Vector2(newPotentialTargetScreenPos3D.x, newPotentialTargetScreenPos3D.y));

				if (newPotentialPixelDist < wpnAutoAimMaxPxRadius && newPotentialPixelDist < smallestPxDistToCrossHair) {
					
					float pxRadiusDistCalc;
					switch (weaponAutoAimMode) {
					case RayTraceProjectileWeapon.AutoAimMode.SHORT_RANGE:
						pxRadiusDistCalc = AutoAimPxRadiusDistanceRatio_ShortRangeWpn;
						break;
					case RayTraceProjectileWeapon.AutoAimMode.MEDIUM_RANGE:
						pxRadiusDistCalc = AutoAimPxRadiusDistanceRatio_MediumRangeWpn;
						break;
					case RayTraceProjectileWeapon.AutoAimMode.LONG_RANGE:
						pxRadiusDistCalc = AutoAimPxRadiusDistanceRatio_LongRangeWpn;
						break;
					default:
						pxRadiusDistCalc = 1f;
						PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", weaponAutoAimMode.GetType (), weaponAutoAimMode);
						break;
					}

					float maxPixelDistInRange = Mathf.Max(1f, wpnAutoAimMaxPxRadius - (wpnAutoAimMaxPxRadius * pxRadiusDistCalc * potentialAutoAimTargetDir.magnitude));
					if (newPotentialPixelDist < maxPixelDistInRange) {

						switch (targetType) {
						case AutoAimTargetType.GUN_TARGET:
							if (potentialAutoAimTargets[i].GetComponent<TAGAimAssistGunTarget>()) {
								smallestPxDistToCrossHair = newPotentialPixelDist;
								closestTarget = potentialAutoAimTargets[i];
							}
							break;
						case AutoAimTargetType.GRAPPLING_HOOK_TARGET:
							if (potentialAutoAimTargets[i].GetComponent<TAGAimAssistGrapplingHookTarget>()) {
								smallestPxDistToCrossHair = newPotentialPixelDist;
								closestTarget = potentialAutoAimTargets[i];
							}
							break;
						}

						
					}
				}
			} else {
				//if the potential auto aim target is null, get rid of it from the list
				potentialAutoAimTargets.RemoveAt(i);
				i--;
			}
			
		}

		return closestTarget;
	}
}
