/*
 * Flies a helicopter back and forth between two waypoints while spinning its rotors each frame.
 * Start captures the waypoint positions once and hides their meshes, so moving the waypoint
 * objects afterwards has no effect. Simple movement flies straight and snaps its facing when it
 * overshoots a waypoint. Complex movement steers gradually toward the current target and switches
 * targets within 1 unit.
 */
using UnityEngine;

public partial class PrototypeHelicopterScript : MonoBehaviour {

	[Tooltip("If this is true, when we hit a waypoint, the helicopter will turn rather than instantly flipping 180 degrees")]
	public bool complexMovement;

	[Tooltip("Where the helicopter moves to when it starts")]
	public Transform wayPoint1;
	[Tooltip("Where the helicopter moves to after it hits waypoint1")]
	public Transform wayPoint2;

	private float distanceBetweenWaypoints;
	private Transform thisTrans;
	private bool movingTowardWayPoint1;


	[Tooltip("How fast the propellors will spin, in degrees per second.")]
	public float propellorSpinSpeed = 100f;
	public Transform PropellorAxisTop;
	public Transform PropellorAxisRudder;

	[Tooltip("How fast the helicopter will move toward its current goal, in meters per second")]
	public float movementSpeed = 20f;
	[Tooltip("How fast the helicopter will rotate toward its current goal, in radians per second")]
	public float RotationSpeed = 1f;

	// Use this for initialization
	void Start () {
		thisTrans = transform;
		worldSpaceWayPoint1 = wayPoint1.position;
		worldSpaceWayPoint2 = wayPoint2.position;

		// Used squared by Move as the overshoot threshold.
		distanceBetweenWaypoints = Vector3.Distance (worldSpaceWayPoint1, worldSpaceWayPoint2);


		wayPoint1.GetComponent<MeshRenderer> ().enabled = false;
		wayPoint2.GetComponent<MeshRenderer> ().enabled = false;

		movingTowardWayPoint1 = true;

		directionTowardNextWaypoint = worldSpaceWayPoint1 - transform.position;
		thisTrans.forward = directionTowardNextWaypoint;

	}	
	// Update is called once per frame
	void Update () {

		if (complexMovement) {
			// A zero speed skips movement, but the propellers still spin.
			if (movementSpeed != 0f) {
				MoveComplex ();
			}

		} else {
			if (movementSpeed != 0f) {
				Move ();
			}

		}

		SpinTopPropellor ();
		SpinRudderPropellor ();
	}


	void Move(){

		if (movingTowardWayPoint1) {
			thisTrans.position += directionTowardNextWaypoint.normalized * movementSpeed * Time.deltaTime;

			// Passing waypoint 1 is detected by being farther from waypoint 2 than the two are
			// apart. With waypoints 100 apart, the turn happens once the helicopter is over 100
			// from waypoint 2. The new direction is taken from the current position, so any
			// overshoot is corrected on the return leg.
			if ((thisTrans.position - worldSpaceWayPoint2).sqrMagnitude > distanceBetweenWaypoints * distanceBetweenWaypoints) {
				movingTowardWayPoint1 = false;
				directionTowardNextWaypoint = worldSpaceWayPoint2 - thisTrans.position;
				thisTrans.forward = directionTowardNextWaypoint;
			}

		} else {
			thisTrans.position += directionTowardNextWaypoint.normalized * movementSpeed * Time.deltaTime;

			if ((transform.position - worldSpaceWayPoint1).sqrMagnitude > distanceBetweenWaypoints * distanceBetweenWaypoints) {
				movingTowardWayPoint1 = true;
				directionTowardNextWaypoint = worldSpaceWayPoint1 - thisTrans.position;
				thisTrans.forward = directionTowardNextWaypoint;
			}
		}

	}

	void MoveComplex(){
		Vector3 directionToMoveIn;
		if (movingTowardWayPoint1) {
			directionToMoveIn = (worldSpaceWayPoint1 - thisTrans.position).normalized;

			if (Vector3.Distance (thisTrans.position, worldSpaceWayPoint1) < 1f) {
				movingTowardWayPoint1 = false;
			}
					
		} else {
			directionToMoveIn = (worldSpaceWayPoint2 - thisTrans.position).normalized;

			if (Vector3.Distance (transform.position, worldSpaceWayPoint2) < 1f) {
				movingTowardWayPoint1 = true;
			}
				
		}

		// Turns the facing at most RotationSpeed × deltaTime radians per frame, so at 1 rad/s and
		// 60 fps about 0.017 radians. Both vectors are unit length, so the result stays unit
		// length and the movement speed is unchanged.
		Vector3 directionToActuallyMoveIn = Vector3.RotateTowards (thisTrans.forward, directionToMoveIn, RotationSpeed * Time.deltaTime, 1f);
		thisTrans.forward = directionToActuallyMoveIn;

		thisTrans.position += directionToActuallyMoveIn * movementSpeed * Time.deltaTime;

	}

	void SpinTopPropellor(){
		// Rotates about local up for the top rotor and local right for the tail, since
		// Transform.Rotate defaults to local space.
		PropellorAxisTop.Rotate (Vector3.up * propellorSpinSpeed * Time.deltaTime);
	}

	void SpinRudderPropellor(){
		PropellorAxisRudder.Rotate (Vector3.right * propellorSpinSpeed * Time.deltaTime);
	}



}
