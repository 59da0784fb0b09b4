using UnityEngine;

// The part of MultiIndicator that its other piece uses: the indicators' scale before any scaling with camera distance.
public partial class MultiIndicator : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Scale of each indicator before it is scaled with its distance from the camera")]
    private Vector3 IndicatorStandardScale;
}
