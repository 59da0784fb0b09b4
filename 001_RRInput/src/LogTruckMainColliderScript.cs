/*
 * Breaks a log truck's log-cage door on a hard collision. After normal collision handling, a
 * relative speed above 40 with the door assigned sends 999999 damage to the door's health tracker.
 */
using UnityEngine;

public class LogTruckMainColliderScript : CarMainColliderScript {

	private const float MinCollisionSpeedForLogRelease = 40f;

	[Tooltip("The door that holds in our logs. When this logtruck gets in a highspeed collision, we'll let the logs loose by damaging the door.")]
	[SerializeField]
	LogHolderHealthTracker logCageDoorHealthScript;

	protected override void HandleCollisions (Collision collision)
	{
		base.HandleCollisions (collision);

		if (collision.relativeVelocity.magnitude > MinCollisionSpeedForLogRelease && logCageDoorHealthScript != null) {
			logCageDoorHealthScript.DamageDealtAttempt (999999f, null, null, null);
		}
	}


}
