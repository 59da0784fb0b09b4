/*
 * Moves a practice target. While bMoveBackAndForth is set, Update slides an offset between
 * StartBackAndForthPoint and EndBackAndForthPoint and places the target at its starting position
 * plus that offset. After PlayerEnteredTrigger, FixedUpdate instead keeps the target at its
 * entry-time distance from PlayerToFollow, still adding the offset when moving. TargetShot stops
 * both motions.
 */
using UnityEngine;

public partial class MovingPracticeTargetScript : MonoBehaviour
{


	bool bCurrentlyFollowPlayer;
	bool bShotDead;
	public Transform PlayerToFollow;
	public bool bAppearOnTrigger;
	public bool bMoveBackAndForth;
	bool bMovingTowardEndPoint = true;
	public float MoveBackAndForthSpeed = 10f;
	public bool bFollowPlayerOnTrigger = true;

	// Use this for initialization
	void Start ()
	{


		if (bMoveBackAndForth) {

			// The offset starts at zero, not at StartBackAndForthPoint, so the first leg heads
			// straight for the end point.
			currentBackAndForthPos = new Vector3 (0, 0, 0);
			StartingWorldPosition = transform.position;

		}

	}

	// Update is called once per frame
	void Update ()
	{
	
		if (bMoveBackAndForth) {

			SetBackAndForthRelativePosition ();




			if (!bCurrentlyFollowPlayer) {

				NonFollowMovement ();

			}
		}

	}

	void FixedUpdate ()
	{
	
		if (bCurrentlyFollowPlayer) {

			PlayerFollowMovement();

		}

	}



	public void PlayerEnteredTrigger ()
	{

		// Following does not start while the sibling PracticeTargetScript reports a recent hit.
		if (bFollowPlayerOnTrigger && !GetComponent<PracticeTargetScript> ().DidTargetHit) {
		
			bCurrentlyFollowPlayer = true;

			if (bMoveBackAndForth) {
			
				// Measured from the start position rather than the current one, so the
				// back-and-forth offset added in PlayerFollowMovement is not counted twice.
				StartingVectorToPlayer = StartingWorldPosition - PlayerToFollow.position;

			} else {
			
				StartingVectorToPlayer = transform.position - PlayerToFollow.position;
			
			}
		
		}
	
	}

	public void TargetShot ()
	{
		
		bMoveBackAndForth = false;
		bCurrentlyFollowPlayer = false;

	}

	void SetBackAndForthRelativePosition ()
	{


		if(bMovingTowardEndPoint)
		{
			// Moves at MoveBackAndForthSpeed units per second; for example, a speed of 10 at 0.02
			// s per frame gives 0.2 units a frame.
			currentBackAndForthPos = Vector3.MoveTowards(currentBackAndForthPos,EndBackAndForthPoint,Time.deltaTime * MoveBackAndForthSpeed);

			// Turns around once within one unit of the end point rather than exactly on it.
			if (Vector3.Distance (currentBackAndForthPos, EndBackAndForthPoint) < 1)
			{
			
				bMovingTowardEndPoint = false;
			}


		}
		else
		{
			currentBackAndForthPos = Vector3.MoveTowards(currentBackAndForthPos,StartBackAndForthPoint,Time.deltaTime * MoveBackAndForthSpeed);

			if (Vector3.Distance (currentBackAndForthPos, StartBackAndForthPoint) < 1)
			{

				bMovingTowardEndPoint = true;
			}

		}



	
	}

	void NonFollowMovement ()
	{
		transform.position = StartingWorldPosition + currentBackAndForthPos;
	}

	void PlayerFollowMovement ()
	{

		if (!bMoveBackAndForth) {
		
			transform.position = PlayerToFollow.position + StartingVectorToPlayer;

		} else {
		
			transform.position = PlayerToFollow.position + StartingVectorToPlayer + currentBackAndForthPos;
		
		}
	
	}


}
