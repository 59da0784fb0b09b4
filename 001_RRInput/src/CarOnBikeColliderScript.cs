using UnityEngine;

/// <summary>
/// The collider of a car that bikes crash into; it knows the car's rigidbody, which the bike pushes and damages.
/// </summary>
public class CarOnBikeColliderScript : CosmeticRigidbodyColliderScript {

    private void Awake() {
        if (associatedRigidbody == null) {
            associatedRigidbody = GetComponentInParent<Rigidbody>();
        }
    }
}
