// Stand-in for EasyRoads3D's road object component (RoadObjectScript, global namespace): the game only checks
// whether a road's markers sit under one.
using UnityEngine;

public class RoadObjectScript : MonoBehaviour { }
