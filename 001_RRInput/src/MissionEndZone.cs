/*
 * Reports a rider's actor, or an advanced car, reaching this trigger to the mission the zone
 * belongs to. Riders are found through RRActorUnchangingElements, and cars through RRCarReferences
 * and its car object.
 */
using System;
using BradaNo.Tools;
using UnityEngine;

public class MissionEndZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(0.19f, 0.21f, 0.65f, 0.5f);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// CorrespondingMission is not serialized and must be assigned in code; until then, entries
		// are ignored.
		if (this.CorrespondingMission == null)
		{
			return;
		}
		RRActorUnchangingElements unchangingElements = other.transform.GetComponent<RRActorUnchangingElements>();
		if (unchangingElements != null)
		{
			this.CorrespondingMission.EndZoneReached(unchangingElements.actor);
		}
		else
		{
			RRCarReferences carReferences = other.GetComponent<RRCarReferences>();
			if (carReferences)
			{
				RRAdvancedCar advancedCar = carReferences.myCarObject.GetComponent<RRAdvancedCar>();
				if (advancedCar)
				{
					this.CorrespondingMission.EndZoneReached(advancedCar);
				}
			}
		}
	}

	[NonSerialized]
	public RRMission CorrespondingMission;
}
