/*
 * Starts a 0.3-second push on any bike that enters. The coroutine runs on this zone, so disabling
 * the zone stops it.
 */
using UnityEngine;

public class BoostZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(0.4f, 0f, 1f, 0.3f);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			base.StartCoroutine(bike.BoostZonePush(0.3f));
		}
	}
}
