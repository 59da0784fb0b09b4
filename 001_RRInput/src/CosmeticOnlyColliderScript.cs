using UnityEngine;

/// <summary>
/// A collider that only shows effects when something hits it (sparks, dust); it takes no damage.
/// </summary>
public class CosmeticOnlyColliderScript : MonoBehaviour {

    [Tooltip("Where hit effects on this collider appear. Effects appear where the hit was when left empty.")]
    [SerializeField]
    protected Transform defaultEffectLocation;

    /// <summary>
    /// Moves the effect to this collider's effect location, when it has one.
    /// </summary>
    public void DetermineDefaultEffectLocationAndRotation(ref Vector3 position, ref Quaternion rotation) {
        if (defaultEffectLocation != null) {
            position = defaultEffectLocation.position;
            rotation = defaultEffectLocation.rotation;
        }
    }

    /// <summary>
    /// Shows the effect of what entered the trigger meeting this collider's substance.
    /// </summary>
    protected void CheckForOnTriggerEnterCosmeticImpactEffect(Collider other) {
        if (other == null || ImpactEffectsManager.Instance == null) {
            return;
        }
        TAGSubstance ours = GetComponent<TAGSubstance>();
        TAGSubstance theirs = other.GetComponent<TAGSubstance>();
        if (ours == null || theirs == null) {
            return;
        }
        Vector3 position = other.transform.position;
        Quaternion rotation = other.transform.rotation;
        DetermineDefaultEffectLocationAndRotation(ref position, ref rotation);
        ImpactEffectsManager.Instance.CreateImpactEffect(theirs, ours, transform, position, rotation);
    }
}
