/*
 * Tracks what enters and leaves a melee-range trigger. Bikes go to the melee combat script, and
 * offline, opposing teams only. Cars tagged TAGVehicle with RRCar references have their
 * nearby-actor count raised by one on enter and lowered by one on exit.
 */
using UnityEngine;

public class KickRangeAndCarOnBikeTriggerScript : MonoBehaviour
{
    [SerializeField]
    MeleeCombatScript meleeCombatScript;

    void OnTriggerEnter (Collider other)
    {
        RRBike kickedBike = other.gameObject.GetComponent<RRBike>();
        if (kickedBike != null)
        {
            //Don't kick your team members...
            if (kickedBike.AssociatedActor.allegiance != meleeCombatScript.AssociatedActor.allegiance || OnlineMultiplayerController.onlineModeOn) 
            { meleeCombatScript.MeleeRangeTriggerEnter(other);}
        }
        else if (other.GetComponent<TAGVehicle>() != null)
        {
            RRCarReferences carReferences = other.GetComponent<RRCarReferences>();
            if (carReferences != null && carReferences.RRCar != null)
            {
                // Passes +1 with this trigger's transform; OnTriggerExit passes -1 for the same
                // car.
                carReferences.RRCar.ModifyNumberOfNearbyActors(1, transform);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<TAGBike>() != null)
        { meleeCombatScript.MeleeRangeTriggerExit(other);}
        else if (other.GetComponent<TAGVehicle>() != null)
        {
            RRCarReferences carReferences = other.GetComponent<RRCarReferences>();
            if (carReferences != null && carReferences.RRCar != null)
            {
                carReferences.RRCar.ModifyNumberOfNearbyActors(-1, transform);
            }
        }
    }

}
