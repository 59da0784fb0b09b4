/*
 * Tells non-advanced AI cars entering this trigger to pull over; cars with an advanced AI
 * controller are left alone.
 */
using UnityEngine;

public class TrafficPullOverZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get { return new Color(0f, 0f, 250f, 0.3f); }
	}

	void OnTriggerEnter(Collider other) {
		RRCarReferences c = other.transform.GetComponent<RRCarReferences>();
		if(c != null && c.RRCar.AIController != null && !(c.RRCar.AIController is RRAdvancedCarAIController)){
			c.RRCar.AIController.shouldIPullOverIfIAmANonAdvancedCar = true;
		}
	}
}
