/*
 * Drives an Animator's look-at IK toward a target through a cycle of ramp up, hold, ramp down and
 * inactive. Looks start from LookAtThisForXSec, from the aggro event subscribed in OnEnable, or
 * from a debug target. Each OnAnimatorIK pass calls UpdateLookAt, which sets the IK weight from
 * timer and timeLimit and advances the state. Every state change goes through GotoState, which
 * resets the timer and picks the new timeLimit.
 */
using UnityEngine;

public class RiderLookAtScript : MonoBehaviour
{
	[SerializeField]
	private float rampTimeInSec = 0.5f;

	[SerializeField]
	private float lookAtTimeInSec = 3.0f;

	[SerializeField]
	private float aggroLookAtChance = 1.0f;

	[SerializeField]
	private float passedActorLookAtChance = 1.0f;

	[SerializeField]
	private Transform debugTarget = null;

	[SerializeField]
	private float targetYOffset = 1f;

	private Animator animator;
	private Transform myTransform;
	private Transform lookTarget;
	private float activeTime;
	private float timer;
	private float timeLimit;

	private States currentState;

	private void GotoState( States state )
	{
		currentState = state;
		StartState();
	}

	private void StartState()
	{
		timer = 0f;
		switch( currentState )
		{
			case States.Inactive:
				animator.SetLookAtWeight( 0 );
				lookTarget = null;
				break;
			case States.RampUp:
				timeLimit = rampTimeInSec;
				break;
			case States.Active:
				timeLimit = activeTime;
				break;
			case States.RampDown:
				timeLimit = rampTimeInSec;
				break;
			default:
				break;
		}
	}

	private void UpdateLookAt()
	{
		float powerLevel = 0f;

		switch( currentState )
		{
			case States.Inactive:
				powerLevel = 0f;
				break;
			case States.RampUp:
				// Weight rises linearly, e.g. rampTimeInSec 0.5 and timer 0.25 give 0.5.
				powerLevel = Mathf.Lerp( 0f, 1f, timer / timeLimit );
				break;
			case States.Active:
				powerLevel = 1f;
				break;
			case States.RampDown:
				powerLevel = Mathf.Lerp( 1f, 0f, timer / timeLimit );
				break;
			default:
				break;
		}

		// The target is put into rider-local space so z is its forward distance; a target within
		// 0.5 sideways gets z of at least 1, so local (0.2, 1, -3) becomes (0.2, 1, 1).
		Vector3 localTargetPoint = myTransform.InverseTransformPoint( lookTarget.position + new Vector3( 0, targetYOffset, 0 ) );

		// Somewhat hacky, but ensures that the IK is not too wack if the target is too close, Z wise.
		localTargetPoint.z = Mathf.Max( localTargetPoint.z, Mathf.Abs( localTargetPoint.x ) < 0.5f ? 1 : 0 );

		Vector3 targetPoint = myTransform.TransformPoint( localTargetPoint );

		animator.SetLookAtPosition( targetPoint );
		animator.SetLookAtWeight( powerLevel );

		timer += Time.deltaTime;
		// GotoState resets timer to zero, so any time past the limit is dropped.
		if( timer >= timeLimit )
		{
			switch( currentState )
			{
				case States.Inactive:
					break;
				case States.RampUp:
					GotoState( States.Active );
					break;
				case States.Active:
					GotoState( States.RampDown );
					break;
				case States.RampDown:
					GotoState( States.Inactive );
					break;
				default:
					break;
			}
		}
	}

	private bool IsNewLookAtTargetValid( RRActor actor )
	{
		bool valid = actor != null;
		// Rejects the actor whose look-at script is this one.
		valid = valid && this != actor.RiderLookAtScript;
		valid = valid && actor.IsPlayer;
		// New event targets are accepted only while inactive, so a running look isn't cut short.
		valid = valid && currentState == States.Inactive;
		return valid;
	}

	// Sets our values for when this script is enabled
	private void OnEnable()
	{
		animator = GetComponent<Animator>();
		myTransform = transform;
		AggroTrigger.EnemyActorNearby_Event += AggroTriggered;
		lookTarget = null;
		timer = 0f;
	}

	private void OnDisable()
	{
		animator = null;
		myTransform = null;
		AggroTrigger.EnemyActorNearby_Event -= AggroTriggered;
		lookTarget = null;
		// StartState isn't called here because the animator was just cleared.
		currentState = States.Inactive;
	}

	// Drives the look-at IK towards the current target.
	private void OnAnimatorIK( int layerIndex )
	{
		if( debugTarget != null && currentState == States.Inactive )
		{
			lookTarget = debugTarget;
			// float.MaxValue keeps the debug look in Active indefinitely.
			activeTime = float.MaxValue;

			GotoState( States.RampUp );
		}

		if( lookTarget != null && currentState != States.Inactive )
		{
			UpdateLookAt();
		}
	}

	private void AggroTriggered( RRActor actor )
	{
		// Random.value lies in 0 to 1, so a chance of 1 always passes.
		if( IsNewLookAtTargetValid( actor ) && Random.value <= aggroLookAtChance )
		{
			LookAtThisForXSec( actor.RiderAnim.transform, lookAtTimeInSec );
		}
	}

	private void PassedActorInRace( RRActor actor )
	{
		if( IsNewLookAtTargetValid( actor ) && Random.value <= passedActorLookAtChance )
		{
			LookAtThisForXSec( actor.RiderAnim.transform, lookAtTimeInSec );
		}
	}

	/// <summary>
	/// Does no validity check and restarts the ramp from zero weight even mid-look.
	/// </summary>
	public void LookAtThisForXSec( Transform target, float time )
	{
		lookTarget = target;
		activeTime = time;

		GotoState( States.RampUp );
	}

	private enum States
	{
		Inactive,
		RampUp,
		Active,
		RampDown
	}
}
