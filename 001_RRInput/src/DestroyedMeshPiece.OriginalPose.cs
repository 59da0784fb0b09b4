using UnityEngine;

// The part of DestroyedMeshPiece that its other piece uses: the pose it had when made, so a pooled piece can be put back.
public partial class DestroyedMeshPiece : MonoBehaviour {
    [HideInInspector] [SerializeField]
    Vector3 originalPosition;

    [HideInInspector] [SerializeField]
    Quaternion originalRotation = Quaternion.identity;

    [HideInInspector] [SerializeField]
    Vector3 originalScale = Vector3.one;
}
