/*
 * Keeps a list of opposing bike actors and advanced cars inside this trigger, for an AI projectile
 * weapon controller to pick targets from. A participant is added on entry when its allegiance
 * differs from the zone's, and the controller is then asked to check for targets. Entries are
 * removed on exit, or when a death event reports that actor or car died. The closest-target
 * queries scan that list by squared distance. The controller is called directly on entry, so it
 * has to be set before opposing participants arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIProjectileTargetFinderZone : TriggerZone
{
	private void OnTriggerEnter(Collider colliderThatEnteredTrigger)
	{
		RRBike bike = colliderThatEnteredTrigger.GetComponent<RRBike>();
		if (bike != null)
		{
			if (bike.AssociatedActor.allegiance != this.allegiance)
			{
				this.potentialTargets.Add(bike.AssociatedActor);
				this.currentAIProjectileWeaponController.CheckForTargets();
			}
		}
		else
		{
			// A car is found through an RRCarReferences on the collider, whose RRCar object
			// carries the RRAdvancedCar.
			RRCarReferences carReferences = colliderThatEnteredTrigger.GetComponent<RRCarReferences>();
			if (carReferences != null)
			{
				RRAdvancedCar advancedCar = carReferences.RRCar.GetComponent<RRAdvancedCar>();
				if (advancedCar != null && advancedCar.allegiance != this.allegiance)
				{
					this.potentialTargets.Add(advancedCar);
					this.currentAIProjectileWeaponController.CheckForTargets();
				}
			}
		}
	}

	private void OnTriggerExit(Collider colliderThatExitedTrigger)
	{
		RRBike bike = colliderThatExitedTrigger.GetComponent<RRBike>();
		if (bike != null)
		{
			// Exit removes without checking allegiance; removing something that was never added
			// leaves the list unchanged.
			this.potentialTargets.Remove(bike.AssociatedActor);
		}
		else
		{
			RRCarReferences carReferences = colliderThatExitedTrigger.GetComponent<RRCarReferences>();
			if (carReferences != null)
			{
				RRAdvancedCar advancedCar = carReferences.RRCar.GetComponent<RRAdvancedCar>();
				if (advancedCar != null)
				{
					this.potentialTargets.Remove(advancedCar);
				}
			}
		}
	}

	private void OnEnable()
	{
		// The zone subscribes here and unsubscribes in OnDisable, so death events prune the list
		// only while the zone is enabled.
		ActorHealthTracker.ActorDied_Event += this.ActorHealthTracker_ActorDied_Event;
		AdvancedCarHealthTracker.AdvancedCarDied_Event += this.AdvancedCarHealthTracker_AdvancedCarDied_Event;
	}

	private void OnDisable()
	{
		ActorHealthTracker.ActorDied_Event -= this.ActorHealthTracker_ActorDied_Event;
		AdvancedCarHealthTracker.AdvancedCarDied_Event -= this.AdvancedCarHealthTracker_AdvancedCarDied_Event;
	}

	private void AdvancedCarHealthTracker_AdvancedCarDied_Event(RRAdvancedCar car, RRActor actorWhoKilledThem)
	{
		if (this.potentialTargets.Contains(car))
		{
			this.potentialTargets.Remove(car);
		}
	}

	private void ActorHealthTracker_ActorDied_Event(RRActor actorWhoDied, RRActor actorWhoKilledThem)
	{
		if (this.potentialTargets.Contains(actorWhoDied))
		{
			this.potentialTargets.Remove(actorWhoDied);
		}
	}

	public Transform GetClosestTargetToPosition(Vector3 positionToCheck)
	{
		Transform result = null;
		// Starting at 1E+12, a distance of 10^6 units squared, lets any nearer target win; with an
		// empty list the result stays null.
		float closestSqrDistance = 1E+12f;
		for (int i = 0; i < this.potentialTargets.Count; i++)
		{
			// Squared magnitudes skip the square root and sort in the same order as true
			// distances.
			float sqrMagnitude = (this.potentialTargets[i].VehicleTransform.position - positionToCheck).sqrMagnitude;
			if (sqrMagnitude < closestSqrDistance)
			{
				closestSqrDistance = sqrMagnitude;
				result = this.potentialTargets[i].VehicleTransform;
			}
		}
		return result;
	}

	public RRParticipant GetClosestRRParticipantToPosition(Vector3 positionToCheck)
	{
		Transform closestTargetToPosition = this.GetClosestTargetToPosition(positionToCheck);
		// The closest transform is mapped back to a participant by trying the rider's
		// RRActorUnchangingElements first, then an RRAdvancedCar, and returns null if it has
		// neither.
		RRActorUnchangingElements unchangingElements = closestTargetToPosition.GetComponent<RRActorUnchangingElements>();
		if (unchangingElements != null)
		{
			return unchangingElements.actor;
		}
		RRAdvancedCar advancedCar = closestTargetToPosition.GetComponent<RRAdvancedCar>();
		if (advancedCar != null)
		{
			return advancedCar;
		}
		return null;
	}

	/// <summary>
	/// Participants with this allegiance are never added as targets.
	/// </summary>
	[NonSerialized]
	public RRParticipant.Allegiance allegiance;

	[NonSerialized]
	public AIProjectileWeaponCombatController currentAIProjectileWeaponController;

	/// <summary>
	/// Filled by entry events, pruned by exits and death events, and read by
	/// GetClosestTargetToPosition.
	/// </summary>
	[NonSerialized]
	public List<RRParticipant> potentialTargets = new List<RRParticipant>();
}
