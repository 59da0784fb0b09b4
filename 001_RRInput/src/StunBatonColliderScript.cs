/*
 * Forwards each trigger entry on the baton collider to the player or the AI combat controller,
 * chosen by whether the weapon's actor is a player. With no actor, nothing happens.
 */
using UnityEngine;

public class StunBatonColliderScript : MeleeColliderScript
{
	[Tooltip("Our stun baton combat script used if its possessor is player-controlled.")]
	public PlayerStunBatonCombatController combatScriptForPlayer;

	[Tooltip("Our stun baton combat script used if its possessor is AI-controlled.")]
	public AIStunBatonCombatController combatScriptForAI;

	public override void OnTriggerEnter(Collider thingThatEnteredTrigger)
	{
		RRActor associatedActor = this.myParentWeaponScript.associatedActor;
		if (associatedActor != null)
		{
			if (associatedActor.IsPlayer)
			{
				this.combatScriptForPlayer.CollisionWithOurStunBatonAttackCollider(thingThatEnteredTrigger);
			}
			else
			{
				this.combatScriptForAI.CollisionWithOurStunBatonAttackCollider(thingThatEnteredTrigger);
			}
		}
	}
}
