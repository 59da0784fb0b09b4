/*
 * Keeps a helmet riding kinematically on its wearer until its armor is destroyed, then frees it as
 * a physics body that carries the bike's velocity, pops up and tumbles away. Destruction also
 * starts the wearer's delayed head-collider reactivation; online, it unlinks the helmet from the
 * actor, passes its collider to RemoveOldHelmetCollider and records it with the multiplayer
 * controller.
 */
using UnityEngine;

public class Helmet : Armor {

	const float HelmetInitHealthMultiplier = 0.7f;

	private float currentHelmetHP;
	private Rigidbody thisRigidbody;

	protected void Start()
	{
		thisRigidbody = GetComponent<Rigidbody>();
		ToggleRigidbodyAndCollider(false);
	}

	public void SetInitialHP(float actorInitialHealth)
	{
		// Example: a starting health of 100 gives 100 × 0.7 = 70 armor points.
		currentArmorHp = actorInitialHealth * HelmetInitHealthMultiplier;
	}

	private void ToggleRigidbodyAndCollider(bool rigidbodyToggle)
	{
		if (thisRigidbody != null)
		{
			if (rigidbodyToggle)
			{
				thisRigidbody.isKinematic = false;
				thisRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
			}
			else
			{
				thisRigidbody.isKinematic = true;
				thisRigidbody.interpolation = RigidbodyInterpolation.None;
			}
		}
	}

	public override void ArmorDestroyed()
	{
		ToggleRigidbodyAndCollider(true);
		// The bike's velocity is copied before the impulses, so the helmet leaves with the rider's
		// motion instead of starting from rest.
		thisRigidbody.velocity = associatedActor.Bike.Rigidbody.velocity;
		thisRigidbody.AddForce(Vector3.up * 4.5f, ForceMode.VelocityChange);
		thisRigidbody.AddRelativeTorque(Vector3.right * -55f, ForceMode.VelocityChange);
		// Unparenting stops the head transform from dragging the now dynamic helmet along.
		transform.parent = null;
		StartCoroutine(associatedActor.RiderAttributes.WaitThenReactivateHeadCollider());
		if (OnlineMultiplayerController.onlineModeOn)
		{
			associatedActor.helmet = null;
			associatedActor.UnchangingElements.myDontHurtSelfScript.RemoveOldHelmetCollider(this.gameObject.GetComponent<Collider>());
			OnlineMultiplayerController.Instance.listOfHelmetsThatHaveBeenHitOff.Add(this);
		}
	}

	public void Reset()
	{
		ToggleRigidbodyAndCollider(false);
	}

	// DEBUG
	void OnDrawGizmos()
	{
		SphereCollider col = this.GetComponent<SphereCollider>();
		if (this.gameObject.activeInHierarchy && col.enabled)
		{
			Gizmos.DrawWireSphere(this.transform.position, col.radius);
		}
	}
}
