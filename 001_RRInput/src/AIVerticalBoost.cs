using UnityEngine;

public class AIVerticalBoost : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(1f, 1f, 0f, 0.3f);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		RRBike component = other.transform.GetComponent<RRBike>();
		if (component != null)
		{
			component.AIBikeController.IsAIInFloatingZone = false;
			if (!component.AssociatedActor.IsPlayer && component.AssociatedActor.jumpJets != null)
			{
				component.AssociatedActor.jumpJets.DisableAIJumpJets();
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike component = other.transform.GetComponent<RRBike>();
		if (component != null && component.IsRRBikeRRActuated && component.ForwardSpeed < this.TriggerFloatWhenForwardSpeedIsBelowThisAmount && (component.momentWhenKickedLast == 0f || Time.time > component.momentWhenKickedLast + 3.5f))
		{
			component.AIBikeController.IsAIInFloatingZone = true;
			component.AIBikeController.AIFloatZoneMaxFallSpeed = this.MaxFallSpeedInFloatZone;
			if (!component.AssociatedActor.IsPlayer && component.AssociatedActor.jumpJets != null)
			{
				component.AssociatedActor.jumpJets.PlayAIJumpJets();
			}
		}
	}

	[SerializeField]
	private float MaxFallSpeedInFloatZone = -1f;

	[SerializeField]
	private float TriggerFloatWhenForwardSpeedIsBelowThisAmount = 70f;
}
