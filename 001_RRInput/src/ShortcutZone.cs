/*
 * Counts how many shortcut zones a rider's bike is inside, incrementing the bike's counter on
 * entry and decrementing it on exit, so overlapping zones add up.
 */
using UnityEngine;

public class ShortcutZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(0.1f, 0f, 1f, 0.3f);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRActorUnchangingElements unchangingElements = other.transform.GetComponent<RRActorUnchangingElements>();
		if (unchangingElements != null)
		{
			// Entries and exits have to pair for the counter to return to zero.
			unchangingElements.myBikeScript.inShortcutTriggerBoxCount++;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		RRActorUnchangingElements unchangingElements = other.transform.GetComponent<RRActorUnchangingElements>();
		if (unchangingElements != null)
		{
			unchangingElements.myBikeScript.inShortcutTriggerBoxCount--;
		}
	}
}
