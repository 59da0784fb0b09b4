using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// For scripting the knockout achievement, we need to also know if our PERRY has another enemy bike alongside him/her while running the road.
/// This script shall be put on Perry and we shall have another TagRadius (Adjacent Bike Detector Trigger) collider somewhere around the bike.
/// </summary>
public class AdjacentRRBikeDetector : MonoBehaviour
{
    public List<RRBike> listOfBikesInTriggerZone = new List<RRBike> ();
    void OnTriggerEnter(Collider other)
    {
        RRBike rrBike = other.GetComponent<RRBike> ();
        if (rrBike != null)
        {
            rrBike.BikeCrashed += BikeScript_BikeCrashed;
            listOfBikesInTriggerZone.Add (rrBike);
        }
    }

    void OnTriggerExit(Collider other)
    {
        RRBike rrBike = other.GetComponent<RRBike> ();
        if (rrBike != null && listOfBikesInTriggerZone.Contains (rrBike))
        {
            listOfBikesInTriggerZone.Remove (rrBike);
            rrBike.BikeCrashed -= BikeScript_BikeCrashed;
        }
    }

    void BikeScript_BikeCrashed(RRBike rrBike)
    {
        if (rrBike != null && listOfBikesInTriggerZone.Contains (rrBike))
        {
            listOfBikesInTriggerZone.Remove (rrBike);
            rrBike.BikeCrashed -= BikeScript_BikeCrashed;
        }
    }
}
