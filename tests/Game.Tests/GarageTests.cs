using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>The garage from the start: joining, choosing a bike and a rider, the locks, the players created.</summary>
public class GarageTests
{
	/// <summary>Main menu → Campaign → New campaign: the garage's bike selection.</summary>
	static void OpenGarage()
	{
		Fresh.BootToMainMenu();
		Fresh.Type("Space", "wait 60", "Space", "wait 300");
		Assert.Same(GUIManager.BikeSelectionMenu, GUIMenu.CurrentMenu);
	}

	static GUIPlayerJoinRegion.State[] States()
	{
		return Object.FindObjectsOfType<GUIPlayerJoinRegion>().Select(region => region.state).ToArray();
	}

	[Fact]
	public void APlayerJoinsChoosesABikeAndARiderAndIsCreatedWhenReady()
	{
		Fresh.Run(() =>
		{
			OpenGarage();
			Assert.All(States(), state => Assert.Equal(GUIPlayerJoinRegion.State.PlayerJoin, state));

			Fresh.Type("Space");
			Assert.Equal(GUIPlayerJoinRegion.State.BikeSelect, States()[0]);
			Fresh.Type("RightArrow", "LeftArrow", "Space");
			Assert.Equal(GUIPlayerJoinRegion.State.RiderSelect, States()[0]);
			Fresh.Type("Space", "wait 60");

			RRPlayer player = RRGameMode.Current.Players.Single();
			Assert.Equal("Bike 1", player.bikePrefab.name);
			Assert.Equal("Rider 1", player.riderPrefab.name);
			Assert.Equal("RRActor_P0", player.actor.name);
			Assert.Equal("Rider 1(Clone)", player.actor.RiderAttributes.name);
			Assert.NotSame(GUIManager.BikeSelectionMenu, GUIMenu.CurrentMenu);
		});
	}

	[Fact]
	public void ASecondPlayerJoinsWithAPadAndBothAreCreated()
	{
		Fresh.Run(() =>
		{
			OpenGarage();
			Fresh.Type("pad", "Space", "Joystick1Button0");
			Assert.Equal(new[] { GUIPlayerJoinRegion.State.BikeSelect, GUIPlayerJoinRegion.State.BikeSelect }, States().Take(2));

			Fresh.Type("Joystick1Button0", "Joystick1Button0", "Space", "Space", "wait 60");

			Assert.Equal(2, RRGameMode.Current.Players.Count);
			Assert.Equal(BradaNo.Tools.Input.InputSource.MouseAndKeyboard, RRGameMode.Current.Players[0].inputSource);
			Assert.Equal(BradaNo.Tools.Input.InputSource.Joystick1, RRGameMode.Current.Players[1].inputSource);
		});
	}

	[Fact]
	public void ALockedBikeAndADLCLockedRiderAreRefusedWithTheirHints()
	{
		Fresh.Run(() =>
		{
			SteamAPI.signedInInTests = true; // signed in, owning nothing
			OpenGarage();
			Fresh.Type("Space", "RightArrow", "Space");
			Assert.Equal(GUIPlayerJoinRegion.State.BikeSelect, States()[0]);
			Assert.Contains(Object.FindObjectsOfType<UILabel>(), label => label.name == "unlockHintLabel" && label.text == "unlockHint");

			Fresh.Type("LeftArrow", "Space", "RightArrow", "Space");
			Assert.Equal(GUIPlayerJoinRegion.State.RiderSelect, States()[0]);
			Assert.Equal(BradaNo.Tools.Manager<SteamManager>.Instance.GetAppIdForDLC(SteamManager.DLCs.ExpansionPack), SteamFriends.storePageShown);
		});
	}

	[Fact]
	public void EscapeBeforeJoiningLeavesTheGarageForTheMainMenu()
	{
		Fresh.Run(() =>
		{
			OpenGarage();
			Fresh.Type("Escape", "wait 120");
			Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
			Assert.Null(RRGameMode.Current);
		});
	}
}
