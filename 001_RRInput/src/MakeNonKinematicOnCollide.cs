/*
 * Keeps a prop kinematic and non-solid until a bike or car enters its trigger. It then switches
 * the prop to a dynamic body with solid colliders. After the prop settles somewhere off camera, it
 * turns back into a kinematic trigger. Static counters track how many props are simulating and how
 * many components are enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BradaNo.Tools;
using UnityEngine;

/// <summary> Causes the rigidbody on the GameObject this is attached to become non-kinematic as soon
/// as they start getting hit by bikes/cars, which causes them to start behaving like physics objects.</summary>
public class MakeNonKinematicOnCollide : MonoBehaviour
{
    /// <summary>
    /// The solid colliders. They stay off while the prop waits and turn on only while it is
    /// simulated.
    /// </summary>
    [SerializeField]
    private Collider[] nonTriggerColliders;

	[SerializeField]
	private Rigidbody rigidbodyOverride;

	private Rigidbody targetRigidbody;

    [SerializeField]
    private bool triggerOnPlayerActorsOnly;
	
    /// <summary>
    /// Every instance that has run Awake, including ones that disabled themselves for bad setup.
    /// </summary>
    public static List<MakeNonKinematicOnCollide> triggers = new List<MakeNonKinematicOnCollide>(500);
	private const float TimeAfterCollisionToWaitUntilMakeKinematicAgain = 5f;

	public static int numActiveProps;
	public static int numEnabledProps;

	private void Awake()
	{
        triggers.Add(this);
		if (rigidbodyOverride == null)
		{
			targetRigidbody = GetComponent<Rigidbody>();
		}
		else
		{
			targetRigidbody = rigidbodyOverride;
		}
		// After null entries are removed, an empty array counts as misconfigured.
		nonTriggerColliders = nonTriggerColliders.RemoveNullEntries();
		if (targetRigidbody == null || nonTriggerColliders.Length == 0)
		{
			enabled = false;
			PDLogger.LogWarning(this, "Asset-This prop object is not properly configured with a Rigidbody and one more colliders");
			return;
		}
		enabled = true;
		// Start state: kinematic with solid colliders off, so only the trigger collider on this
		// object reacts.
		targetRigidbody.isKinematic = true;
		for (int i = 0; i < nonTriggerColliders.Length; i++)
		{
			nonTriggerColliders[i].enabled = false;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Unity still sends trigger messages to disabled components, so a misconfigured prop must
		// ignore them itself.
		if (!enabled)
		{
			return;
		}
		RRActor actor = other.GetComponentInParent<RRActor>();

		if (triggerOnPlayerActorsOnly)
		{
			if (actor == null || !actor.IsPlayer)
			{
				return;
			}
		}
		Rigidbody otherRigidbody = other.GetComponent<Rigidbody>();
		// Falls back to the parent's Rigidbody when the collider sits on a child object.
		if (otherRigidbody == null && other.transform.parent != null)
		{
			otherRigidbody = other.transform.parent.GetComponent<Rigidbody>();
		}

		bool isCar = false;
		if ((bool)other.GetComponent<TAGVehicle>())
		{
			RRCarReferences carReferences = other.GetComponent<RRCarReferences>();
			if ((bool)carReferences)
			{
				otherRigidbody = carReferences.Rigidbody;
				isCar = true;
			}
		}
		
		// Only cars and bikes (a Rigidbody with RRBike) wake the prop. The kinematic check stops a
		// second hit from restarting a prop that is already simulating.
		if (otherRigidbody != null && (isCar || (bool)otherRigidbody.GetComponent<RRBike>()) && targetRigidbody.isKinematic)
		{
			// The trigger is turned off while simulating so it cannot retrigger. The solid
			// colliders take over the physical contact.
			GetComponent<Collider>().enabled = false;
			for (int i = 0; i < nonTriggerColliders.Length; i++)
			{
				nonTriggerColliders[i].enabled = true;
			}
			targetRigidbody.isKinematic = false;
			StartCoroutine(WaitAndThenMakeKinematicAgain());
		}
	}

	private IEnumerator WaitAndThenMakeKinematicAgain()
	{
		// Counts this prop as simulating until the loop below exits.
		numActiveProps++;
		while (true)
		{
			yield return new WaitForSeconds(TimeAfterCollisionToWaitUntilMakeKinematicAgain);
			// A squared speed of 1 or less means a speed of at most 1 unit per second. The check
			// runs only every 5 seconds.
			if (targetRigidbody.velocity.sqrMagnitude <= 1f)
			{
				//No shootin things outta view!
				if (RRUtility.IsPointNotOnCamera_Simple(transform.position))
				{
					for (int i = 0; i < nonTriggerColliders.Length; i++)
					{
						nonTriggerColliders[i].enabled = false;
					}

					targetRigidbody.isKinematic = true;

					// Syncs the transform to the body's final position before the trigger is
					// enabled again.
					transform.position = targetRigidbody.position;
					
					GetComponent<Collider>().enabled = true;

					numActiveProps--;
					break;
				}
			}
		}
	}

	private void OnEnable()
	{
		numEnabledProps++;
	}

	private void OnDisable()
	{
		numEnabledProps--;
	}

	private void OnDestroy()
	{
		triggers.Remove(this);
	}

	[ContextMenu("Toggle")]
	private void Toggle()
	{
		// Editor toggle: flips the active state of each trigger's parent, based on the first
		// trigger's parent. Triggers that carry their own Rigidbody are skipped.
		bool activate = (!triggers[0].transform.parent.gameObject.activeSelf);
		// Works on a copy, because activating parents runs Awake on new instances, and Awake adds
		// to triggers.
		List<MakeNonKinematicOnCollide> triggersCopy = triggers.ToList();
		for (int i = 0; i < triggersCopy.Count; i++)
		{
			if (triggersCopy[i].GetComponent<Rigidbody>() == null)
			{
				triggersCopy[i].transform.parent.gameObject.SetActive(activate);
			}
		}
	}
}
