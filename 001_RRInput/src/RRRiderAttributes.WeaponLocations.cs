using System;
using UnityEngine;

// The part of RRRiderAttributes that its other piece and the weapon code use: the weapon attach locations.
public partial class RRRiderAttributes : MonoBehaviour
{
	/// <summary>
	/// Where a weapon sits on the rider: the transform it is parented to, and its local position and rotation there.
	/// </summary>
	[Serializable]
	public class Location
	{
		public Transform locationTransform;
		public Transform locationParent;
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		/// <summary>
		/// Takes the attach point and the bone that holds it (the attach point itself when there is none).
		/// </summary>
		public void OnValidate(Transform location, Transform parent)
		{
			locationTransform = location;
			locationParent = parent != null ? parent : location;
			Initialize();
		}

		/// <summary>
		/// Works out the attach point's position and rotation relative to the bone that holds it.
		/// </summary>
		public void Initialize()
		{
			if (locationTransform == null || locationParent == null)
				return;
			position = locationParent.InverseTransformPoint(locationTransform.position);
			rotation = Quaternion.Inverse(locationParent.rotation) * locationTransform.rotation;
		}

		public void OnDrawGizmos()
		{
			if (locationParent != null)
				Gizmos.DrawWireSphere(locationParent.TransformPoint(position), 0.05f);
		}
	}

	public Location WeaponAttachL = new Location();
	public Location WeaponAttachR = new Location();
	public Location WeaponAttachSpine = new Location();
	public Location WeaponAttachHipL = new Location();
	public Location WeaponAttachHipR = new Location();
	public Location WeaponAttachLeftForearm = new Location();

	[Tooltip("Local position of the Thanos gauntlet on the left forearm.")]
	public Vector3 thanosGauntletPositionOnHand;
	[Tooltip("Local rotation (euler angles) of the Thanos gauntlet on the left forearm.")]
	public Vector3 thanosGauntletRotationOnHand;
}
