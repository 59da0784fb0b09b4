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
		if (this.CorrespondingMission == null)
		{
			return;
		}
		RRActorUnchangingElements component = other.transform.GetComponent<RRActorUnchangingElements>();
		if (component != null)
		{
			this.CorrespondingMission.EndZoneReached(component.actor);
		}
		else
		{
			RRCarReferences component2 = other.GetComponent<RRCarReferences>();
			if (component2)
			{
				RRAdvancedCar component3 = component2.myCarObject.GetComponent<RRAdvancedCar>();
				if (component3)
				{
					this.CorrespondingMission.EndZoneReached(component3);
				}
			}
		}
	}

	[NonSerialized]
	public RRMission CorrespondingMission;
}
