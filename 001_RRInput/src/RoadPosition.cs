using System;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// RoadPosition holds a few tidbits of information, in particular a pair of nodes which the car is straddling along a road.
/// <para/> There can be multiple nodes between these two; the cars can't just fly straight through them all in just a few steps.
/// </summary>
public partial class RoadPosition : IComparable<RoadPosition>
{
	// The road positions keeps track of its nodes in a circular-queue-esque sort of way.
	// It can be used with lane-changes and overtakes.
	public RoadPosition(RoadNode[] roadNodes)
		: this(1, 0, Vector3.zero, roadNodes)
	{

	}

	public RoadPosition(int nextNodeIndex, int prevNodeIndex, Vector3 worldPosition, RoadNode[] roadNodes)
	{
		if (roadNodes == null)
		{
			PDLogger.LogError("roadNodes list is null");
			RRUtility.ErrorPause();
		}

		this.roadNodes = roadNodes;
		RoadNodes = Array.AsReadOnly(roadNodes);
		WorldPosition = worldPosition;
		SqrDistanceToNextNode = float.MaxValue;

		SetNodes(nextNodeIndex, prevNodeIndex);
	}

	public int NextNodeIndex { get; private set; }
	public int PrevNodeIndex { get; private set; }
	public Vector3 NextNodePosition { get; private set; }
	public Vector3 PrevNodePosition { get; private set; }
	public Vector3 RoadDirection { get; private set; }
	public Vector3 WorldPosition { get; private set; }
	public Vector3 ProjectedPosition { get; private set; }
	public float SqrDistanceToNextNode { get; private set; }

	public void SetNodes(int nextNodeIndex, int prevNodeIndex)
	{
		// Hack: This is called once when the cars are loaded.

		if (roadNodes.Length <= nextNodeIndex)
		{
			// Hack: This is here to fix the off-by-one-node in the 3D viewer mode
			return;
		}

		PrevNodeIndex = prevNodeIndex;
		NextNodeIndex = nextNodeIndex;
		NextNodePosition = roadNodes[nextNodeIndex].position;
		PrevNodePosition = roadNodes[prevNodeIndex].position;
		RoadDirection = NextNodePosition - PrevNodePosition;
	}

	/// <summary>
	/// Update the nodes and find the closest line segment in front of us.
	/// </summary>
	/// <param name="worldPosition"></param>
	/// <param name="facingDirection"></param>
	/// <param name="closestNodeIndex">If it's less than zero or above the roadNodes.Length, then we either have to clamp or rollover.</param>
	public void UpdatePosition(Vector3 worldPosition, Vector3 facingDirection, int closestNodeIndex, bool isThereAnAIBikeController = false, AIBikeController aiBikeController = null)
	{
		// Clamp
		if (closestNodeIndex >= roadNodes.Length - 1)
		{
			// We're on the final line.
			closestNodeIndex = roadNodes.Length - 2;
		}
		else if (closestNodeIndex < 0)
		{
			// We're behind the starting point.
			closestNodeIndex = 0;
		}

		int nextNodeIndex = closestNodeIndex + 1;
		int prevNodeIndex = closestNodeIndex;
		RoadNode prev = roadNodes[prevNodeIndex];
		RoadNode next = roadNodes[nextNodeIndex];

		SetNodes(nextNodeIndex, prevNodeIndex);

		if (isThereAnAIBikeController)
		{

            if(!aiBikeController.IsDrivingOnAlternateRoute && !aiBikeController.Actor.IsPlayer)
            {
                aiBikeController.roadNodeBehindBikeIndexRouteRiderWillTake = prevNodeIndex;
                aiBikeController.roadNodeBehindBikeRouteRiderWillTake = prev.position;

                aiBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake = nextNodeIndex;
                aiBikeController.roadNodeInFrontOfBikeRouteRiderWillTake = next.position;

                RoadDirection = next.position - prev.position;
            }

		}
		else
		{

			Vector3 prevVec = prev.position - worldPosition;
			RoadDirection = next.position - prev.position;

			if (Vector3.Angle(prevVec, RoadDirection) <= 90 && prevNodeIndex > 0)
			{
				// We've passed the prev node, step back.
				// This is a hack, since we assume that we haven't passed more than one node.
				nextNodeIndex--;
				prevNodeIndex--;
				prev = roadNodes[prevNodeIndex];
				next = roadNodes[nextNodeIndex];

				RoadDirection = next.position - prev.position;
			}

			// Check the direction we're facing, flip the polarity of the nodes if necessary
			if (Vector3.Angle(facingDirection, RoadDirection) > 90)
			{
				// We need to flip it; prev and next cannot be references
				int tmp = nextNodeIndex;
				nextNodeIndex = prevNodeIndex;
				prevNodeIndex = tmp;
			}

			SetNodes(nextNodeIndex, prevNodeIndex);
		}


        Vector3 nextNodeVec = worldPosition - NextNodePosition;

        var p = Vector3.Project(nextNodeVec, RoadDirection);
        SqrDistanceToNextNode = p.sqrMagnitude;
        ProjectedPosition = p + (Vector3)NextNodePosition;


		WorldPosition = worldPosition;
	}

	public override string ToString()
	{
		return $"Next: {NextNodeIndex}, Prev: {PrevNodeIndex}, Pos: {WorldPosition}";
	}

	/// <summary>
	/// Order in descending order of road sector, ascending order of projected position.
	/// </summary>
	public int CompareTo(RoadPosition other)
	{
		if (this == other)
		{
			return 0;
		}

		if (NextNodeIndex > other.NextNodeIndex)
		{
			return -1;
		}

		if (NextNodeIndex < other.NextNodeIndex)
		{
			return 1;
		}

		if (SqrDistanceToNextNode < other.SqrDistanceToNextNode)
		{
			return -1;
		}

		if (SqrDistanceToNextNode > other.SqrDistanceToNextNode)
		{
			return 1;
		}

		return 0;
	}

	public static bool operator >(RoadPosition lhs, RoadPosition rhs)
	{
		return lhs.CompareTo(rhs) < 0;
	}

	public static bool operator <(RoadPosition lhs, RoadPosition rhs)
	{
		return lhs.CompareTo(rhs) > 0;
	}

	public void OnGUI(string label)
	{
		GUILayout.BeginVertical("box");
		GUILayout.Label(label);
		GUILayout.Label($"NextNodeIndex: {NextNodeIndex}");
		GUILayout.Label($"PrevNodeIndex: {PrevNodeIndex}");
		GUILayout.Label($"NextNodePosition: {NextNodePosition}");
		GUILayout.Label($"PrevNodePosition: {PrevNodePosition}");
		GUILayout.Label("WorldPosition: " + WorldPosition.ToString("0.00000"));
		GUILayout.Label("ProjectedPosition: " + ProjectedPosition.ToString("0.00000"));
		GUILayout.Label($"SqrDistanceToNextNode: {SqrDistanceToNextNode}");
		GUILayout.Label($"Current Physics Step: {Time.fixedTime / Time.fixedDeltaTime}");
		GUILayout.EndVertical();
	}

	public void OnDrawGizmos(bool isPlayer)
	{
		Gizmos.color = isPlayer ? Color.green : Color.red;
		Gizmos.DrawSphere(WorldPosition, 0.5f);
		Gizmos.DrawSphere(ProjectedPosition, 0.2f);
		Gizmos.DrawLine(WorldPosition, ProjectedPosition);
	}
}
