using UnityEngine;

// The part of RRCar that its other piece and MultiplayerCarSync use: the damaged parts' saved state, the car's number and its per-step forces.
public partial class RRCar : MonoBehaviour
{
	/// <summary>
	/// A damaged part of the car and where it sat, so a reset can put it back.
	/// </summary>
	class DamagePartState
	{
		public readonly DamagedCarPart script;
		public readonly Transform initialParent;
		public readonly Vector3 initialPosition;
		public readonly Quaternion initialRotation;

		public DamagePartState(DamagedCarPart script)
		{
			this.script = script;
			initialParent = script.transform.parent;
			initialPosition = script.transform.localPosition;
			initialRotation = script.transform.localRotation;
		}
	}

	[System.NonSerialized] public int CarNumber;
	Vector3 additionalGravityVector;
	Vector3 totalForcesToApplyThisFixedUpdate;
}
