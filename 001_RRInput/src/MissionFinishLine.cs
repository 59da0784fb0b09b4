using UnityEngine;

/// <summary>
/// The finish line a mission puts at its end point: it holds the mission's end zone and stretches it across the road.
/// </summary>
public class MissionFinishLine : MonoBehaviour
{
    public MissionEndZone endZone;

    /// <summary>
    /// Widens the end zone to span every lane of <paramref name="road"/>, outer lane edge to outer lane edge.
    /// </summary>
    public void ScaleToRoad(RoadData road)
    {
        if (endZone == null || road == null)
        {
            return;
        }

        int leftmostLane = road.leftLaneOffsets.Length;
        int rightmostLane = road.rightLaneOffsets.Length > 0 ? road.NumberOfLanes : 0;
        float leftEdge = road.GetLaneOffsetSigned(leftmostLane, this) - road.GetLaneWidth(leftmostLane, this) * 0.5f;
        float rightEdge = road.GetLaneOffsetSigned(rightmostLane, this) + road.GetLaneWidth(rightmostLane, this) * 0.5f;

        Transform zone = endZone.transform;
        Vector3 scale = zone.localScale;
        zone.localScale = new Vector3(Mathf.Max(rightEdge - leftEdge, road.baseRoadWidth), scale.y, scale.z);
        zone.localPosition = new Vector3((leftEdge + rightEdge) * 0.5f, zone.localPosition.y, zone.localPosition.z);
    }
}
