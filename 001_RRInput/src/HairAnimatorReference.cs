using UnityEngine;

/// <summary>
/// On a helmet or rider with animated hair: the hair's animator and mesh.
/// </summary>
public class HairAnimatorReference : MonoBehaviour {
    public Animator hairAnimator;
    public SkinnedMeshRenderer hairMeshRenderer;
}
