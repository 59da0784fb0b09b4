/*
 * When the player's bike enters this trigger, it actuates the assigned participant and then
 * disables itself.
 */
using UnityEngine;

public class ActivateParticipantZone : MonoBehaviour
{
    public RRParticipant ParticpantToActivate;
    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<TAGBike>() != null && other.GetComponent<RRActorUnchangingElements>().actor.IsPlayer)
        {
            ParticpantToActivate.RRActuateParticipant();
            // Deactivating the zone keeps the participant from being actuated twice.
            gameObject.SetActive(false);
        }
    }
}
