using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Placed in a scene for a mission that replaces the main road: its mesh, width, lanes and traffic lanes take the
/// place of the main road's while that mission runs (see RRMission.mainRoadReplacement).
/// </summary>
public class MainRoadReplacement : MonoBehaviour
{
    [Tooltip("The road mesh shown instead of the main road's.")]
    public GameObject roadMeshObject;

    [Range(0, 20)]
    [Tooltip("The normal width of the replacement road.")]
    public float baseRoadWidth;
    public float[] leftLaneOffsets = new float[0];
    public float[] rightLaneOffsets = new float[0];

    [Tooltip("OPTIONAL: Override what lanes traffic will use.  -1 means no min/max.")]
    public IntRange trafficLaneRangeOverride = new IntRange(-1, -1);
}
