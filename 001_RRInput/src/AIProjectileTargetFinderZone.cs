using System;
using System.Collections.Generic;
using UnityEngine;

public class AIProjectileTargetFinderZone : TriggerZone
{
	private void OnTriggerEnter(Collider colliderThatEnteredTrigger)
	{
		RRBike component = colliderThatEnteredTrigger.GetComponent<RRBike>();
		if (component != null)
		{
			if (component.AssociatedActor.allegiance != this.allegiance)
			{
				this.potentialTargets.Add(component.AssociatedActor);
				this.currentAIProjectileWeaponController.CheckForTargets();
			}
		}
		else
		{
			RRCarReferences component2 = colliderThatEnteredTrigger.GetComponent<RRCarReferences>();
			if (component2 != null)
			{
				RRAdvancedCar component3 = component2.RRCar.GetComponent<RRAdvancedCar>();
				if (component3 != null && component3.allegiance != this.allegiance)
				{
					this.potentialTargets.Add(component3);
					this.currentAIProjectileWeaponController.CheckForTargets();
				}
			}
		}
	}

	private void OnTriggerExit(Collider colliderThatExitedTrigger)
	{
		RRBike component = colliderThatExitedTrigger.GetComponent<RRBike>();
		if (component != null)
		{
			this.potentialTargets.Remove(component.AssociatedActor);
		}
		else
		{
			RRCarReferences component2 = colliderThatExitedTrigger.GetComponent<RRCarReferences>();
			if (component2 != null)
			{
				RRAdvancedCar component3 = component2.RRCar.GetComponent<RRAdvancedCar>();
				if (component3 != null)
				{
					this.potentialTargets.Remove(component3);
				}
			}
		}
	}

	private void OnEnable()
	{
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
		float num = 1E+12f;
		for (int i = 0; i < this.potentialTargets.Count; i++)
		{
			float sqrMagnitude = (this.potentialTargets[i].VehicleTransform.position - positionToCheck).sqrMagnitude;
			if (sqrMagnitude < num)
			{
				num = sqrMagnitude;
				result = this.potentialTargets[i].VehicleTransform;
			}
		}
		return result;
	}

	public RRParticipant GetClosestRRParticipantToPosition(Vector3 positionToCheck)
	{
		Transform closestTargetToPosition = this.GetClosestTargetToPosition(positionToCheck);
		RRActorUnchangingElements component = closestTargetToPosition.GetComponent<RRActorUnchangingElements>();
		if (component != null)
		{
			return component.actor;
		}
		RRAdvancedCar component2 = closestTargetToPosition.GetComponent<RRAdvancedCar>();
		if (component2 != null)
		{
			return component2;
		}
		return null;
	}

	[NonSerialized]
	public RRParticipant.Allegiance allegiance;

	[NonSerialized]
	public AIProjectileWeaponCombatController currentAIProjectileWeaponController;

	[NonSerialized]
	public List<RRParticipant> potentialTargets = new List<RRParticipant>();
}
