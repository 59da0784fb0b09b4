using BradaNo.Tools;
using UnityEngine;


[System.Serializable]
public class AlternatePathData : RoadData
{
	public enum PathDirection
	{
		BothDirections,
		ForwardOnly,
		ReverseOnly
	}

	public RoadPlacement startPoint = new RoadPlacement();
	public RoadPlacement endPoint = new RoadPlacement();
	public PathDirection direction = PathDirection.BothDirections;

	[System.NonSerialized] // Because RoadData is serializable, and letting Unity serialize the targetRoad is unnecessary and would auto-serialize the whole road environment!
	public RoadData targetRoad;

	public override bool ValidateAbleToGenerateNodes( Object context)
	{
		startPoint.Set(targetRoad, context);
		startPoint.restrictToRoad = true;
		endPoint.Set(targetRoad, context);
		endPoint.restrictToRoad = true; // We've already written logic to make sure that the ends of alt roads are always on the main road. So we don't even need an alternate function for this.

		if (!base.ValidateAbleToGenerateNodes(context))
			return false;

		if (endPoint.nodeIndex - startPoint.nodeIndex < 3)
		{
			Debug.LogErrorFormat(context, "End node must be at least 3 nodes past the start node.\nStart: {0}, End: {1}, Road: '{2}', Object: '{3}'.", startPoint.nodeIndex, endPoint.nodeIndex, roadName, context.NullSafeName());
			return false;
		}

		if(startPoint.nodeIndex >= targetRoad.nodes.Length)
		{
			Debug.LogErrorFormat(context, "Start node is out of range.\nStart: {0}, Road: '{1}', Object: '{2}'.", startPoint.nodeIndex, roadName, context.NullSafeName());
			return false;
		}

		if(endPoint.nodeIndex >= targetRoad.nodes.Length)
		{
			Debug.LogErrorFormat(context, "End node is out of range.\nEnd: {0}, Road: '{1}', Object: '{2}'.", endPoint.nodeIndex, roadName, context.NullSafeName());
			return false;
		}

		return true;
	}

	protected override bool GenerateMarkerPositions(Object context)
	{
		// The marker positions hold the child markers in the middle, with two generated positions at each end
		// (the start/end points and one point a few nodes in from each of them).
		System.Array.Resize(ref markerPositions, markersParent.childCount + 4);

		// Copy the child markers' positions, leaving the first two slots for the start.
		for(int markerIndex = 0; markerIndex < markersParent.childCount; markerIndex++)
		{
			markerPositions[markerIndex+2] = markersParent.GetChild(markerIndex).position;
		}

		int distanceFromStart = 4;

		// Add 2nd node position (call it node 0)
		markerPositions[0] = startPoint.worldPlacement.position;

		// Add first middle point at a node distance of distanceFromStart
		int nodeIndex = Mathf.Clamp(startPoint.nodeIndex + distanceFromStart, startPoint.nodeIndex, Mathf.Max(startPoint.nodeIndex, 1, endPoint.nodeIndex - distanceFromStart - 1));
		RoadPlacement placement = new RoadPlacement(startPoint.targetRoad, nodeIndex, startPoint.laneIndex, context);
		markerPositions[1] = placement.worldPlacement.position;

		// Add one just BEFORE the second to last node position
		nodeIndex = Mathf.Clamp(endPoint.nodeIndex - distanceFromStart, Mathf.Min(endPoint.nodeIndex - 1, startPoint.nodeIndex + distanceFromStart + 1), endPoint.nodeIndex);
		placement = new RoadPlacement(endPoint.targetRoad, nodeIndex, endPoint.laneIndex, context);
		markerPositions[markerPositions.Length - 2] = placement.worldPlacement.position;

		// Add second to last node position (call it node N-1)
		markerPositions[markerPositions.Length - 1] = endPoint.worldPlacement.position;

		return true;
	}
}
