using System;
using UnityEngine;

/// <summary>
/// A rider of online play: a garage rider with the description of what its class is good at.
/// </summary>
[Serializable]
public class OnlineRider : GarageRider
{
    [SerializeField]
    private LocalizedString riderDescription;

    /// <summary>What the rider class is good at, shown in the join menu.</summary>
    public LocalizedString RiderDescrption
    {
        get { return riderDescription; }
    }
}
