/*
 * Narrows the timed takedown so that only actor targets whose death is credited to a player and
 * caused by the environment count, while all other participant types return false.
 */
using UnityEngine;

public class KillEnemiesWithEnvironmentBeforeTimeMission : KillEnemiesBeforeTimeMission
{
	public override RRMission.TypeOfMission MissionType
	{
		get
		{
			return RRMission.TypeOfMission.TakeDownWithEnvironment;
		}
	}

	protected override bool EnemyKilledInAppropriateMannerForMissionCredit( RRParticipant enemyThatWasKilled )
	{
		//(This is only relevant when dealing with RRActors)
		RRActor actor = enemyThatWasKilled as RRActor;
		if ( actor!= null )
		{
			// Expects every actor's HealthTracker to be an ActorHealthTracker, because the cast
			// result is used without a null check.
			ActorHealthTracker actorHealthTracker = actor.HealthTracker as ActorHealthTracker;
			return actorHealthTracker.DidPlayerActorHaveCreditForOurDeath() && actorHealthTracker.WereWeKilledByEnvironment;
		}
		return false;
	}
}
