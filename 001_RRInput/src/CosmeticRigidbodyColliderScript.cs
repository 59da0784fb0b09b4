using UnityEngine;

/// <summary>
/// A collider on a moving body (a bike, a weapon in a rider's hand) that shows effects where it hits things.
/// The rigidbody is the one that carries it (the bike's, for a weapon in hand).
/// </summary>
public class CosmeticRigidbodyColliderScript : CosmeticOnlyColliderScript {

    [System.NonSerialized] public Rigidbody associatedRigidbody;

    protected virtual void OnCollisionEnter(Collision collision) {
        if (collision == null || collision.collider == null || ImpactEffectsManager.Instance == null) {
            return;
        }
        TAGSubstance ours = GetComponent<TAGSubstance>();
        TAGSubstance theirs = collision.collider.GetComponent<TAGSubstance>();
        if (ours == null || theirs == null) {
            return;
        }
        Vector3 position = collision.contacts != null && collision.contacts.Length > 0 ? collision.contacts[0].point : transform.position;
        Quaternion rotation = Quaternion.identity;
        DetermineDefaultEffectLocationAndRotation(ref position, ref rotation);
        ImpactEffectsManager.Instance.CreateImpactEffect(ours, theirs, collision.collider.transform, position, rotation);
    }
}
