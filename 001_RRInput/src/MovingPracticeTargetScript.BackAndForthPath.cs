using UnityEngine;

// The part of MovingPracticeTargetScript that its other piece uses: the two ends of its back-and-forth path (offsets from where it starts) and where it is on it.
public partial class MovingPracticeTargetScript : MonoBehaviour
{
	public Vector3 StartBackAndForthPoint = Vector3.zero;
	public Vector3 EndBackAndForthPoint = new Vector3 (10f, 0f, 0f);

	Vector3 currentBackAndForthPos;
	Vector3 StartingWorldPosition;
	Vector3 StartingVectorToPlayer;
}
