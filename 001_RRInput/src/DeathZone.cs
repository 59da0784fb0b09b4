/*
 * Knocks riders off their bikes and damages them, or deals lethal damage to cars, when they enter
 * this trigger during an active mission or online play. In falling-only mode, entering bikes are
 * listed instead, and a coroutine checks them after each physics step; it damages the first bike
 * whose vertical velocity is below the limit. Whether an actor is hurt depends on AI-only mode,
 * online control, the rider profile and exemption rules. Profile multipliers then scale the
 * actor's death-zone HP loss.
 */
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

public class DeathZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			// Magenta marks zones that damage everyone; yellow marks AI-only zones.
			return (!this.onlyDamageAI) ? new Color(1f, 0f, 1f, 0.3f) : new Color(1f, 1f, 0f, 0.3f);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!RRMission.IsMissionActuated && !OnlineMultiplayerController.onlineModeOn)
		{
			return;
		}
		if (!this.onlyCrashIfBikeIsFallingAtHighVelocity)
		{
			this.DamageThingThatEnteredDeathZone(other);
		}
		else
		{
			RRBike bike = other.GetComponent<RRBike>();
			if (bike != null)
			{
				this.bikesInZone.Add(bike);
			}
			// A checker is started on every entry, including non-bike ones, and each checker ends
			// once the list is empty.
			base.StartCoroutine(this.CheckForHighVelocityFall());
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (!this.onlyCrashIfBikeIsFallingAtHighVelocity)
		{
			return;
		}
		RRBike bike = other.GetComponent<RRBike>();
		if (bike != null)
		{
			this.bikesInZone.Remove(bike);
		}
	}

	public IEnumerator CheckForHighVelocityFall()
	{
		if (!this.onlyCrashIfBikeIsFallingAtHighVelocity)
		{
			yield break;
		}
		for (;;)
		{
			// Waiting for the fixed update first means the velocity read reflects the latest
			// physics step.
			yield return new WaitForFixedUpdate();
			if (!RRMission.IsMissionActuated && !OnlineMultiplayerController.onlineModeOn)
			{
				yield break;
			}
			// Ending when no bikes remain lets a later entry start a fresh checker.
			if (this.bikesInZone == null || this.bikesInZone.Count == 0)
			{
				yield break;
			}
			this.CheckForBikesFallingAtHighVelocity();
		}
	}

	private void OnDestroy()
	{
		base.StopAllCoroutines();
	}

	private void CheckForBikesFallingAtHighVelocity()
	{
		if (this.bikesInZone == null)
		{
			return;
		}
		for (int i = 0; i < this.bikesInZone.Count; i++)
		{
			RRBike rrbike = this.bikesInZone[i];
			if (rrbike == null)
			{
				// A destroyed bike is removed and the pass stops; the remaining bikes are checked
				// on the next physics step.
				this.bikesInZone.RemoveAt(i);
				break;
			}
			// With the default limit of -3, a bike at velocity.y -5 is damaged and one at -2 is
			// not.
			if (rrbike.Rigidbody.velocity.y < this.verticalSpeedLimit)
			{
				this.bikesInZone.Remove(rrbike);
				// Damage is routed through the bike's bikeOnWorldCollider, as though that collider
				// had entered the zone.
				this.DamageThingThatEnteredDeathZone(rrbike.bikeOnWorldCollider);
				// At most one bike is handled per physics step.
				return;
			}
		}
	}

	private void DamageThingThatEnteredDeathZone(Collider other)
	{
		// Nothing is damaged while an online race is at its start.
		if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE)
		{
			return;
		}
		GameObject otherObject = other.gameObject;
		RRActorUnchangingElements unchangingElements = otherObject.GetComponent<RRActorUnchangingElements>();
		if (unchangingElements != null)
		{
			RRActor actor = unchangingElements.actor;
			RRBike bike = otherObject.GetComponent<RRBike>();
			// AI-only zones spare players, and online human actors controlled over the network are
			// skipped.
			if ((actor.IsPlayer && this.onlyDamageAI) || (OnlineMultiplayerController.onlineModeOn && !actor.IsOnlineAI && actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK))
			{
				return;
			}
			// ignoreSpeedRunner2 is on by default, so by default a player with the SPEEDRACER
			// profile is untouched.
			if (this.ignoreSpeedRunner2 && actor.IsPlayer && bike.AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
			{
				return;
			}
			// Online AI still riding are knocked off and given 9999 damage, tagged as an online
			// death-zone kill, before the general handling below.
			if (OnlineMultiplayerController.onlineModeOn && actor.IsOnlineAI && !bike.IsKnockedOffBike)
			{
				ActorHealthTracker actorHealthTracker = actor.HealthTracker as ActorHealthTracker;
				base.StartCoroutine(bike.FallOffBikeFromDeathZone());
				actorHealthTracker.howWasIKilled = MeleeCombatScript.KillType.OnlineDeathZone;
				actorHealthTracker.DamageDealtAttempt(9999f, base.gameObject, other, null, false, false);
			}
			// A rider already knocked off skips this block and falls through to the car checks.
			if (!bike.IsKnockedOffBike)
			{
				base.StartCoroutine(bike.FallOffBikeFromDeathZone());
				if (!this.IsActorExemptFromDamage(actor))
				{
					ActorHealthTracker actorHealthTracker = actor.HealthTracker as ActorHealthTracker;
					if (OnlineMultiplayerController.onlineModeOn)
					{
						actorHealthTracker.howWasIKilled = MeleeCombatScript.KillType.OnlineDeathZone;
					}
					// INFINITE_NITRO_AND_JUMP takes 2.5 times the actor's death-zone HP loss and
					// SHOVEL_KNIGHT takes twice it; a loss of 20 becomes 50 or 40.
					if (bike.AssociatedActor.IsPlayer && bike.AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP)
					{
						actorHealthTracker.DamageDealtAttempt(actor.actorStats.actualHPLossOnDeathZone * 2.5f, base.gameObject, other, null, false, false);
					}
					else if (bike.AssociatedActor.IsPlayer && bike.AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT)
					{
						actorHealthTracker.DamageDealtAttempt(actor.actorStats.actualHPLossOnDeathZone * 2f, base.gameObject, other, null, false, false);
					}
					else
					{
						actorHealthTracker.DamageDealtAttempt(actor.actorStats.actualHPLossOnDeathZone, base.gameObject, other, null, false, false);
					}
				}
				return;
			}
		}
		RRCarReferences carReferences = otherObject.GetComponent<RRCarReferences>();
		if (carReferences != null)
		{
			// Cars are damaged through the health tracker on the Rigidbody's object, trying the
			// advanced tracker first; only one tracker is hit.
			AdvancedCarHealthTracker advancedCarHealthTracker = carReferences.Rigidbody.GetComponent<AdvancedCarHealthTracker>();
			if (advancedCarHealthTracker != null)
			{
				advancedCarHealthTracker.DamageDealtAttempt(99999f, base.gameObject, other, null, false, false);
				return;
			}
			CarHealthTracker carHealthTracker = carReferences.Rigidbody.GetComponent<CarHealthTracker>();
			if (carHealthTracker != null)
			{
				carHealthTracker.DamageDealtAttempt(99999f, base.gameObject, other, null, false, false);
			}
		}
	}

	/// <summary>
	/// Actors with a TAGPlayer are never exempt. Others are exempt when no one is credited with
	/// their kill, and offline they must also be mission participants.
	/// </summary>
	private bool IsActorExemptFromDamage(RRActor actor)
	{
		if (actor.GetComponent<TAGPlayer>() == null)
		{
			if (OnlineMultiplayerController.onlineModeOn)
			{
				return actor.HealthTracker.playerWhoWillGetCreditForKill == null;
			}
			return RRGameMode.Current.CurrentMission.IsMissionParticipant(actor) && actor.HealthTracker.playerWhoWillGetCreditForKill == null;
		}
		return false;
	}

	[TooltipAttribute("If this is true, this death zone will only deal damage to RRActors who are falling at a high velocity while within the death zone.")]
	public bool onlyCrashIfBikeIsFallingAtHighVelocity;

	public bool onlyDamageAI;

	/// <summary>
	/// The vertical velocity threshold for falling-only mode; negative values mean downward motion.
	/// </summary>
	public float verticalSpeedLimit = -3f;

	public bool ignoreSpeedRunner2 = true;

	/// <summary>
	/// Bikes currently inside, used only in falling-only mode.
	/// </summary>
	private List<RRBike> bikesInZone = new List<RRBike>();
}
