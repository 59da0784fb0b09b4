/*
 * Changes the road radius that AI bikes use while they are inside this zone, and gives them back
 * the main road's base width when they leave. Bike instance IDs go into a static list shared by
 * every zone of this type; while an ID remains, exit leaves the current radius in place.
 */
using System;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

public class RadiusChangeTriggerZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(1f, 0f, 0f, 0.3f);
		}
	}

	private void Start()
	{
		// The main road's base width captured here is the radius bikes get back on exit.
		this.roadRadius = Manager<RRSceneManager>.Instance.mainRoad.baseRoadWidth;
	}

	private void OnTriggerExit(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			RadiusChangeTriggerZone.whoIsInThisZone.Remove(bike.GetInstanceID());
			if (!RadiusChangeTriggerZone.whoIsInThisZone.Contains(bike.GetInstanceID()))
			{
				// The radius is restored only once this bike's ID is no longer listed by any zone
				// of this type.
				bike.AIBikeController.RecalculateRoadRadius(this.roadRadius, this.forceRadiusChangeOnAllPaths);
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			RadiusChangeTriggerZone.whoIsInThisZone.Add(bike.GetInstanceID());
			bike.AIBikeController.RecalculateRoadRadius(this.Radius, this.forceRadiusChangeOnAllPaths);
		}
	}

	[TooltipAttribute("When true, will force radius change on AI no matter what.  By default, this will only effect alternate paths.")]
	[SerializeField]
	private bool forceRadiusChangeOnAllPaths;

	private float roadRadius;

	public float Radius = 10f;

	private static List<int> whoIsInThisZone = new List<int>();
}
