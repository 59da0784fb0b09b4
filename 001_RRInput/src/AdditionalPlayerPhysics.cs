using UnityEngine;

/// <summary>
/// Additinoal physics on bike used to avoid wild collisions to the player bike in-mission.
/// </summary>
public class AdditionalPlayerPhysics : MonoBehaviour
{
    [SerializeField]
    private RRBike bike;

    [SerializeField]
    [Tooltip("If true, we'll kill our bike's angular velocity when it collides with a car. This will hopefully deal with the issue of the plyaer bouncing wildly off of a car on collisions.")]
    private bool DBzeroAngularVelOnCarCollision = true;
        
    [SerializeField]
    [Tooltip("If true, we'll constrain our bike's ability to rotate around its Y axis when it collides with a car. This will hopefully deal with the issue of the plyaer bouncing wildly off of a car on collisions.")]
    private bool DBfreezeYRotationOnCarCollision = true;

    private void Start ()
    {
		if (bike == null || bike.AssociatedActor == null)
        {
            Destroy(this); //this only is qualified for attached player bikes.
            return;
        }

        //If the bike does not belong to a player, remove this component
        if (!bike.AssociatedActor.IsPlayer)
        {
            Destroy(this);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Don't run the code if there is no rigidbody or its not colliding with a car

        if (collision.rigidbody == null || collision.rigidbody.GetComponent<TAGVehicle>() == null)
        {
            return;
        }

        //  Without these segments of code, our player bounces around wildly
        //      Enabling this for the player bike only should be okay, since it hopefully won't mess with other bikes
        if (DBzeroAngularVelOnCarCollision)
        {
            bike.Rigidbody.angularVelocity = Vector3.zero;
        }
        if (DBfreezeYRotationOnCarCollision)
        {
            bike.Rigidbody.constraints = RigidbodyConstraints.FreezeRotationY;
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        //  Without these segments of code, our player bounces around wildly
        //      Enabling this for the player bike only should be okay, since it hopefully won't mess with other bikes

        if (collision.gameObject.GetComponent<TAGVehicle>() == null)
        {
            return;
        }

        if (DBzeroAngularVelOnCarCollision)
        {
            bike.Rigidbody.angularVelocity = Vector3.zero;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Don't run the code if there is no rigidbody or its not colliding with a car

        if (collision.rigidbody == null || collision.rigidbody.GetComponent<TAGVehicle>() == null)
        {
            return;
        }

        //  Without these segments of code, our player bounces around wildly
        //      Enabling this for the player bike only should be okay, since it hopefully won't mess with other bikes

        if (DBzeroAngularVelOnCarCollision)
        {
            bike.Rigidbody.angularVelocity = Vector3.zero;
        }

        if (DBfreezeYRotationOnCarCollision)
        {
            bike.Rigidbody.constraints = RigidbodyConstraints.None;
        }
    }
}
