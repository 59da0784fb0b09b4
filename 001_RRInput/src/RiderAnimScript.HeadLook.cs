using UnityEngine;

// The part of RiderAnimScript that its other piece uses: the direction the head looks in now, moved toward its target each frame.
public partial class RiderAnimScript : MonoBehaviour {
	private Vector3 currentHeadLookAtDirection = Vector3.forward;
}
