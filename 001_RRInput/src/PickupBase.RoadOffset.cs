using UnityEngine;

// The part of PickupBase that its other piece uses: how far above its road placement the pickup floats.
public partial class PickupBase : MonoBehaviour
{
    [Tooltip("Offset from the road placement's position to the pickup's")]
    [SerializeField] protected Vector3 RoadPlacementOffset;
}
