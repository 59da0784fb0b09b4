using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What the player sees in a level: the HUD, the camera, tutorials and the story's dialogue.</summary>
public class HudTests
{
	static RRPlayer ThePlayer { get { return RRGameMode.Current.Players.Single(); } }

	/// <summary>The player rides up the road to a place, a hundred metres a step, as the engine's simulation carries his bike.</summary>
	static void RideTo(float z)
	{
		for (float step = ThePlayer.actor.Bike.bikePosition.z + 100f; step <= z; step += 100f)
		{
			ThePlayer.actor.Bike.bikeTransform.position = new Vector3(0f, 0f, step);
			Player.RunFrames(2);
		}
	}

	/// <summary>The survival mission's run-over car comes, and runs the player over: it hits his bike head on at speed.</summary>
	static void RunOverThePlayer()
	{
		RRRunOverPlayerCar car = RRGameMode.Current.CurrentMission.GetComponentInChildren<RRRunOverPlayerCar>(true);
		Assert.True(Fresh.RunFramesUntil(() => car.IsParticipantRRActuated, 600));
		car.thisCar.Rigidbody.velocity = 30f * car.transform.forward;
		Player.RunFrames(2);
		Collider bike = ThePlayer.actor.Bike.bikeOnWorldCollider, carBody = car.GetComponent<Collider>();
		var collision = new Collision(carBody, 50f * car.transform.forward, new[] { new ContactPoint(bike.transform.position, car.transform.forward, bike, carBody) });
		foreach (Component script in bike.GetComponents<Component>()) Player.SendMessageTo(script, "OnCollisionEnter", collision);
	}

	[Fact]
	public void TheHudShowsThePlayersHealthNitroCashCritWeaponAndProgressAndFollowsThem()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			RRHUD hud = ThePlayer.rrHUD;
			Assert.Equal("150", hud.UI_currentHPText.text);
			Assert.Equal("80", hud.UI_currentNitroText.text);
			Assert.Equal("0", hud.UI_currentMoneyText.text);
			Assert.True(hud.UI_criticalAttackMeterEmpty.enabled);
			Assert.False(hud.UI_criticalAttackMeterFill.enabled);
			Sprite weaponIcon = ThePlayer.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.HUDIconSelected;
			Assert.Contains(hud.GetComponentsInChildren<Image>(), image => image.enabled && image.sprite == weaponIcon);
			float startOfBar = hud.UI_PlayerIconOnMissionProgressBar.rectTransform.anchoredPosition.x;

			Fresh.Type("W"); // W twice, held the second time: nitro
			Input.SetKey(KeyCode.W, true);
			Player.RunFrames(60);
			Input.SetKey(KeyCode.W, false);
			Player.RunFrames(60);
			Assert.Equal("70", hud.UI_currentNitroText.text);

			RideTo(900f);
			Player.RunFrames(60);
			Assert.True(hud.UI_PlayerIconOnMissionProgressBar.rectTransform.anchoredPosition.x > startOfBar + 100f);

			RunOverThePlayer();
			Player.RunFrames(30);
			Assert.Equal("120", hud.UI_currentHPText.text);

