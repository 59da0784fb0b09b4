/*
 * Marks AI bikes as being in a nitro zone and turns off their rubberbanding while they are inside,
 * provided they enter below a speed threshold. Occupancy is tracked by bike instance ID in a
 * static list that every zone of this type shares.
 */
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
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			// Remove drops only one occurrence, so a bike inside overlapping zones stays listed
			// until it has left all of them; the flags reset only after the last exit.
			AINitroTriggerZone.whoIsInThisZone.Remove(bike.GetInstanceID());
			if (!AINitroTriggerZone.whoIsInThisZone.Contains(bike.GetInstanceID()))
			{
				bike.AIBikeController.inNitroZone = false;
				bike.AIBikeController.applyRubberbanding = true;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			// The ID is added whatever the speed, but the flags are set only below the threshold.
			// With the default of 77, a bike entering at 80 is counted but gets no nitro state.
			AINitroTriggerZone.whoIsInThisZone.Add(bike.GetInstanceID());
			if (bike.ForwardSpeed < this.TriggerNitroWhenForwardSpeedIsBelowThisAmount)
			{
				bike.AIBikeController.inNitroZone = true;
				bike.AIBikeController.applyRubberbanding = false;
			}
		}
	}

	[SerializeField]
	private float TriggerNitroWhenForwardSpeedIsBelowThisAmount = 77f;

	private static List<int> whoIsInThisZone = new List<int>();
}
