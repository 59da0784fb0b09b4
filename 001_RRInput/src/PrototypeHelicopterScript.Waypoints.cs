using UnityEngine;

// The part of PrototypeHelicopterScript that its other piece uses: the waypoints' world positions taken at start and the heading toward the next one.
public partial class PrototypeHelicopterScript : MonoBehaviour {
	private Vector3 worldSpaceWayPoint1;
	private Vector3 worldSpaceWayPoint2;
	private Vector3 directionTowardNextWaypoint;
}
