using UnityEngine;

// The part of PlayerCameraPivot that its other piece uses: how closely the pivot follows the bike, and the pose saved at a crash.
public partial class PlayerCameraPivot : MonoBehaviour
{
	// Per-axis lerp toward the bike each frame (1 = follow exactly).
	static readonly Vector3 PositionLerpWithGun = new Vector3(0.9f, 0.9f, 0.9f);
	static readonly Vector3 PositionLerpWithoutGun = new Vector3(0.5f, 0.5f, 0.5f);
	static readonly Vector3 PositionLerpWhileRespawning = new Vector3(0.05f, 0.05f, 0.05f);

	Vector3 currentPivotObjPosLerp = PositionLerpWithoutGun;
	Vector3 currentConformToBikeRotation;
	Vector3 worldSpaceBikeFollowPoint;
	Vector3 positionBeforeCrash;
	Quaternion rotationBeforeCrash;
}
