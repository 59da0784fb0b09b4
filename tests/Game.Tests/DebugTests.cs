using UnityEngine;
using Xunit;

/// <summary>The debug ways in: a gameplay scene played straight away, and the automated mission tests' loader.</summary>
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
			RRMission second = RRGameMode.Current.CurrentMission;
			Assert.NotEqual(first.ID, second.ID);

			Fresh.Type("Comma");
			Assert.False(RRMission.IsMissionActuated);
			Assert.True(Fresh.RunFramesUntil(() => RRMission.IsMissionActuated, 1800));
			Assert.NotEqual(second.ID, RRGameMode.Current.CurrentMission.ID);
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
}
