using UnityEngine;

// The part of DestroyMeshOnImpact that its other piece uses: the velocity of what hit it, kept for the pieces and the camera shake.
public partial class DestroyMeshOnImpact : MonoBehaviour
{
	private Vector3 impactVelocity;
}
