/*
 * Holds a log truck's logs kinematically on the truck and sets them loose when the health-tracked
 * door piece breaks off. Initialization freezes every log. When the door falls, the door gets
 * physics and a shove, and each log is unparented, made dynamic and handed to its auto-cull
 * coroutine. Two coroutines then follow: one parks the door later, and one pushes the logs
 * backward if the truck is moving.
 */
using UnityEngine;
using System.Collections;

public class LogHolderHealthTracker : CarPartHealthTracker {

	const float DurationThatWePushLogsOffTruck = 4f;
	const float LogPushBackForce = 35f;

	[Tooltip("These logs will go from kinematic to full rigidbody when this piece of the truck breaks off")]
	[SerializeField]
	LogController[] logs;

	protected override bool AttemptRRInitializeHealthTracker (RRParticipant participant)
	{
		if (!base.AttemptRRInitializeHealthTracker (participant))
			return false;
		
		// Kinematic with no interpolation so the logs ride rigidly with the truck. A log without a
		// Rigidbody warns and pauses, but initialization still returns true.
		for (int i = 0; i < logs.Length; i++) {
			Rigidbody rb = logs [i].GetComponent<Rigidbody> ();
			if (rb != null) {
				rb.isKinematic = true;
				rb.interpolation = RigidbodyInterpolation.None;
			} else {
				Debug.LogWarning ("Asset-One of your logs in the log truck does not have a rigidbody!", gameObject);
				RRUtility.ErrorPause ();
			}
		}
		return true;
	}


	protected override void MakeAssociatedDamagedMeshFallOff(){
		// Sampled before the door is detached so the falling door and logs inherit the truck's
		// current motion instead of starting at rest.
		Vector3 lastHopefulVelocity = carRigidbody.velocity;

		//Self
		damagedMesh.transform.parent = null;
		damagedMesh.GetComponent<Collider>().enabled = true;
		damagedMeshRigidbody.isKinematic = false;
		damagedMesh.layer = RRUtility.GetHighestSetBit((int)BradaNo.Tools.Manager<RRTrafficManager>.Instance.DamageLayer);
		BradaNo.Tools.Manager<RRTrafficManager>.Instance.activeCarMeshList.Add (damagedMesh);
		damagedMeshRigidbody.GetComponent <DamagedCarPart>().enabled = true;
		damagedMeshRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		damagedMeshRigidbody.velocity = lastHopefulVelocity;

		damagedMeshRigidbody.AddTorque (Random.onUnitSphere * 7f, ForceMode.VelocityChange); 
		// Adds a random spin and a 5 m/s kick directly away from the truck's center so the door
		// clears the body.
		damagedMeshRigidbody.AddForce ((transform.position - carRigidbody.position).normalized * 5f, ForceMode.VelocityChange);

		//Other
		ReleaseTheLogs();
	}


	void ReleaseTheLogs(){
		Vector3 lastHopefulVelocity = carRigidbody.velocity;

		for (int i = 0; i < logs.Length; i++) {
			logs [i].ReleasedFromLogTruck ();
			logs[i].transform.parent = null;
			Rigidbody rb = logs [i].GetComponent<Rigidbody> ();
			rb.isKinematic = false;
			rb.interpolation = RigidbodyInterpolation.Interpolate;
			rb.velocity = lastHopefulVelocity;
		}

		StartCoroutine (WaitAndCleanUpLogDoor ());
		// Only above 3 m/s. A slower truck just lets the logs drop with the velocity copied above.
		if (carRigidbody.velocity.magnitude > 3f) {
			StartCoroutine (SlowlyPushLogsOffTruck ());
		}

	}

	IEnumerator WaitAndCleanUpLogDoor(){
		yield return new WaitForSeconds (8f); //arbitrary time where we assume logs are not intersecting

		damagedMesh.GetComponent<Collider>().enabled = false;
		damagedMeshRigidbody.isKinematic = true;
	}

	/// <summary>
	/// Relatively hacky...
	/// </summary>
	IEnumerator SlowlyPushLogsOffTruck(){
		Transform truckTrans = carRigidbody.transform;
		float startTime = Time.time;
		Rigidbody[] logRigidbodies = new Rigidbody[logs.Length];
		for (int i = 0; i < logs.Length; i++) {
			logRigidbodies [i] = logs [i].GetComponent<Rigidbody>();
		}
			
		// Runs every physics step for 4 seconds and rereads the truck's backward axis each step,
		// so the push follows turns. Acceleration mode applies 35 m/s² whatever each log's mass.
		while (Time.time < startTime + DurationThatWePushLogsOffTruck) {
			Vector3 dir = -truckTrans.forward;
			for (int i = 0; i < logRigidbodies.Length; i++) {
				if (logRigidbodies [i] != null) {
					logRigidbodies [i].AddForce (dir * LogPushBackForce, ForceMode.Acceleration);

				}
			}
			yield return new WaitForFixedUpdate ();
		}
	}
		
}
