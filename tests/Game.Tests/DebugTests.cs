using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The debug ways in: a gameplay scene played straight away, the automated mission tests' loader, and the ragdoll key.</summary>
public class DebugTests
{
	[Fact]
	public void AGameplaySceneOpenedFirstPlaysItsMissionsOneAfterAnotherInTheDebugMode()
	{
		Fresh.Run(() =>
		{
			Player.IsDevelopmentBuild = true;
			Start.Program.Boot("Ridge Rampage");
			Assert.True(Fresh.RunFramesUntil(() => RRMission.IsMissionActuated, 1200));
			Assert.Equal(RRGameMode.Type.Debug, RRGameMode.Current.GameType);
			Assert.Equal(RRScene.RidgeRampage, RRSceneExtensions.GetCurrent());
			RRMission first = RRGameMode.Current.CurrentMission;

			Fresh.Type("N");
			Assert.False(RRMission.IsMissionActuated);
			Assert.True(Fresh.RunFramesUntil(() => RRMission.IsMissionActuated, 1800));
			Assert.NotSame(first, RRGameMode.Current.CurrentMission); // the scene is loaded anew for it

			Fresh.Type("Comma");
			Assert.False(RRMission.IsMissionActuated);
			Assert.True(Fresh.RunFramesUntil(() => RRMission.IsMissionActuated, 1800));
			Fresh.Type("wait 60");
			Assert.Equal(1f, Time.timeScale, 3); // unpaused, and the next mission still on
			Assert.True(RRMission.IsMissionActuated);
		});
	}

	[Fact]
	public void TheMissionTestLoaderSceneLoadsALevelInThePerformanceTestingMode()
	{
		Fresh.Run(() =>
		{
			Start.Program.Boot(Start.FirstScene.MissionTestLoaderScene);
			Assert.True(Fresh.RunFramesUntil(() => RRMission.IsMissionActuated, 1200));
			Assert.Equal(RRGameMode.Type.PerformanceTesting, RRGameMode.Current.GameType);
			Assert.Equal(RRScene.RidgeRampage, RRSceneExtensions.GetCurrent());
		});
	}

	[Fact]
	public void Alpha8RagdollsThePlayersRiderAndPutsHimBack()
	{
		Fresh.Run(() =>
		{
			Player.IsDevelopmentBuild = true;
			Start.Program.Boot("Ridge Rampage");
			Assert.True(Fresh.RunFramesUntil(() => RRMission.IsMissionActuated, 1200));
			RRActor rider = RRGameMode.Current.Players.Single().actor;
			Assert.Null(rider.GetRagdoll(false)); // baked: the pool hands one out only when he falls

			Fresh.Type("Alpha8");
			RagdollController ragdoll = rider.GetRagdoll(false);
			Assert.Equal(rider.RiderAttributes.transform.position, ragdoll.transform.position);
			Assert.False(rider.RiderAnim.Animator.enabled);

			Fresh.Type("Alpha8");
			Assert.True(rider.RiderAnim.Animator.enabled);
			Assert.Equal(-500f, ragdoll.transform.position.y);
		});
	}
}
