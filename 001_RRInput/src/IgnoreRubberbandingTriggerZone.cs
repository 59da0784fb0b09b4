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
		RRBike component = other.transform.GetComponent<RRBike>();
		if (component != null)
		{
			if (IgnoreRubberbandingTriggerZone.whoIsInThisZone.Contains(component.GetInstanceID()))
			{
				IgnoreRubberbandingTriggerZone.whoIsInThisZone.Remove(component.GetInstanceID());
			}
			if (!IgnoreRubberbandingTriggerZone.whoIsInThisZone.Contains(component.GetInstanceID()))
			{
				component.AIBikeController.applyRubberbanding = true;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike component = other.transform.GetComponent<RRBike>();
		if (component != null && component.ForwardSpeed < this.TriggerIgnoreRubberbandingWhenForwardSpeedIsBelowThisAmount)
		{
			IgnoreRubberbandingTriggerZone.whoIsInThisZone.Add(component.GetInstanceID());
			component.AIBikeController.applyRubberbanding = false;
		}
	}

	[SerializeField]
	private float TriggerIgnoreRubberbandingWhenForwardSpeedIsBelowThisAmount = 80f;

	private static List<int> whoIsInThisZone = new List<int>();
}
