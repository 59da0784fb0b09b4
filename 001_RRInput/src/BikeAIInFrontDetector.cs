using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Responsible for maintaining a list of AI bikes in range of ai in front behind them
/// </summary>
public class BikeAIInFrontDetector : MonoBehaviour
{
    public List<RRBike> AIBikesInRange = new List<RRBike>();

    private void Start()
    {
        //If this is an online game abort, this script is not needed
        if (OnlineMultiplayerController.onlineModeOn)
        {
            Destroy(this);
            return;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        RRBike colliderRRBike = other.GetComponent<RRBike>();

        //If they're not an ai biker, we don't care about this detection
        if (colliderRRBike != null && colliderRRBike.AssociatedActor.GetComponent<TAGPlayer>() == null)
        {
            AIBikesInRange.Add(colliderRRBike);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        RRBike colliderRRBike = other.GetComponent<RRBike>();

        if (colliderRRBike != null)
        {
            AIBikesInRange.Remove(colliderRRBike);
        }
    }

    private void OnDisable()
    {
        AIBikesInRange.Clear();
    }

    /// <summary>
    /// Deactuates this script
    /// </summary>
    public void RRDeactuate()
    {
        AIBikesInRange.Clear();
    }
}
