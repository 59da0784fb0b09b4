/*
 * Sets the AI controller's kicking-zone flag on any bike that enters and clears it on exit.
 * Overlaps are not counted, so leaving any one zone clears the flag.
 */
using UnityEngine;

public class KickZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(1f, 0f, 0f, 0.3f);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			bike.AIBikeController.IsAIInKickingZone = false;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			bike.AIBikeController.IsAIInKickingZone = true;
		}
	}
}
