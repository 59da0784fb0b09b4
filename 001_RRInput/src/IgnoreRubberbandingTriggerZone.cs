/*
 * Turns off rubberbanding for bikes that enter below a speed threshold and turns it back on when
 * they leave. Bike instance IDs go into a static list shared by all zones of this type, so
 * rubberbanding stays off until the bike has left every zone that counted it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class IgnoreRubberbandingTriggerZone : TriggerZone
{
	public static ReadOnlyCollection<int> WhoIsInThisZone
	{
		get
		{
			return IgnoreRubberbandingTriggerZone.whoIsInThisZone.AsReadOnly();
		}
	}

	protected override Color GizmoColor
	{
		get
		{
			return new Color(0.5f, 0f, 1f, 0.3f);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			if (IgnoreRubberbandingTriggerZone.whoIsInThisZone.Contains(bike.GetInstanceID()))
			{
				IgnoreRubberbandingTriggerZone.whoIsInThisZone.Remove(bike.GetInstanceID());
			}
			// Exit re-enables rubberbanding even for bikes that were never listed, such as ones
			// that entered too fast.
			if (!IgnoreRubberbandingTriggerZone.whoIsInThisZone.Contains(bike.GetInstanceID()))
			{
				bike.AIBikeController.applyRubberbanding = true;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		// Only slow entries are listed; with the default of 80, a bike entering at 85 is ignored.
		if (bike != null && bike.ForwardSpeed < this.TriggerIgnoreRubberbandingWhenForwardSpeedIsBelowThisAmount)
		{
			IgnoreRubberbandingTriggerZone.whoIsInThisZone.Add(bike.GetInstanceID());
			bike.AIBikeController.applyRubberbanding = false;
		}
	}

	[SerializeField]
	private float TriggerIgnoreRubberbandingWhenForwardSpeedIsBelowThisAmount = 80f;

	private static List<int> whoIsInThisZone = new List<int>();
}
