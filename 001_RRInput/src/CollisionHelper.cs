/*
 * Gives a loose rigidbody prop one reaction to being hit by a bike or a TAGVehicle. On the first
 * such collision it frees its constraints and takes 1.1 times the hitter's velocity, and for a
 * player's bike it also shakes that player's camera. If Update ever sees the body as kinematic,
 * the component disables itself and freezes X and Z rotation instead.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CollisionHelper : MonoBehaviour
{
    private const float CameraShakeAmount = 0.07f;

    private Rigidbody thisRigidbody;
    bool first = true;

    private void Awake()
    {
        thisRigidbody = GetComponent<Rigidbody>();
        enabled = true;
    }

    private void Update()
    {
        // Once the body is kinematic, the component stops for good: first is cleared and only X
        // and Z rotation are frozen, leaving Y free.
        if (thisRigidbody.isKinematic)
        {
            enabled = false;
            first = false;
            thisRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Unity delivers collision messages even to disabled components, so the flag is checked
        // here by hand.
        if (!enabled)
		{
			return;
		}

        if (first && !thisRigidbody.isKinematic && collision.rigidbody)
        {
            RRBike rrBike = collision.rigidbody.GetComponent<RRBike>();
            if (rrBike != null)
            {
                if (rrBike.AssociatedActor.IsPlayer)
                {
                    CameraShakeScriptNoCoroutines cameraShake = rrBike.AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;
                    if (cameraShake != null)
                    {
                        cameraShake.DoShakeSimple(5, Vector3.one, CameraShakeAmount, 67.3f, 0.4f);
                    }
                }
            }
            else if (!collision.rigidbody.GetComponent<TAGVehicle>())
            {
                // Anything other than a bike or a TAGVehicle is ignored and does not use up the
                // single reaction.
                return;
            }

            thisRigidbody.constraints = RigidbodyConstraints.None;
            // For example, a hitter moving at (10, 0, 0) sends this body off at (11, 0, 0).
            thisRigidbody.velocity = collision.rigidbody.velocity * 1.1f;
            first = false;
            enabled = true;
        }
    }
}
