using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class AINitroTriggerZone : TriggerZone
{
	public static ReadOnlyCollection<int> WhoIsInThisZone
	{
		get
		{
			return AINitroTriggerZone.whoIsInThisZone.AsReadOnly();
		}
	}

	protected override Color GizmoColor
	{
		get
		{
			return new Color(0f, 1f, 1f, 0.3f);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		RRBike component = other.transform.GetComponent<RRBike>();
		if (component != null)
		{
			AINitroTriggerZone.whoIsInThisZone.Remove(component.GetInstanceID());
			if (!AINitroTriggerZone.whoIsInThisZone.Contains(component.GetInstanceID()))
			{
				component.AIBikeController.inNitroZone = false;
				component.AIBikeController.applyRubberbanding = true;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike component = other.transform.GetComponent<RRBike>();
		if (component != null)
		{
			AINitroTriggerZone.whoIsInThisZone.Add(component.GetInstanceID());
			if (component.ForwardSpeed < this.TriggerNitroWhenForwardSpeedIsBelowThisAmount)
			{
				component.AIBikeController.inNitroZone = true;
				component.AIBikeController.applyRubberbanding = false;
			}
		}
	}

	[SerializeField]
	private float TriggerNitroWhenForwardSpeedIsBelowThisAmount = 77f;

	private static List<int> whoIsInThisZone = new List<int>();
}
