using UnityEngine;

// The part of RoadPlacement that its other piece and its users read: the world position and rotation it works out, and the node it sits on.
public partial class RoadPlacement
{
	// Set by UpdateWorldPlacement from the road, node and lane.
	[HideInInspector]
	public WorldPlacement worldPlacement;

	/// <summary>
	/// Gets the road node this placement sits on, counted from the far end on a reversed road as UpdateWorldPlacement does.
	/// Returns false (and a default node) when the placement doesn't validate.
	/// </summary>
	public bool GetRoadNode(out RoadNode node, UnityEngine.Object context)
	{
		if (!Validate(context))
		{
			node = default(RoadNode);
			return false;
		}

		int index = targetRoad.isReversed && !ignoreReversedRoad ? targetRoad.nodes.Length - nodeIndex - 1 : nodeIndex;
		node = targetRoad.nodes[index];
		return true;
	}
}
