using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level's AI: enemy riders driving and fighting, cars and police, traffic and spawning.</summary>
public class AITests
{
	static RRActor[] Riders()
	{
		return RRGameMode.Current.CurrentMission.GetComponentsInChildren<RRActor>().Where(actor => !actor.IsPlayer).ToArray();
	}

	static RRActor PlayerActor { get { return RRGameMode.Current.Players.Single().actor; } }

	/// <summary>Puts a bike at a place, as the engine's simulation would have carried it there, and lets physics step.</summary>
	static void Move(RRActor actor, Vector3 position)
	{
		actor.Bike.bikeTransform.position = position;
		Player.RunFrames(2);
	}

	[Fact]
	public void AnEnemyRiderDrivesByItsAIAndSwingsAtThePlayerInReach()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRActor enemy = Riders().First();

			Assert.True(Fresh.RunFramesUntil(() => enemy.Bike.ForwardSpeed > 20f, 600));
			Assert.True(enemy.AIBikeController.InputWriter.Gas.Value > 0f);

			Move(PlayerActor, enemy.Bike.bikePosition - 2f * enemy.Bike.bikeTransformRight);
			MeleeAndHeadturnRangeDetectionScript meleeRange = enemy.UnchangingElements.myMeleeCombatScript.meleeRangeDetectionScript;
			Player.SendMessageTo(meleeRange, "OnTriggerEnter", PlayerActor.Bike.bikeOnWorldCollider);
			Player.RunFrames(2);

			Assert.Same(PlayerActor.Bike.bikeTransform, meleeRange.currentTargetToAttack_transform);
			Assert.Equal(MeleeCombatScript.AttackSide.LEFT, enemy.UnchangingElements.myMeleeCombatScript.lastAttackSide);
		});
	}

	[Fact]
	public void RacersAheadOfThePlayerEaseOffAndRacersBehindHimCatchUp()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRActor racer = Riders().First();
			Player.RunFrames(600);
			Assert.InRange(racer.Bike.ForwardSpeed, 15f, 25f); // the race's slowest rubber-banding speed

			for (float z = 100f; z <= 1500f; z += 100f) Move(PlayerActor, new Vector3(0f, 0f, z)); // the player rides far ahead
			Player.RunFrames(600);
			Assert.InRange(racer.Bike.ForwardSpeed, 35f, 45f); // the fastest
		});
	}

	[Fact]
	public void AnAIRiderStuckAfterDrivingReverses()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRActor racer = Riders().First();
			Assert.True(Fresh.RunFramesUntil(() => racer.Bike.ForwardSpeed > 20f, 600));
			Assert.Equal(0f, racer.AIBikeController.InputWriter.Reverse.Value);

			Assert.True(Fresh.RunFramesUntil(() =>
			{
				racer.Bike.Rigidbody.velocity = Vector3.zero; // against a wall
				return racer.AIBikeController.InputWriter.Reverse.Value > 0f;
			}, 60));
			Assert.Equal(0f, racer.AIBikeController.InputWriter.Gas.Value);
		});
	}
}
