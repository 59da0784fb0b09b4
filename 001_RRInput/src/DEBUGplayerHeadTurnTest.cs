/*
 * Debug tool: when the numpad divide key is pressed, it points the actor's head at a newly created
 * target behind and to the left of the bike.
 */
using UnityEngine;

public class DEBUGplayerHeadTurnTest : MonoBehaviour
{
	private RRActor thisActor;

	// Use this for initialization
	void Start ()
	{
		// RRActor must be on the same GameObject, or Update fails on the first key press.
		thisActor = gameObject.GetComponent<RRActor>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.KeypadDivide))
		{
			Debug.Log("HEAD TURN!");
			Transform throwAwayHeadTargetFacingRight = new GameObject().transform;
			Transform thisActorTransform = thisActor.UnchangingElements.transform;
			
			// The offsets use the actor's own axes: 2 units to its left (negative right), 1 up and
			// 1.24 back. The head turn therefore keeps the same relative direction whichever way
			// the bike faces.
			throwAwayHeadTargetFacingRight.position = thisActorTransform.position + (-thisActorTransform.right * 2f) + (thisActorTransform.up * 1f) - (thisActorTransform.forward * 1.24f);
			thisActor.RiderAnim.SetNewHeadRotationTarget(throwAwayHeadTargetFacingRight);
		}
	}
}
