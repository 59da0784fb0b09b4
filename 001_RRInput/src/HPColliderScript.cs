using UnityEngine;

/// <summary>
/// A collider of something with health (a rider's body or head, a helmet, a car): hits on it reach its health tracker.
/// It is live from the moment it is linked to a health tracker until it is deactuated.
/// </summary>
public class HPColliderScript : MonoBehaviour {

    [Tooltip("Where hit effects on this collider appear when the hit has no point of its own. This transform when left empty.")]
    public Transform defaultImpactEffectsTransform;

    [System.NonSerialized] public Rigidbody associatedRigidbody;

    public HealthTracker HealthTracker { get; private set; }
    public bool IsHpColliderRRInitialized { get; private set; }
    public bool IsHpColliderRRActuated { get; private set; }

    public bool RRInitializeHpCollider(HealthTracker healthTracker) {
        HealthTracker = healthTracker;
        if (defaultImpactEffectsTransform == null) {
            defaultImpactEffectsTransform = transform;
        }
        IsHpColliderRRInitialized = AttemptRRInitializeHpCollider();
        IsHpColliderRRActuated = IsHpColliderRRInitialized;
        return IsHpColliderRRInitialized;
    }

    protected virtual bool AttemptRRInitializeHpCollider() {
        return true;
    }

    public void RRActuateHpCollider() {
        IsHpColliderRRActuated = IsHpColliderRRInitialized;
    }

    public void RRDeactuateHpCollider() {
        IsHpColliderRRActuated = false;
    }

    /// <summary>
    /// Shows the effect of the two substances meeting where the collision touched this collider.
    /// </summary>
    protected void CheckForOnCollisionEnterCosmeticImpactEffect(Collision collision) {
        if (collision == null || collision.collider == null || ImpactEffectsManager.Instance == null) {
            return;
        }
        TAGSubstance ours = GetComponent<TAGSubstance>();
        TAGSubstance theirs = collision.collider.GetComponent<TAGSubstance>();
        if (ours == null || theirs == null) {
            return;
        }
        Vector3 point = collision.contacts != null && collision.contacts.Length > 0 ? collision.contacts[0].point : defaultImpactEffectsTransform.position;
        Vector3 normal = collision.contacts != null && collision.contacts.Length > 0 ? collision.contacts[0].normal : Vector3.up;
        ImpactEffectsManager.Instance.CreateImpactEffect(theirs, ours, transform, point, normal == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(normal));
    }
}
