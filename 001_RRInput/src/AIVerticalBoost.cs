/*
 * Puts slow, actuated bikes into a floating state with a capped fall speed while they are inside,
 * and plays jump-jet effects for non-player actors. Leaving clears the floating flag and disables
 * those jets.
 */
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
		RRBike bike = other.transform.GetComponent<RRBike>();
		if (bike != null)
		{
			bike.AIBikeController.IsAIInFloatingZone = false;
			if (!bike.AssociatedActor.IsPlayer && bike.AssociatedActor.jumpJets != null)
			{
				bike.AssociatedActor.jumpJets.DisableAIJumpJets();
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike bike = other.transform.GetComponent<RRBike>();
		// Entry is ignored for 3.5 seconds after a kick. If momentWhenKickedLast is 10, the bike
		// must enter after time 13.5; a value of 0 skips the wait.
		if (bike != null && bike.IsRRBikeRRActuated && bike.ForwardSpeed < this.TriggerFloatWhenForwardSpeedIsBelowThisAmount && (bike.momentWhenKickedLast == 0f || Time.time > bike.momentWhenKickedLast + 3.5f))
		{
			bike.AIBikeController.IsAIInFloatingZone = true;
			bike.AIBikeController.AIFloatZoneMaxFallSpeed = this.MaxFallSpeedInFloatZone;
			if (!bike.AssociatedActor.IsPlayer && bike.AssociatedActor.jumpJets != null)
			{
				bike.AssociatedActor.jumpJets.PlayAIJumpJets();
			}
		}
	}

	[SerializeField]
	private float MaxFallSpeedInFloatZone = -1f;

	[SerializeField]
	private float TriggerFloatWhenForwardSpeedIsBelowThisAmount = 70f;
}
