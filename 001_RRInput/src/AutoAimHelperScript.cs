using UnityEngine;

/// <summary>
/// Marks a collider that auto-aim may lock onto; shots that hit it count as hits on the associated collider
/// (the rider's body part it stands for).
/// </summary>
public class AutoAimHelperScript : MonoBehaviour {

    [Tooltip("The collider hits on this helper count for. This object's collider when left empty.")]
    [SerializeField] private Collider associatedCollider;

    public Collider AssociatedCollider {
        get {
            if (associatedCollider == null) {
                associatedCollider = GetComponent<Collider>();
            }
            return associatedCollider;
        }
    }
}
