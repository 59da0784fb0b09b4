using UnityEngine;

// The part of GUIRelativeTranslation that its other piece and GUIAnimator use: how far to move per unit of the target's size.
public partial class GUIRelativeTranslation : MonoBehaviour {
    /// <summary>
    /// The local position is this times translationTarget's size.
    /// </summary>
    public Vector3 translationFactor;
}
