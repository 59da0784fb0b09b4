// Stand-in for the Mathfx helper in the A* Pathfinding namespace (Pathfinding.Mathfx) with the road-distance
// function the game's AI calls: the distance from a point to the road's centre line through two road nodes.
using UnityEngine;

namespace Pathfinding
{
	public static class Mathfx
	{
		// Returns the distance from position to the line through prevNode and nextNode; directionToRoadCenter
		// becomes the unit vector from position towards the nearest point of that line (unchanged when on it).
		public static float getDistanceFromRoadCenter(Vector3 prevNode, Vector3 nextNode, Vector3 position, ref Vector3 directionToRoadCenter)
		{
			Vector3 along = nextNode - prevNode;
			float lengthSquared = Vector3.Dot(along, along);
			Vector3 nearest = lengthSquared > 0f ? prevNode + along * (Vector3.Dot(position - prevNode, along) / lengthSquared) : prevNode;
			Vector3 toCenter = nearest - position;
			float distance = toCenter.magnitude;
			if (distance > 0f)
				directionToRoadCenter = toCenter / distance;
			return distance;
		}
	}
}
