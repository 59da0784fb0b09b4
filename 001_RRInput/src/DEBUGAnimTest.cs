using UnityEngine;

/// <summary>
/// Debug helper on an actor: plays the rider's kick animations from the keypad (minus: left, plus: right) to
/// check them without a fight.
/// </summary>
public class DEBUGAnimTest : MonoBehaviour
{
	private RRActor thisActor;

	void Start ()
	{
		thisActor = gameObject.GetComponent<RRActor>();
	}

	void Update ()
	{
		if (thisActor == null || thisActor.RiderAnim == null)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			Debug.Log("ANIM TEST: kick left");
			thisActor.RiderAnim.KickLeft();
		}
		else if (Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			Debug.Log("ANIM TEST: kick right");
			thisActor.RiderAnim.KickRight();
		}
	}
}
