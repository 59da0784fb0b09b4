/*
 * Slows the parent car by a fixed amount when another car's collider enters this side trigger, and
 * restores that amount two seconds after any collider leaves. currentSpeedReducedAmount records
 * the applied reduction, so a slowdown is applied once and undone once.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class RRAdvancedCarAvoidanceTriggerSide : MonoBehaviour
{
	// cached components
	private RRAdvancedCar advCar;

	// tweakables
	private float amountToReduceSpeed = 40f; // RR scale -> equates to about 13% of max speed
	private float currentSpeedReducedAmount;

	private void Start()
	{
		advCar = GetComponentInParent<RRAdvancedCar>();
	}

	// when another RRAdvancedCar enters the trigger -> slow down this car unless the other car is already slowed down
	private void OnTriggerEnter(Collider other)
	{
		RRAdvancedCar otherCar = other.GetComponentInParent<RRAdvancedCar>();
		if (otherCar != null && otherCar != advCar)
		{
			RRAdvancedCarAIController adAi = advCar.thisCar.AIController as RRAdvancedCarAIController;
			RRAdvancedCarAIController otherAi = otherCar.thisCar.AIController as RRAdvancedCarAIController;

			// Skipping cars that are already slowed stops two neighbours from both braking, and
			// the zero check stops a second entry from stacking another 40.
			if (adAi != null && otherAi != null && !otherAi.IsSpeedReduced && currentSpeedReducedAmount == 0)
			{
				adAi.ReduceMaxSpeed(amountToReduceSpeed);
				currentSpeedReducedAmount = amountToReduceSpeed;
			}
		}
	}

	// resume speed even if the other car doesn't exit the trigger - ie: disabled, player down, etc.
	private void OnTriggerExit()
	{
		StartCoroutine(ResumeSpeed());
	}

	private System.Collections.IEnumerator ResumeSpeed()
	{
		yield return new WaitForSeconds(2f);
		RRAdvancedCarAIController advCarAi = advCar.thisCar.AIController as RRAdvancedCarAIController;
		if (advCarAi != null && currentSpeedReducedAmount != 0)
		{
			// Passing the stored amount negated undoes exactly what was applied (40, then -40).
			// Later coroutines find zero and do nothing.
			advCarAi.ReduceMaxSpeed(-currentSpeedReducedAmount);
			currentSpeedReducedAmount = 0;
		}
	}
}
