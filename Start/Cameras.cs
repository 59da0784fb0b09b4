using UnityEngine;

namespace Start
{
	/// <summary>
	/// Where a player's camera sits: its place on the actor is behind and above the bike, far enough back that the
	/// camera, moved forward for the screen's shape, still looks at the rider from behind.
	/// </summary>
	static class Cameras
	{
		internal static readonly Vector3 CameraLocation = new Vector3(0f, 3f, -25f);

		internal static void SetData(GeneralDataContainer general)
		{
			general.ActorUnchangingElementsPrefab.cameraLocation.localPosition = CameraLocation;
		}
	}
}