			Fresh.Type("N", "wait 120");
			Assert.Equal(RRGameMode.Current.CurrentMission.MoneyReward.ToString(), hud.UI_currentMoneyText.text);
		});
	}

	[Fact]
	public void TheRacePlaceFollowsThePlayersPlaceInTheRace()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRHUD hud = ThePlayer.rrHUD;
			Assert.Same(hud.racePlaceImages[3], hud.UI_racePlace.sprite); // fourth, behind the three rivals

			RideTo(800f);
			Player.RunFrames(60);
			Assert.Same(hud.racePlaceImages[0], hud.UI_racePlace.sprite);
		});
	}

	[Fact]
	public void TheMissionTimerCountsDownAndShowsItsAlmostOutLookInTheLastSeconds()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(TimeTrialMission));
			var mission = (TimedMission)RRGameMode.Current.CurrentMission;
			RRHUD hud = ThePlayer.rrHUD;
			Assert.True(mission.TimeRemaining < 25f);
			Assert.True(hud.UI_MissionTimer_AlmostOut.enabled);
			Assert.False(hud.UI_MissionTimer.enabled);
			string shown = hud.UI_MissionTimer_AlmostOut.text;

			Player.RunFrames(120);
			Assert.NotEqual(shown, hud.UI_MissionTimer_AlmostOut.text);
			Assert.Equal(RRUtility.SecondsToGUIString_Tenths(mission.TimeRemaining).Substring(0, 3), hud.UI_MissionTimer_AlmostOut.text.Substring(0, 3));
		});
	}

	[Fact]
	public void TheTakedownCountersShowTheKillsToWinAndCountAnEscape()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTheyEscapeMission));
			RRMission mission = RRGameMode.Current.CurrentMission;
			RRHUD hud = ThePlayer.rrHUD;
			Assert.Same(hud.enemiesRemainingImages[2], hud.UI_KillsToWinNumber.sprite);
			Assert.Equal(I2.Loc.ScriptLocalization.HUD.Escaped + "_ ", hud.UI_Takedown_EscapedText.text);

			RRActor enemy = mission.GetComponentsInChildren<RRActor>().First(actor => !actor.IsPlayer);
			MissionEndZone escape = Object.FindObjectsOfType<MissionEndZone>().Single(zone => zone.CorrespondingMission == mission);
			Player.SendMessageTo(escape, "OnTriggerEnter", enemy.Bike.bikeOnWorldCollider);
			Assert.Equal(I2.Loc.ScriptLocalization.HUD.Escaped + "X ", hud.UI_Takedown_EscapedText.text);
		});
	}

	[Fact]
	public void TheCameraFollowsThePlayerFromBehindAndWatchesHisRiderWhenHeCrashes()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			Transform camera = ThePlayer.rrCamera.transform;
			RRActor actor = ThePlayer.actor;
			Assert.InRange(actor.Bike.bikePosition.z - camera.position.z, 5f, 15f);
			Assert.True(camera.position.y > actor.Bike.bikePosition.y + 1f);

			RideTo(500f);
			Player.RunFrames(30); // the camera catches up
			Assert.InRange(actor.Bike.bikePosition.z - camera.position.z, 5f, 15f);

			RunOverThePlayer();
			Player.RunFrames(10);
			Transform pivot = ThePlayer.cameraPivot.transform;
			Assert.Same(actor.transform, pivot.parent);
			Vector3 toRider = actor.GetRagdoll(false).ragdollRootBone.transform.position - pivot.position;
			Assert.True(Vector3.Angle(pivot.forward, toRider) < 10f);

			Assert.True(Fresh.RunFramesUntil(() => !actor.Bike.IsKnockedOffBike, 600));
			Player.RunFrames(2);
			Assert.Same(actor.UnchangingElements.transform, pivot.parent);
		});
	}

	[Fact]
	public void TwoPlayersShareTheScreenTopAndBottom()
	{
		Fresh.Run(() =>
		{
			Player.IsDevelopmentBuild = true;
			Fresh.BootToMainMenu();
			Fresh.Type("Space", "wait 60", "Space", "wait 300", "pad", "Space", "Joystick1Button0", "Joystick1Button0", "Joystick1Button0", "Space", "Space");
			Assert.True(Fresh.PlayOnUntil(() => RRMission.IsMissionActuated, 3600));

			Rect[] viewports = DisplayUtility.GetPlayerViewportRectsForAllPlayers(2);
			Assert.Equal(new Rect(0f, 0.5f, 1f, 0.5f), viewports[0]);
			Assert.Equal(new Rect(0f, 0f, 1f, 0.5f), viewports[1]);
			Assert.Equal(viewports, RRGameMode.Current.Players.Select(player => player.rrCamera.Camera.rect).ToArray());
		});
	}

	[Fact]
	public void ATutorialPopupShowsOnceWhenTheMissionStarts()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			Text popup = ThePlayer.rrHUD.UI_tutorialBlinkingPopupText;
			Assert.True(Fresh.RunFramesUntil(() => popup.enabled, 600));
			Assert.Equal("tutorialHandBrake", popup.text);

			Assert.True(Fresh.RunFramesUntil(() => !popup.enabled, 600));
			Assert.False(Fresh.RunFramesUntil(() => popup.enabled, 1800));
		});
	}

	[Fact]
	public void TheBrakeTutorialShownSixTimesIsSavedAsViewedAndTheNextMissionShowsTheNitroTutorialInstead()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			for (int showing = 0; showing < 6; showing++) // once at the start of each try of a mission
			{
				Assert.False(SavedDataManager.CurrentProfileSave.tutorialHandbrakeViewed);
				Text shown = ThePlayer.rrHUD.UI_tutorialBlinkingPopupText;
				Assert.True(Fresh.RunFramesUntil(() => shown.enabled && shown.text == "tutorialHandBrake", 1800));
				Assert.True(Fresh.RunFramesUntil(() => !shown.enabled, 600));
				Fresh.Type("Comma"); // failed: the campaign goes on to the next level
				Assert.True(Fresh.PlayOnUntil(() => RRMission.IsMissionActuated, 3600));
			}
			Assert.Contains("<tutorialHandbrakeViewed>true</tutorialHandbrakeViewed>", File.ReadAllText(Directory.GetFiles(Fresh.Documents, "0_0.save", SearchOption.AllDirectories).Single()));

			Text popup = ThePlayer.rrHUD.UI_tutorialBlinkingPopupText;
			Assert.True(Fresh.RunFramesUntil(() => popup.enabled, 600));
			Assert.Equal("tutorialNitro", popup.text); // the next one, which waits for the brake's
		});
	}

	[Fact]
	public void AMissionsDialoguePlaysItsLineWithSubtitleAndPortraitOnTheHud()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			StorySegment opening = RROverseer.Instance.StoryData.GetDialogueSet("Mission dialogue").Segments
				.Single(segment => segment.Type == StorySegment.DialogueSetType.MissionBeginning);
			RRHUD hud = ThePlayer.rrHUD;
			Assert.True(hud.UI_storySubtitle.enabled);
			Assert.Equal(I2.Loc.ScriptLocalization.Get("Story/Subtitles/" + opening.GUID), hud.UI_storySubtitle.text);
			Assert.True(hud.UI_storyCharacterPortraitImage.enabled);
			Assert.Same(opening.Subtitles[0].Speaker.HudPortraitAnimatorController, hud.UI_storyCharacterPortraitAnimator.runtimeAnimatorController);
			Assert.Equal(I2.Loc.ScriptLocalization.Get("Story/Characters/" + opening.Subtitles[0].Speaker.ID), hud.UI_storyCharacterName.text);

			Assert.True(Fresh.RunFramesUntil(() => !hud.UI_storySubtitle.enabled && !hud.UI_storyCharacterPortraitImage.enabled, 300)); // the two-second line is over
		});
	}
}
