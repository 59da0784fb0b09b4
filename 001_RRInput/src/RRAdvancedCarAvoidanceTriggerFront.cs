/*
 * When this trigger touches another advanced car, it sends its own AI car to a new lane and lowers
 * that car's top speed by 40; the reduction is handed back on trigger exit.
 */
using BradaNo.Tools;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class RRAdvancedCarAvoidanceTriggerFront : MonoBehaviour
{
    private RRAdvancedCar advCar;
    private float currentSpeedReducedAmount = 0f;
    private const float amountToReduceSpeed = 40f;
    private void Start()
    {
        advCar = GetComponentInParent<RRAdvancedCar>();
    }
    private void OnTriggerEnter(Collider other)
    {
        RRAdvancedCar otherAdvCar = other.GetComponentInParent<RRAdvancedCar>();
        if (otherAdvCar != null && otherAdvCar != advCar)
        {
            RRAdvancedCarAIController advCarController = advCar.thisCar.AIController as RRAdvancedCarAIController;
            // currentSpeedReducedAmount allows only one reduction at a time and records what to
            // give back.
            if (advCarController != null && currentSpeedReducedAmount == 0f)
            {
                //Find a new lane first
                advCarController.FindNewLane();

                //Then reduce our speed.
                advCarController.ReduceMaxSpeed(amountToReduceSpeed);
                currentSpeedReducedAmount = amountToReduceSpeed;
            }
        }
    }
    private void OnTriggerExit()
    {
        RRAdvancedCarAIController advCarController = advCar.thisCar.AIController as RRAdvancedCarAIController;
        // Any exiting collider restores the full recorded reduction.
        if (advCarController != null && currentSpeedReducedAmount > 0f)
        {
            advCarController.ReduceMaxSpeed(-currentSpeedReducedAmount);
            currentSpeedReducedAmount = 0f;
        }
    }
}
