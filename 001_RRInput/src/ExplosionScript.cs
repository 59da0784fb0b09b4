using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// The blast of a grenade, pipe bomb or C4: its effects play, and everything with health within its radius takes
/// damage through the weapon's owner (riders are blown off their bikes, cars lose their parts). An explosion sent
/// from another computer only shows; the computer of the weapon's owner deals its damage.
/// </summary>
public class ExplosionScript : MonoBehaviour {

    [Tooltip("Everything with health within this radius is hit.")]
    [SerializeField] private float explosionRadius = 8f;

    [System.NonSerialized] public WeaponBase associatedWeapon;
    [System.NonSerialized] public float maxExplosionDamage;
    [System.NonSerialized] public bool online_explosionSentFromNetwork;

    public void Explode() {
        ParticleSystem[] effects = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < effects.Length; i++) {
            effects[i].Play();
        }
        AudioSource sound = GetComponent<AudioSource>();
        if (sound != null) {
            sound.Play();
        }

        if (online_explosionSentFromNetwork) {
            online_explosionSentFromNetwork = false;
            return;
        }

        Vector3 center = transform.position;
        RRActor owner = associatedWeapon == null ? null : associatedWeapon.associatedActor;
        List<HealthTracker> alreadyHit = new List<HealthTracker>();
        Collider[] colliders = Physics.OverlapSphere(center, explosionRadius);
        for (int i = 0; i < colliders.Length; i++) {
            HPColliderScript hpCollider = colliders[i].GetComponent<HPColliderScript>();
            if (hpCollider == null || hpCollider.HealthTracker == null || alreadyHit.Contains(hpCollider.HealthTracker)) {
                continue;
            }
            alreadyHit.Add(hpCollider.HealthTracker);

            CarMainColliderScript carCollider = hpCollider as CarMainColliderScript;
            if (carCollider != null) {
                carCollider.AllCarPartsShouldPopOffFromExplosion();
            }

            if (owner != null) {
                owner.UnchangingElements.myGeneralCombatScript.AttemptToDamageTarget(colliders[i], associatedWeapon);
            }
            else {
                float falloff = 1f - Mathf.Clamp01(Vector3.Distance(center, colliders[i].transform.position) / explosionRadius);
                hpCollider.HealthTracker.DamageDealtAttempt(maxExplosionDamage * falloff, gameObject, colliders[i], associatedWeapon);
            }

            ActorHealthTracker actorHealth = hpCollider.HealthTracker as ActorHealthTracker;
            if (actorHealth != null && actorHealth.isAlive && actorHealth.AssociatedActor != owner && !actorHealth.AssociatedActor.Bike.IsKnockedOffBike) {
                RRBike bike = actorHealth.AssociatedActor.Bike;
                bike.StartCoroutine(bike.FallOffBikeFromExplosion(center));
            }
        }
    }
}
