using UnityEngine;

// The part of RRCamera that its other piece uses: the camera's offsets and the debug trailer-capture state.
public partial class RRCamera : MonoBehaviour
{
	Vector3 defaultLocalPosForAspectRatio;
	Vector3 currentNitroCameraOffset;

	Vector3 DEBUG_ModifiedTrailerCameraPosition;
	Vector3[] DEBUG_savedPositionsOfActiveRRParticipants = new Vector3[0];
	Quaternion[] DEBUG_savedRotationsOfActiveRRParticipants = new Quaternion[0];
}
