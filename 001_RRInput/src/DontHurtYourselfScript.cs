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

    /// <summary>
    /// Forgets the collider of a helmet knocked off the rider, so attacks hit it again.
    /// </summary>
    public void RemoveOldHelmetCollider(Collider helmetCollider) {
        int index = System.Array.IndexOf(selfColliders, helmetCollider);
        if (index < 0) {
            return;
        }
        Collider[] remaining = new Collider[selfColliders.Length - 1];
        System.Array.Copy(selfColliders, 0, remaining, 0, index);
        System.Array.Copy(selfColliders, index + 1, remaining, index, selfColliders.Length - index - 1);
        selfColliders = remaining;
    }
}
