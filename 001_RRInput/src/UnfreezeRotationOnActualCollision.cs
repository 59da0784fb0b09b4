/*
 * Keeps a Rigidbody's rotation frozen until a vehicle or bike hits it. The hit unfreezes rotation
 * and adds a spin and a push, then this component removes itself so the effect happens only once.
 */
using UnityEngine;

public class UnfreezeRotationOnActualCollision : MonoBehaviour {
	private Rigidbody thisRigidbody;
	
	private void Start () {
		thisRigidbody = GetComponent<Rigidbody>();
		thisRigidbody.freezeRotation = true;
	}

	private void OnCollisionEnter(Collision collision)
	{
		if ((bool)collision.transform.GetComponent<TAGVehicle>() || (bool)collision.transform.GetComponent<TAGBike>())
		{
			thisRigidbody.freezeRotation = false;
			
			// The torque uses half the hitter's velocity vector as the axis and amount.
			thisRigidbody.AddTorque(collision.rigidbody.velocity * .5f, ForceMode.VelocityChange);
			// The push runs along the hitter's forward axis at twice its speed. For example, a
			// speed of 10 adds a velocity of 20.
			thisRigidbody.AddForce(collision.rigidbody.transform.forward * collision.rigidbody.velocity.magnitude * 2f, ForceMode.VelocityChange);
			
			Destroy(this);
		}
	}
}
