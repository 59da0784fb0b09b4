using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main collider of a traffic car: collisions with it damage the car, and it controls the colliders of the
/// car's detachable parts (off while the car is out of view, all popping off when the car explodes).
/// </summary>
public class CarMainColliderScript : HPColliderScript {

    [Tooltip("Collisions slower than this don't damage the car.")]
    [SerializeField] private float minCollisionSpeedForDamage = 10f;
    [Tooltip("Damage per unit of collision speed above the minimum.")]
    [SerializeField] private float damagePerCollisionSpeed = 1f;

    /// <summary>While true, any part that takes damage falls off at once.</summary>
    [System.NonSerialized] public bool carPartsInvolvedInCollisionShouldPopOffImmediately;

    private CarPartHealthTracker[] carParts = new CarPartHealthTracker[0];
    private readonly List<Collider> partCollidersTurnedOffOutOfView = new List<Collider>();
    private bool partCollidersOffBecauseOutOfView;
    private bool isOnlineCar;

    protected override bool AttemptRRInitializeHpCollider() {
        carParts = GetComponentsInChildren<CarPartHealthTracker>(true);
        return true;
    }

    /// <summary>
    /// An online car is moved by the server; this computer only shows its collisions.
    /// </summary>
    public void MultiplayerInitialize() {
        isOnlineCar = true;
        carParts = GetComponentsInChildren<CarPartHealthTracker>(true);
    }

    public void AllCarPartsShouldPopOffFromExplosion() {
        carPartsInvolvedInCollisionShouldPopOffImmediately = true;
        for (int i = 0; i < carParts.Length; i++) {
            if (carParts[i] != null) {
                carParts[i].DamageDealtAttempt(float.MaxValue, null, null, null);
            }
        }
    }

    public void AllowForCarPartsToBeEnabledBecauseCarInView() {
        if (!partCollidersOffBecauseOutOfView) {
            return;
        }
        for (int i = 0; i < partCollidersTurnedOffOutOfView.Count; i++) {
            if (partCollidersTurnedOffOutOfView[i] != null) {
                partCollidersTurnedOffOutOfView[i].enabled = true;
            }
        }
        partCollidersTurnedOffOutOfView.Clear();
        partCollidersOffBecauseOutOfView = false;
    }

    public void DisableAllPartCollidersBecauseCarOutOfView() {
        if (partCollidersOffBecauseOutOfView) {
            return;
        }
        for (int i = 0; i < carParts.Length; i++) {
            Collider partCollider = carParts[i] == null ? null : carParts[i].GetComponent<Collider>();
            if (partCollider != null && partCollider.enabled) {
                partCollider.enabled = false;
                partCollidersTurnedOffOutOfView.Add(partCollider);
            }
        }
        partCollidersOffBecauseOutOfView = true;
    }

    private void OnCollisionEnter(Collision collision) {
        if (!IsHpColliderRRActuated) {
            return;
        }
        CheckForOnCollisionEnterCosmeticImpactEffect(collision);
        HandleCollisions(collision);
    }

    /// <summary>
    /// A hard enough collision damages the car by its speed, and the car's parts it touched (only the server's copy of an online car).
    /// </summary>
    protected virtual void HandleCollisions(Collision collision) {
        if (HealthTracker == null || (isOnlineCar && !UnityEngine.Networking.NetworkServer.active)) {
            return;
        }
        float speed = collision.relativeVelocity.magnitude;
        if (speed < minCollisionSpeedForDamage) {
            return;
        }
        float damage = (speed - minCollisionSpeedForDamage) * damagePerCollisionSpeed;
        HealthTracker.DamageDealtAttempt(damage, collision.gameObject, collision.collider, null);
        for (int i = 0; i < collision.contacts.Length; i++) {
            CarPartHealthTracker part = collision.contacts[i].thisCollider == null ? null : collision.contacts[i].thisCollider.GetComponent<CarPartHealthTracker>();
            if (part != null) {
                part.DamageDealtAttemptFromCarCollision(damage);
            }
        }
    }
}
