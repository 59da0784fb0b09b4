/*
 * Builds a 3D carousel of bike and rider instances, filmed by its own camera into a RenderTexture
 * shown on a UI texture, and lets one player browse riders, then bikes. RRActuate creates all
 * instances, the camera target and lights, and starts in rider selection. RRDeactuate destroys
 * them and restores the position. Switching modes swaps lights and visibility and moves the
 * selected rider between the wheel and a bike. The select methods set a rotation goal that Update
 * turns the wheel toward, while it spins the shown item and its tires. Other members depend on
 * state that RRActuate creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using BradaNo.Tools;

public partial class RRBikeSelectionWheel : MonoBehaviour
{
	[SerializeField]
	[Tooltip("Set this to true if you dont' want our selection wheel to spin like a carosel, but snap into place, as the player navigates through it instead.")]
	bool snapWheelIntoPositions;

	[SerializeField]
	[Tooltip("When enabled, the selected bike will rotate")]
	bool spinItemUnderDisplay;

	[SerializeField]
	UITexture displayTexture;
	[SerializeField]
	Camera wheelCamera;
	[SerializeField]
	Light bikeNormalLight;
	[SerializeField]
	Light bikeSelectionLight;
	[SerializeField]
	Light riderNormalLight;
	[SerializeField]
	Light riderSelectionLight;

	RiderHelmetPair[] selectableRiders;
	RRBikeAttributes[] selectableBikes;

	/// <summary>
	/// One copy of the selected bike per rider, in rider order, so each rider can be shown seated;
	/// empty outside rider mode reached from bike mode.
	/// </summary>
	List<RRBikeAttributes> selectedBikeDuplicates = new List<RRBikeAttributes> ();

	Transform wheelParent;
	float degreesBetweenBikesOnDisplayWheel;
	float degreesBetweenRidersOnDisplayWheel;
	State currentState;
	float bikeWheelRotationGoal;
	float riderWheelRotationGoal;
	RenderTexture renderTexture;
	Vector3 localPositionBeforeActuation;

	const float BikeTireSpinSpeed = 100f;
	static readonly Vector3 RiderAndBikeSpinSpeedPerSecond = new Vector3 (0, -10f, 0);
	const float selectionWheelRotationSpeed = 35;
	const float selectionWheelRadius = 100;
	const float cameraDistance = 2.25f;
	const float cameraYOffset = 0.7f;

	RRBikeAttributes SelectedBikeInstance { get { return selectableBikes [SelectedBikeIndex]; } }
	RRRiderAttributes SelectedRiderInstance { get { return selectableRiders [SelectedRiderIndex].Rider; } }

	void Awake ()
	{
		// IsRRActuated starts false, so Update stays off until RRActuate has built the wheel,
		// camera texture and instances it uses.
		enabled &= IsRRActuated;
	}

	void Update ()
	{
		switch (this.currentState) {
		case State.SelectingRider:
				if (this.spinItemUnderDisplay) {
					this.SelectedRiderInstance.transform.Rotate (RiderAndBikeSpinSpeedPerSecond * Time.unscaledDeltaTime);
				}
			// Right after RRActuate no copies exist, because that method sets rider mode directly
			// rather than calling SwitchToRiderSelection, so this count check avoids indexing an
			// empty list.
			if (selectedBikeDuplicates.Count > SelectedRiderIndex) {
				this.selectedBikeDuplicates [SelectedRiderIndex].frontWheelMesh.Rotate (BikeTireSpinSpeed * Time.unscaledDeltaTime, 0, 0);
				this.selectedBikeDuplicates [SelectedRiderIndex].rearWheelMesh.Rotate (BikeTireSpinSpeed * Time.unscaledDeltaTime, 0, 0);
			}
			break;
		case State.SelectingBike:
				if (this.spinItemUnderDisplay) {
					this.SelectedBikeInstance.transform.Rotate (RiderAndBikeSpinSpeedPerSecond  * Time.unscaledDeltaTime);
				}
			this.SelectedBikeInstance.frontWheelMesh.Rotate (BikeTireSpinSpeed * Time.unscaledDeltaTime, 0, 0);
			this.SelectedBikeInstance.rearWheelMesh.Rotate (BikeTireSpinSpeed * Time.unscaledDeltaTime, 0, 0);
			break;
		default:
			PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", this.currentState.GetType (), this.currentState);
			break;
		}

		if (!this.snapWheelIntoPositions) {
			switch (this.currentState) {
			case State.SelectingRider:
				// LerpAngle takes the short way round, so a goal of -72 against a reported 288
				// counts as already reached; t is 35 × frame time, about 0.58 at 60 fps, and
				// clamps to 1 for frames of 1/35 s or longer, which snaps the wheel.
				float currentAngle = Mathf.LerpAngle (wheelParent.localRotation.eulerAngles.y, this.riderWheelRotationGoal, selectionWheelRotationSpeed * Time.unscaledDeltaTime);
				this.wheelParent.localRotation = Quaternion.Euler (0, currentAngle, 0);
				break;
			case State.SelectingBike:
				 currentAngle = Mathf.LerpAngle (wheelParent.localRotation.eulerAngles.y, this.bikeWheelRotationGoal, selectionWheelRotationSpeed * Time.unscaledDeltaTime);
				this.wheelParent.localRotation = Quaternion.Euler (0, currentAngle, 0);
				break;
			default:
				PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", this.currentState.GetType (), this.currentState);
				break;
			}
		} else {
			switch (this.currentState) {
			case State.SelectingRider:
				this.wheelParent.localRotation = Quaternion.Euler (0, this.riderWheelRotationGoal, 0);
				break;
			case State.SelectingBike:
				this.wheelParent.localRotation = Quaternion.Euler (0, this.bikeWheelRotationGoal, 0);
				break;
			}
		}

		// If the texture has not been created or has been released, it is created again and handed
		// back to the camera.
		if (!this.renderTexture.IsCreated ()) {
			this.renderTexture.Create ();
			this.wheelCamera.targetTexture = renderTexture;
		}
	}

	public bool IsRRActuated { get; private set; }

	public bool RRActuate (int playerIndex)
	{
		// A second call while active changes nothing and still reports success.
		if (IsRRActuated) {
			return true;
		}

		int bikeLayer = Manager<RROverseer>.Instance.GarageData.BikeLayer;
		int riderLayer = Manager<RROverseer>.Instance.GarageData.RiderLayer;
		// Give each player their own offset to avoid drawing to the same wheel
		localPositionBeforeActuation = transform.localPosition;
		// Player 0 stays in place and player 1 moves 10000 units down, so with the 10-unit far
		// clip each camera sees only its own wheel.
		transform.localPosition += playerIndex * 10000 * Vector3.down;

		wheelParent = gameObject.AddNewChild ("Bike Selection Wheel", null, null, null).transform;

		// Items sit 100 units out along the wheel's forward axis; the camera sits 2.25 units
		// beyond that and 0.7 up, then turns 180° to look back at the item in the front slot.
		wheelCamera.transform.position = wheelParent.position + (selectionWheelRadius + cameraDistance) * wheelParent.forward + cameraYOffset * wheelParent.up;
		wheelCamera.transform.parent = transform;
		wheelCamera.transform.localRotation = Quaternion.Euler (0, 180, 0);
		wheelCamera.transform.localScale = Vector3.one; // Since we're a child of a NGUI element, something is causing NGUI's scaling to try to propogate to us. ¬.¬
		wheelCamera.clearFlags = CameraClearFlags.SolidColor;
		wheelCamera.backgroundColor = Color.clear;
		wheelCamera.farClipPlane = 10;
		wheelCamera.depth = 2;

		// The render target matches the UI texture's pixel size, with a 16-bit depth buffer.
		renderTexture = new RenderTexture (displayTexture.width, displayTexture.height, 16);
		wheelCamera.targetTexture = renderTexture;
		wheelCamera.enabled = true;

		displayTexture.mainTexture = renderTexture;
		int numberOfBikes = Data.SelectableBikes.Count;
		// With 5 bikes the spacing is 72°: bike i is placed in the front slot, then orbited by i ×
		// 72° around the wheel centre.
		degreesBetweenBikesOnDisplayWheel = 360f / numberOfBikes;
		SelectedBikeIndex = 0;
		selectableBikes = new RRBikeAttributes[numberOfBikes];
		for (int i = 0; i < numberOfBikes; i++) {
			RRBikeAttributes bike = Instantiate (Data.SelectableBikes [i].BikePrefab);
			bike.gameObject.SetLayerRecursive (bikeLayer);
			// Disabling the motor source keeps display bikes from playing engine sound.
			bike.BikeMotorSource.enabled = false;
			bike.transform.position = wheelParent.position + (wheelParent.forward * selectionWheelRadius);
			bike.transform.parent = wheelParent;
			// Each item gets the same 60° turn before orbiting, so the one brought to the front
			// always faces the camera at the same angle.
			bike.transform.localRotation = Quaternion.Euler (0, 60, 0);
			bike.transform.RotateAround (wheelParent.position, wheelParent.up, i * degreesBetweenBikesOnDisplayWheel);
			selectableBikes [i] = bike;
		}
		bikeWheelRotationGoal = 0;

		int numberOfRiders = Data.SelectableRiders.Count;
		degreesBetweenRidersOnDisplayWheel = 360f / numberOfRiders;
		SelectedRiderIndex = 0;
		selectableRiders = new RiderHelmetPair[numberOfRiders];
		for (int i = 0; i < numberOfRiders; i++) {
			RRRiderAttributes rider = Instantiate (Data.SelectableRiders [i].RiderPrefab);
			rider.gameObject.SetLayerRecursive (riderLayer);
			// Riders not marked optimized need their ragdoll set up before display.
			if (!rider.DEBUG_IsOptimized) {
				rider.GetComponent <RagdollController> ().RRInitialize ();
			}

			Helmet helmet = null;
			// The helmet is optional; when present it is parented to the rider's attach point and
			// matched to its pose, and the pair's helmet stays null otherwise.
			if (Data.SelectableRiders [i].HelmetPrefab != null) {
				helmet = Instantiate (Data.SelectableRiders [i].HelmetPrefab);
				helmet.gameObject.SetLayerRecursive (riderLayer);
				helmet.transform.parent = rider.HelmetAttach;
				helmet.transform.position = rider.HelmetAttach.position;
				helmet.transform.rotation = rider.HelmetAttach.rotation;
			}

			rider.transform.position = wheelParent.position + (wheelParent.forward * selectionWheelRadius);
			rider.transform.parent = wheelParent;
			rider.transform.localRotation = Quaternion.Euler (0, 60, 0);
			rider.transform.RotateAround (wheelParent.position, wheelParent.up, i * degreesBetweenRidersOnDisplayWheel);
			selectableRiders [i] = new RiderHelmetPair (rider, helmet);
		}
		riderWheelRotationGoal = 0;

		// Set the lights to each layer
		bikeNormalLight.cullingMask = 1 << bikeLayer;
		// Each mask holds one bit, e.g. layer 9 gives 512, so these lights affect only the bikes
		// and the rider ones only the riders.
		bikeSelectionLight.cullingMask = 1 << bikeLayer;
		riderNormalLight.cullingMask = 1 << riderLayer;
		riderSelectionLight.cullingMask = 1 << riderLayer;

		// Set first state and enable visuals
		currentState = State.SelectingRider;
		// Selecting index 0 in rider mode sets the rider wheel goal to 0.
		SelectBikeOrRider (SelectedRiderIndex);
		enabled = true;


		IsRRActuated = true;
		return true;
	}

	public bool RRDeactuate ()
	{
		if (!IsRRActuated) {
			return true;
		}

		// Clean up the scene like we were never here.
		for (int i = 0; i < selectableBikes.Length; i++) {
			Destroy (selectableBikes [i].gameObject);
		}
		selectableBikes = null;

		for (int i = 0; i < selectableRiders.Length; i++) {
			Destroy (selectableRiders [i].Rider.gameObject);
			if (selectableRiders [i].Helmet != null) {
				Destroy (selectableRiders [i].Helmet.gameObject);
			}
		}
		selectableRiders = null;

		for (int i = 0; i < selectedBikeDuplicates.Count; i++) {
			Destroy (selectedBikeDuplicates [i].gameObject);
		}
		selectedBikeDuplicates.Clear ();

		Destroy (wheelParent.gameObject);
		wheelCamera.enabled = false;
		Destroy (renderTexture);
		renderTexture = null;
		wheelCamera.targetTexture = null;
		displayTexture.mainTexture = null;
		enabled = false;

		// Undoes the per-player offset applied in RRActuate.
		transform.localPosition = localPositionBeforeActuation;
		IsRRActuated = false;
		return true;
	}

	GarageDataContainer Data { get { return Manager<RROverseer>.Instance.GarageData; } }

	public ReadOnlyCollection<GarageBike> AvailableBikes { get { return Data.SelectableBikes; } }

	public ReadOnlyCollection<GarageRider> AvailableRiders { get { return Data.SelectableRiders; } }

	public int SelectedBikeIndex { get; private set; }

	public int SelectedRiderIndex { get; private set; }

	public void SwitchToRiderSelection ()
	{
		// Calling it twice would add a second set of bike copies, so a repeat call does nothing.
		if (this.currentState == State.SelectingRider) return;
		this.currentState = State.SelectingRider;

		this.bikeSelectionLight.enabled = false;
		this.bikeNormalLight.enabled = true;
		this.riderSelectionLight.enabled = true;
		this.riderNormalLight.enabled = false;
		SetBikesVisible (false);
		for (int i = 0; i < selectableRiders.Length; i++) {
			SetRiderVisible (selectableRiders [i], true);
		}

		// Bring back the selected rider, just in case the player had gone and putted this rider on a bike.
		Transform riderRoot = SelectedRiderInstance.transform;
		if (riderRoot.parent != wheelParent) {
			riderRoot.parent = wheelParent;
			riderRoot.localPosition = localPositionOfCurrentSelectedRider;
			riderRoot.localRotation = localRotationOfCurrentSelectedRider;
		}

		selectedBikeDuplicates.Capacity = selectableRiders.Length;
		for (int i = 0; i < selectableRiders.Length; i++) {
			var rider = selectableRiders [i].Rider;
			RRBikeAttributes bike = Instantiate (Data.SelectableBikes [SelectedBikeIndex].BikePrefab);
			bike.BikeMotorSource.enabled = false;
			// All display bikes share the bike layer, so bike 0's layer gives it without another
			// lookup.
			var layer = selectableBikes [0].gameObject.layer;
			bike.gameObject.SetLayerRecursive (layer);
			bike.transform.parent = rider.transform;
			// The negated pivot offset places the copy so the bike's rider pivot lands on the
			// rider's origin.
			bike.transform.localPosition = -bike.riderPivotPosition.localPosition;
			bike.transform.localRotation = Quaternion.identity;
			RiderAnimScript animScript = rider.GetComponent <RiderAnimScript> ();
			if (animScript != null) {
				animScript.SetRiderPose (bike.riderPose);
				animScript.SetDriverLeanForGarageScene (50);
				// The animation script is disabled after the pose is set so the seated pose stays
				// frozen.
				animScript.enabled = false;
			}
			selectedBikeDuplicates.Add (bike);
		}
	}

	public void SwitchToBikeSelection ()
	{
		if (this.currentState == State.SelectingBike) return;
		this.currentState = State.SelectingBike;

		this.bikeSelectionLight.enabled = true;
		this.bikeNormalLight.enabled = false;
		this.riderSelectionLight.enabled = false;
		this.riderNormalLight.enabled = true;

		// Stored before the rider is moved onto a bike, so rider mode can put it back in its wheel
		// slot.
		localPositionOfCurrentSelectedRider = SelectedRiderInstance.transform.localPosition;
		localRotationOfCurrentSelectedRider = SelectedRiderInstance.transform.localRotation;

		for (int i = 0; i < selectableRiders.Length; i++) {
			SetRiderVisible (selectableRiders [i], false);
		}
		SetBikesVisible (true);
		// Riders were just hidden, so the selected rider is moved onto the selected bike while not
		// drawn.
		PlaceSelectedRiderOnSelectedBike ();

		// Clean up copies of bikes and rider
		for (int i = 0; i < selectedBikeDuplicates.Count; i++) {
			Destroy (selectedBikeDuplicates [i].gameObject);
		}
		selectedBikeDuplicates.Clear ();
	}

	public void SelectNextBikeOrRider ()
	{
		switch (this.currentState) {
		case State.SelectingRider:
			// The property is advanced first and then wrapped: with 4 riders, index 3 becomes 4
			// and then 0.
			SelectBikeOrRider (++SelectedRiderIndex);
			break;
		case State.SelectingBike:
			SelectBikeOrRider (++SelectedBikeIndex);
			break;
		default:
			PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", this.currentState.GetType (), this.currentState);
			break;
		}
	}

	public void SelectPreviousBikeOrRider ()
	{
		switch (this.currentState) {
		case State.SelectingRider:
			// Going back from 0 gives -1, which wraps to the last item.
			SelectBikeOrRider (--SelectedRiderIndex);
			break;
		case State.SelectingBike:
			SelectBikeOrRider (--SelectedBikeIndex);
			break;
		default:
			PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", this.currentState.GetType (), this.currentState);
			break;
		}
	}

	public void SelectBikeOrRider (int index)
	{
		switch (this.currentState) {
		case State.SelectingRider:
			// Only the ends are checked, so any negative index maps to the last item and any
			// too-large one to 0, e.g. 10 with 4 riders gives 0.
			if (index < 0) {
				index = selectableRiders.Length - 1;
			} else if (index >= selectableRiders.Length) {
				index = 0;
			}
			SelectedRiderIndex = index;
			// The wheel turns by minus the item's angle, bringing item i back to the front slot
			// where the camera looks.
			this.riderWheelRotationGoal = -SelectedRiderIndex * degreesBetweenRidersOnDisplayWheel;
			break;
		case State.SelectingBike:
			if (index < 0) {
				index = selectableBikes.Length - 1;
			} else if (index >= selectableBikes.Length) {
				index = 0;
			}
			SelectedBikeIndex = index;
			this.bikeWheelRotationGoal = -SelectedBikeIndex * degreesBetweenBikesOnDisplayWheel;
			// In bike mode the selected rider follows every bike change.
			PlaceSelectedRiderOnSelectedBike ();
			break;
		default:
			PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", this.currentState.GetType (), this.currentState);
			break;
		}
	}

	/// <summary>
	/// The rider becomes a child of the bike at the bike's rider pivot with no extra rotation,
	/// takes the bike's pose and a lean of 50, and then has its animation script disabled to keep
	/// the pose fixed.
	/// </summary>
	void PlaceSelectedRiderOnSelectedBike ()
	{
		SelectedRiderInstance.transform.parent = SelectedBikeInstance.transform;
		SelectedRiderInstance.transform.localRotation = Quaternion.identity;
		SelectedRiderInstance.transform.localPosition = SelectedBikeInstance.riderPivotPosition.localPosition;
		RiderAnimScript animScript = SelectedRiderInstance.GetComponent <RiderAnimScript> ();
		if (animScript != null) {
			animScript.SetRiderPose (SelectedBikeInstance.riderPose);
			animScript.SetDriverLeanForGarageScene (50);
			animScript.enabled = false;
		}
	}

	/// <summary>
	/// Only renderers and light effects are toggled, so the bikes keep their transforms and any
	/// rider parented to one.
	/// </summary>
	void SetBikesVisible (bool isVisible)
	{
		for (int i = 0; i < selectableBikes.Length; i++) {
			MeshRenderer[] numberOfMeshRenderers = selectableBikes [i].GetComponentsInChildren<MeshRenderer> ();
			for (int j = 0; j < numberOfMeshRenderers.Length; j++) {
				numberOfMeshRenderers [j].enabled = isVisible;
			}
			SpinningLightScript spinningLight = selectableBikes [i].GetComponentInChildren<SpinningLightScript> ();
			if (spinningLight != null) {
				spinningLight.enabled = isVisible;
				spinningLight.lightFlare.GetComponent<LensFlare> ().enabled = isVisible;
				spinningLight.redLights.SetActive(isVisible);
				spinningLight.blueLights.SetActive (isVisible);
			}

		}
	}

	void SetRiderVisible (RiderHelmetPair riderPair, bool isVisible)
	{
		var skinnedMeshRenderers = riderPair.Rider.GetComponentsInChildren<SkinnedMeshRenderer> ();
		for (int j = 0; j < skinnedMeshRenderers.Length; j++) {
			skinnedMeshRenderers [j].enabled = isVisible;
		}

		var particleSystems = riderPair.Rider.GetComponentsInChildren<ParticleSystem> ();
		for (int j = 0; j < particleSystems.Length; j++) {
			// Hidden riders have particles cleared as well as stopped, so none stay on screen;
			// showing restarts them.
			if (!isVisible) {
				particleSystems [j].Clear ();
				particleSystems [j].Stop ();
			} else {
				particleSystems [j].Play ();
			}
		}

		if (riderPair.Helmet != null) {
			var helmetRenderers = riderPair.Helmet.GetComponentsInChildren<MeshRenderer> ();
			for (int j = 0; j < helmetRenderers.Length; j++) {
				helmetRenderers [j].enabled = isVisible;
			}
		}

		// One player profile has an extra hand object that is toggled along with the rest of the
		// rider.
		if (riderPair.Rider.playerProfile == RRRiderAttributes.PlayerProfile.THANOS)
			riderPair.Rider.thanosHandForGarageDisplayScreen.SetActive (isVisible);
	}

	enum State
	{
		/// <summary>
		/// Value held before RRActuate sets a real mode; Update logs an error for it.
		/// </summary>
		Inactive,
		SelectingRider,
		SelectingBike
	}

	[Serializable]
	struct RiderHelmetPair
	{
		[SerializeField]
		RRRiderAttributes rider;
		[SerializeField]
		[Tooltip ("Optional")]
		Helmet helmet;

		public RiderHelmetPair (RRRiderAttributes rider, Helmet helmet)
		{
			this.rider = rider;
			this.helmet = helmet;
		}

		public RRRiderAttributes Rider { get { return rider; } }
		public Helmet Helmet { get { return helmet; } }
	}
}
