using UnityEngine;

//note this can't just be MonoBehaviour. The current codebase was ported from the rider-simplifier codebase, which had no namespaces. This means that bikes created in the simplifier codebase had on components named 'Bike', those created in the parent 
// RR codebase have components named 'RRBike' and those newest created in the 'theRide' codebase have components named 'TAGBike'. We make sure to only use the 'TAGBike' when necessary.
public class TAGBike : MonoBehaviour { }
