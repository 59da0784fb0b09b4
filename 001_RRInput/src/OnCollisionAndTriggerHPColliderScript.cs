/*
 * Turns physical contact into damage on a health tracker. Solid collisions charge the relative
 * impact speed, with a 1.5 multiplier against bodies heavier than 3000. Trigger contacts charge
 * the speed of the entering non-kinematic body, or this object's own speed when it touches road or
 * terrain. Both paths are skipped until the collider is actuated.
 */
using UnityEngine;

public class OnCollisionAndTriggerHPColliderScript : HPColliderScript {

	[Tooltip("Should this object lose HP (kept track of by the health script) from collisions with rigidbodies, terrain, etc, such as getting slammed by a bike or another vehicle?")]
	public bool loseHPFromCollisions;

	private Rigidbody thisRigidbody;

	float HPLossCollisionVelocityRatio = 1f;


	protected override bool AttemptRRInitializeHpCollider ()
	{
		// Falls back to a parent Rigidbody because the trigger path against road or terrain reads
		// this body's velocity.
		thisRigidbody = GetComponent<Rigidbody> ();
		if (!thisRigidbody) {
			thisRigidbody = GetComponentInParent<Rigidbody> ();
		}

		return true;
	}


	protected void OnCollisionEnter(Collision collision)
	{
		if (!IsHpColliderRRActuated)
			return;

		CheckForOnCollisionEnterCosmeticImpactEffect (collision);
		if (loseHPFromCollisions) {
			RemoveHPBasedOnRigidbodyCollision (collision);
		}
	}

	protected void OnTriggerEnter(Collider other)
	{
		if (!IsHpColliderRRActuated)
			return;

		if (loseHPFromCollisions) {
			if (other.attachedRigidbody && !other.attachedRigidbody.isKinematic) {
                RemoveHPBasedOnRigidbodyTriggerCollision(other.attachedRigidbody);
            } else {

                var roadScript = other.GetComponent<TAGSubstanceRoad>();
                var terrainScript = other.GetComponent<TAGSubstanceTerrain>();
				
				if (roadScript || terrainScript) {
                    RemoveHPBasedOnRigidbodyTriggerCollision();
                }
				
			}
		}
			
	}


	void RemoveHPBasedOnRigidbodyCollision (Collision collision)
	{
		float theMass = 0f;

		// Only a Rigidbody on the hit collider's own GameObject counts here. For example, a 20 m/s
		// hit against a 4000-mass body deals 30, while against a 1000-mass body it deals 20.
		Rigidbody otherRigidbody = collision.collider.GetComponent<Rigidbody> ();
		if (otherRigidbody != null) {
			if (otherRigidbody.mass > 3000f) {
				theMass = collision.relativeVelocity.magnitude * 1.5f;
			} else {
				theMass = collision.relativeVelocity.magnitude * HPLossCollisionVelocityRatio;
			}
		} else {
			theMass = collision.relativeVelocity.magnitude * HPLossCollisionVelocityRatio;
		}

		if (HealthTracker != null) {
            HealthTracker.DamageDealtAttempt(theMass, collision.gameObject, collision.collider, null);
        }
	}

    void RemoveHPBasedOnRigidbodyTriggerCollision(Rigidbody rigidbodyThatEnteredOurTrigger = null)
    {
        GameObject otherGameObject;
        float theMass = 0f;

        if (rigidbodyThatEnteredOurTrigger == null) {
            theMass = (thisRigidbody.velocity.magnitude) * HPLossCollisionVelocityRatio;
            otherGameObject = null;
        } else {
            theMass = (rigidbodyThatEnteredOurTrigger.velocity.magnitude) * HPLossCollisionVelocityRatio;
            otherGameObject = rigidbodyThatEnteredOurTrigger.gameObject;
        }


        // A motionless body entering the trigger, or this body resting on road, deals nothing and
        // never reaches the tracker.
        if (theMass == 0f) {
            return;
        }

        if (HealthTracker != null) {
            HealthTracker.DamageDealtAttempt(theMass, otherGameObject, GetComponent<Collider>(), null);
        }
    }
}
