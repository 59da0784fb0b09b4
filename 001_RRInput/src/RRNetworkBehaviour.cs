/*
 * The game's base for its networked behaviours (MultiplayerActorController): UNET's NetworkBehaviour plus a delayed
 * call that takes the method itself rather than its name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public abstract class RRNetworkBehaviour : NetworkBehaviour
{
	/// <summary>
	/// Calls action after delay seconds, like Invoke but with the method instead of its name. Like Invoke, the call
	/// is dropped if this behaviour's object is destroyed first.
	/// </summary>
	protected void SmartInvoke(Action action, float delay)
	{
		StartCoroutine(InvokeAfterDelay(action, delay));
	}

	private IEnumerator InvokeAfterDelay(Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}
