/*
 * Hides its linked target at start when bAppearOnTrigger is set; when an object tagged "Player"
 * enters, it shows the target and calls PlayerEnteredTrigger.
 */
using UnityEngine;

public class PracticeTargetTriggerScript : TriggerZone
{

	[SerializeField]
	MovingPracticeTargetScript myMovingTarget;

	void Start ()
	{
	
		if (myMovingTarget.bAppearOnTrigger) {
		
			myMovingTarget.gameObject.SetActive (false);
		
		}

	}

	void OnTriggerEnter (Collider other)
	{
	
		if (other.gameObject.tag == "Player") {
		
			if (myMovingTarget.bAppearOnTrigger) {
			
				myMovingTarget.gameObject.SetActive (true);

			}

			myMovingTarget.PlayerEnteredTrigger ();


		}

	}


}
