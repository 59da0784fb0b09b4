/*
 * Runs an action later by starting a coroutine on the given behaviour: after a delay, after a
 * number of frames, or once a condition holds. Each method returns the Coroutine so the caller can
 * stop it. The wait ends with that behaviour, for example if its GameObject is disabled or
 * destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BradaNo.Tools {

public static class MonoBehaviourExtensions {

	public static Coroutine ExecuteAfterDelay(this MonoBehaviour monoBehaviour,
	                                          float delay,
	                                          Action action)
	{
		return monoBehaviour.StartCoroutine( ExecuteAfterDelayCoroutine( delay, action ) );
	}

	private static IEnumerator ExecuteAfterDelayCoroutine(float delay,
	                                                      Action action)
	{
		// Unscaled time keeps the delay counting while Time.timeScale is 0. A delay of zero or
		// less runs the action at once, inside StartCoroutine, since nothing is yielded first.
		float startTime = Time.unscaledTime;
		while( ( Time.unscaledTime - startTime ) < delay )
		{
			yield return null;
		}

		action();
	}

	public static Coroutine ExecuteAfterFrames(this MonoBehaviour monoBehaviour,
	                                           int frameCount,
	                                           Action action)
	{
		return monoBehaviour.StartCoroutine( ExecuteAfterFramesCoroutine( frameCount, action ) );
	}

	private static IEnumerator ExecuteAfterFramesCoroutine(int frameCount,
	                                                       Action action)
	{
		// Each yield waits one frame, so a frameCount of 0 runs the action immediately.
		for( int i = 0; i < frameCount; i++ )
		{
			yield return null;
		}

		action();
	}

	public static Coroutine ExecuteUponCondition(this MonoBehaviour monoBehaviour,
	                                             Func<bool> condition,
	                                             Action action)
	{
		return monoBehaviour.StartCoroutine( ExecuteUponConditionCoroutine( condition, action ) );
	}

	private static IEnumerator ExecuteUponConditionCoroutine(Func<bool> condition,
	                                                         Action action)
	{
		// The condition is checked once right away and then once per frame.
		while( !condition() )
		{
			yield return null;
		}

		action();
	}

}

}
