using UnityEngine;

/// <summary>
/// The colliders of an actor (body, head, helmet, bike, auto-aim helpers) that its own attacks and shots ignore.
/// </summary>
public class DontHurtYourselfScript : MonoBehaviour {

    [Tooltip("Colliders of this actor that its own attacks never hit.")]
    public Collider[] selfColliders = new Collider[0];

    public void AddAdditionalSelfCollider(Collider selfCollider) {
        if (selfCollider == null || System.Array.IndexOf(selfColliders, selfCollider) >= 0) {
            return;
        }
        System.Array.Resize(ref selfColliders, selfColliders.Length + 1);
        selfColliders[selfColliders.Length - 1] = selfCollider;
    }

    public void AddAdditionalSelfColliders(Collider[] additionalSelfColliders) {
        if (additionalSelfColliders == null) {
            return;
        }
        for (int i = 0; i < additionalSelfColliders.Length; i++) {
            AddAdditionalSelfCollider(additionalSelfColliders[i]);
        }
    }
}
