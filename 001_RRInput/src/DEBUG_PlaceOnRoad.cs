/*
 * Whenever inspector values change, recomputes the road placement and copies its world position
 * and rotation onto this transform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DEBUG_PlaceOnRoad : MonoBehaviour {
    public RoadPlacement roadPlacement;

    void OnValidate()
    {
        roadPlacement.UpdateWorldPlacement(this);
        var ting = roadPlacement.worldPlacement;
        transform.position = ting.position;
        transform.rotation = ting.rotation;
    }
}
