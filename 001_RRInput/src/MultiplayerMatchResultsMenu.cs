/*
 * Runs the end-of-match results screen for online play. Show closes any open popup, ranks the
 * local player against teammates into trophy ranks, then starts DisplayCoroutine. DisplayCoroutine
 * fills the stat labels, plays the intro animation and works out the experience bonuses. It then
 * animates the XP bar through four rewards in turn: time, finish, win and medal. Each reward is
 * written to the profile through AddExperienceToPlayer just before its bar animation, so the saved
 * value never depends on the animation finishing. A parallel coroutine spawns rising text labels
 * for each bonus, and the sequence ends by opening the unlock report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine;
using UnityEngine.Networking;


public class MultiplayerMatchResultsMenu : GUIMenu
{
	[PDHeader("Top of Menu")]
	[SerializeField] private UILabel mapNameLabel;
	[SerializeField] private UILabel matchTimeLabel;
	[SerializeField] private UILabel countdownLabel;
	[SerializeField] private UILabel victoryOrDefeatLabel;

	[PDHeader("Upper Stats")]
	[SerializeField] private LabelCounter meleeAccuracyLabel;
	[SerializeField] private LabelCounter gunAccuracyLabel;
	[SerializeField] private LabelCounter killStreakLabel;
	[SerializeField] private LabelCounter timeLabel;
	[SerializeField] private LabelCounter closeCallsLabel;

	[PDHeader("Trophy Stats")]
	[SerializeField] private TrophyDisplay avgPositionLabel;
	[SerializeField] private TrophyDisplay playerKillsLabel;
	[SerializeField] private TrophyDisplay copKillsLabel;
	[SerializeField] private TrophyDisplay damageDoneLabel;
	[SerializeField] private TrophyDisplay raceTimeLabel;

	[SerializeField] private LabelCounter deathsLabel;

	[SerializeField] private GameObject risingLabel;

	[PDHeader("XP Bar")]
	[SerializeField] private UILabel xpBarLabel;
	[SerializeField] private UILabel currentLevelLabel;
	[SerializeField] private UIProgressBar xpBar;

	[SerializeField] private Animator animator;

	[SerializeField] private GameObject stats;
	[SerializeField] private GameObject trophies;
	List<TrophyDisplay> allTrophyDisplays;

	[PDHeader("Sounds")]
	[SerializeField] private AudioClip topStatsEnter;
	[SerializeField] private AudioClip trophyStatEnters;
	[SerializeField] private AudioClip trophyAppears;
	[SerializeField] private AudioClip xpBarTick;

	RRPlayer localPlayer;
	MultiplayerActorController localActor;

	public bool isShowing;

	/// <summary>
	/// Medal bonuses are matched by value in ShowExpGainPopupsCoroutine to pick the popup text, so
	/// the three values must stay distinct and non-zero.
	/// </summary>
	int goldMedalBonusXP = 150;
	int silverMedalBonusXP = 100;
	int bronzeMedalBonusXP = 50;

	public void PlayTopStatEnterSound()
	{
		GUIManager.PlayGUISound(topStatsEnter, 1f, 1f);
	}
	public void PlayTrophyStatEntersSound()
	{
		GUIManager.PlayGUISound(trophyStatEnters, 1f, 1f);
	}

	public void PlayTrophyAppearsSound()
	{
		GUIManager.PlayGUISound(trophyAppears, 1f, 1f);
	}

	public void PlayXpBarTickSound()
	{
		GUIManager.PlayGUISound(xpBarTick, 1f, 1f);
	}

	protected override void Update()
	{
		// Whenever Update runs it overwrites the countdown with the server timer, so text set
		// through SetCountdownLabelText only lasts until the next Update.
		countdownLabel.text = OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncServerTimer.ToString();
	}

	[Serializable]
	public class TrophyDisplay
	{
		public LabelCounter counter;
		public UISprite trophySprite;
		public int rank;
	}

	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();

		// The list order decides the order in which trophies are revealed, one every 0.25 seconds.
		allTrophyDisplays = new List<TrophyDisplay>();
		allTrophyDisplays.Add(avgPositionLabel);
		allTrophyDisplays.Add(playerKillsLabel);
		allTrophyDisplays.Add(copKillsLabel);
		allTrophyDisplays.Add(damageDoneLabel);
		allTrophyDisplays.Add(raceTimeLabel);
	}

	public void Show(Action onHide, OnlineMultiplayerController.MultiplayerTeam teamThatWon)
	{
		// A confirmation dialog is dismissed, while any other popup is hidden, so the results
		// screen replaces whatever was on screen.
		if (GUIPopup.CurrentPopup != null)
		{
			if (GUIPopup.CurrentPopup is ConfirmationDialog)
			{
				(GUIPopup.CurrentPopup as ConfirmationDialog).Dismiss();
			}
			else
			{
				GUIPopup.CurrentPopup.HideGUIPopup(true);
			}
		}

		ShowInternal(onHide, GUIPopup.SystemInputOnly, false);

		// When offline or before the local player is set up, the menu is shown but no stats are
		// filled and isShowing stays false.
		if (!OnlineMultiplayerController.onlineModeOn)
		{
			return;
		}

		if (!OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
		{
			return;
		}

		// Ranks must be computed before the coroutine starts, because DisplayCoroutine reads them
		// to choose the medal bonus.
		GetTrophyStats();

		animator.SetTrigger("Reset");
		StartCoroutine(DisplayCoroutine(teamThatWon));
		isShowing = true;
	}

	IEnumerator DisplayCoroutine(OnlineMultiplayerController.MultiplayerTeam teamThatWon)
	{
		FillInStats();

		// Shows the saved experience as a fraction of the current level's requirement before any
		// reward is added, e.g. 900 of 1000 gives a bar value of 0.9.
		int experienceToGainPerLevel = OnlineMultiplayerController.Instance.myOnlineExperienceGainScript.ExperienceToGainPerLevel(SavedDataManager.CurrentProfileSettings.onlinePlayerLevel);
		int playerExperience = SavedDataManager.CurrentProfileSettings.onlinePlayerExperience;
		xpBarLabel.text = playerExperience.ToString() + "/" + experienceToGainPerLevel.ToString();
		xpBar.value = (float)playerExperience / (float)experienceToGainPerLevel;

		int playerLevel = SavedDataManager.CurrentProfileSettings.onlinePlayerLevel;
		currentLevelLabel.text = playerLevel.ToString();

		mapNameLabel.text = RRSceneExtensions.GetCurrentName();

		int matchTime = OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncMatchTime;
		// Seconds become m:ss, e.g. 125 gives "2:05".
		string minSecLapTime = string.Format("{0}:{1:00}", matchTime / 60, matchTime % 60);
		matchTimeLabel.text = minSecLapTime.ToString();

		// Waits after the Reset trigger, then switches to the Anim trigger so the intro animation
		// starts from its reset state.
		yield return new WaitForSeconds(1f);

		animator.ResetTrigger("Reset");
		animator.SetTrigger("Anim");

		yield return new WaitForSeconds(1.5f);

		float bonusExpPerSecondSpentInMatch = 4.01f;
		int maxExpGainedFromMatchTime = 5000;
		int bonusExpForFinishingMatch = 250;
		int bonusExpForWinningMatch = 500;
		int bonusExpForWinningTrophy = 0;

		// The time bonus is 4.01 XP per second, floored and capped at 5000, e.g. 600 s gives 2406,
		// and anything from about 1247 s up gives 5000.
		int expGainedForMatchTime = Mathf.FloorToInt((float)matchTime * bonusExpPerSecondSpentInMatch);
		if (expGainedForMatchTime > maxExpGainedFromMatchTime)
		{
			expGainedForMatchTime = maxExpGainedFromMatchTime;
		}

		// The win bonus stays 500 only if the local actor's team matches the winning team;
		// otherwise it becomes 0.
		if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam != teamThatWon)
		{
			bonusExpForWinningMatch = 0;
		}

		bool recievedGoldMedal = false;
		bool recievedSilverMedal = false;
		bool recievedBronzeMedal = false;

		// Ranks above 2, including the no-data value 4, set no flag.
		for (int i = 0; i < allTrophyDisplays.Count; i++)
		{
			if (allTrophyDisplays[i].rank == 0)
			{
				recievedGoldMedal = true;
				continue;
			}

			if (allTrophyDisplays[i].rank == 1)
			{
				recievedSilverMedal = true;
				continue;
			}

			if (allTrophyDisplays[i].rank == 2)
			{
				recievedBronzeMedal = true;
				continue;
			}
		}

		// Only the best medal earned pays out, so gold plus bronze still gives 150.
		if (recievedGoldMedal == true)
		{
			bonusExpForWinningTrophy = goldMedalBonusXP;
		}
		else if (recievedSilverMedal == true)
		{
			bonusExpForWinningTrophy = silverMedalBonusXP;
		}
		else if (recievedBronzeMedal == true)
		{
			bonusExpForWinningTrophy = bronzeMedalBonusXP;
		}

		StartCoroutine(ShowExpGainPopupsCoroutine(expGainedForMatchTime, bonusExpForFinishingMatch, bonusExpForWinningMatch, bonusExpForWinningTrophy));


		OnlineExperienceGain expGainScript = OnlineMultiplayerController.Instance.myOnlineExperienceGainScript;
		// xpCounter is the animated value and is carried across all four reward loops;
		// playerExperience and targetXP track the exact value each loop must reach.
		float xpCounter = playerExperience;
		int nextLvl = expGainScript.ExperienceToGainPerLevel(playerLevel);

		expGainScript.AddExperienceToPlayer(expGainedForMatchTime);

		int targetXP = playerExperience + expGainedForMatchTime;
		float barSpeed = 0;
		// Each frame the counter rises by unscaled time times BarSpeedEquation and is clamped to
		// targetXP. On reaching the level requirement it resets to 0 and the target drops by that
		// requirement. E.g. from 900 with a 1000 requirement and 300 gained, the target is 1200,
		// the counter wraps at 1000, the level rises and the counter then climbs to the remaining
		// 200.
		while (xpCounter < targetXP)
		{
			barSpeed = BarSpeedEquation(targetXP, xpCounter);

			xpCounter += Time.unscaledDeltaTime * barSpeed;
			if (xpCounter > targetXP)
			{
				xpCounter = targetXP;
			}

			xpBar.value = xpCounter / expGainScript.ExperienceToGainPerLevel(playerLevel);
			xpBarLabel.text = xpCounter.ToString("N0") + " / " + (expGainScript.ExperienceToGainPerLevel(playerLevel).ToString());
			if (xpCounter >= nextLvl)
			{
				xpCounter = 0;
				targetXP -= nextLvl;
				playerLevel++;
				currentLevelLabel.text = playerLevel.ToString();
				nextLvl = expGainScript.ExperienceToGainPerLevel(playerLevel);
			}
			yield return new WaitForEndOfFrame();
		}

		// The target already has any level-ups subtracted, so the next reward starts from the
		// experience within the current level.
		playerExperience = targetXP;

		expGainScript.AddExperienceToPlayer(bonusExpForFinishingMatch);

		targetXP = playerExperience + bonusExpForFinishingMatch;

		// Same animation as the time bonus, now for the 250 finish bonus.
		while (xpCounter < targetXP)
		{
			barSpeed = BarSpeedEquation(targetXP, xpCounter);

			xpCounter += Time.unscaledDeltaTime * barSpeed;
			if (xpCounter > targetXP)
			{
				xpCounter = targetXP;
			}

			xpBar.value = xpCounter / expGainScript.ExperienceToGainPerLevel(playerLevel);
			xpBarLabel.text = xpCounter.ToString("N0") + " / " + (expGainScript.ExperienceToGainPerLevel(playerLevel).ToString());
			if (xpCounter >= nextLvl)
			{
				xpCounter = 0;
				targetXP -= nextLvl;
				playerLevel++;
				currentLevelLabel.text = playerLevel.ToString();
				nextLvl = expGainScript.ExperienceToGainPerLevel(playerLevel);
			}
			yield return new WaitForEndOfFrame();
		}

		playerExperience = targetXP;

		expGainScript.AddExperienceToPlayer(bonusExpForWinningMatch);

		targetXP = playerExperience + bonusExpForWinningMatch;

		// Same animation for the win bonus; with a win bonus of 0 the loop body does not run.
		while (xpCounter < targetXP)
		{
			barSpeed = BarSpeedEquation(targetXP, xpCounter);

			xpCounter += Time.unscaledDeltaTime * barSpeed;
			if (xpCounter > targetXP)
			{
				xpCounter = targetXP;
			}

			xpBar.value = xpCounter / expGainScript.ExperienceToGainPerLevel(playerLevel);
			xpBarLabel.text = xpCounter.ToString("N0") + " / " + (expGainScript.ExperienceToGainPerLevel(playerLevel).ToString());
			if (xpCounter >= nextLvl)
			{
				xpCounter = 0;
				targetXP -= nextLvl;
				playerLevel++;
				currentLevelLabel.text = playerLevel.ToString();
				nextLvl = expGainScript.ExperienceToGainPerLevel(playerLevel);
			}
			yield return new WaitForEndOfFrame();
		}

		playerExperience = targetXP;
		yield return new WaitForSeconds(1f);

		// Reveals each trophy's large icon in list order; ranks of 3 or more keep the small
		// disabled icon set in GetTrophyStats, but the sound still plays for every entry.
		for (int i = 0; i < allTrophyDisplays.Count; i++)
		{
			if (allTrophyDisplays[i].rank == 0)
			{
				allTrophyDisplays[i].trophySprite.spriteName = "icon_trophy_1st_large";
			}
			else if (allTrophyDisplays[i].rank == 1)
			{
				allTrophyDisplays[i].trophySprite.spriteName = "icon_trophy_2nd_large";
			}
			else if (allTrophyDisplays[i].rank == 2)
			{
				allTrophyDisplays[i].trophySprite.spriteName = "icon_trophy_3rd_large";
			}

			PlayTrophyAppearsSound();

			yield return new WaitForSeconds(0.25f);
		}


		// The medal bonus is added only after all trophies have been revealed.
		expGainScript.AddExperienceToPlayer(bonusExpForWinningTrophy);

		targetXP = playerExperience + bonusExpForWinningTrophy;

		while (xpCounter < targetXP)
		{
			barSpeed = BarSpeedEquation(targetXP, xpCounter);

			xpCounter += Time.unscaledDeltaTime * barSpeed;
			if (xpCounter > targetXP)
			{
				xpCounter = targetXP;
			}

			xpBar.value = xpCounter / expGainScript.ExperienceToGainPerLevel(playerLevel);
			xpBarLabel.text = xpCounter.ToString("N0") + " / " + (expGainScript.ExperienceToGainPerLevel(playerLevel).ToString());
			if (xpCounter >= nextLvl)
			{
				xpCounter = 0;
				targetXP -= nextLvl;
				playerLevel++;
				currentLevelLabel.text = playerLevel.ToString();
				nextLvl = expGainScript.ExperienceToGainPerLevel(playerLevel);
			}
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(1f);

		// Recently unlocked items are cleared and then rebuilt before the unlock report opens, and
		// its hide callback restores this menu's navigation bar.
		Manager<RROverseer>.Instance.UnlockablesTracker.ClearRecentlyUnlocked();
		Manager<RROverseer>.Instance.UnlockablesTracker.UpdateRecentlyUnlocked();
		GUIManager.UnlockReportMenu.Show(() =>
		{
			GUIManager.MultiplayerMatchResultsMenu.RefreshNavBar(GUIPopup.SystemInputOnly);
		}, false);
	}

	/// <summary>
	/// Runs alongside the XP animation, spacing labels 1.5 seconds apart; a medal bonus of 0
	/// matches no constant and shows no label.
	/// </summary>
	IEnumerator ShowExpGainPopupsCoroutine(int expGainedForMatchTime, int bonusExpForFinishingMatch, int bonusExpForWinningMatch, int bonusExpForWinningTrophy)
	{
		SpawnRisingLabel(xpBar.gameObject, "+" + expGainedForMatchTime + " Time Bonus");
		yield return new WaitForSeconds(1.5f);
		SpawnRisingLabel(xpBar.gameObject, "+" + bonusExpForFinishingMatch + " Round Finish Bonus");
		yield return new WaitForSeconds(1.5f);
		if (bonusExpForWinningMatch != 0)
		{
			SpawnRisingLabel(xpBar.gameObject, "+" + bonusExpForWinningMatch + " Round Win Bonus");
			yield return new WaitForSeconds(1.5f);
		}

		if (bonusExpForWinningTrophy == goldMedalBonusXP)
		{
			SpawnRisingLabel(xpBar.gameObject, "+" + bonusExpForWinningTrophy + " Gold Medal Bonus");
		}
		else if (bonusExpForWinningTrophy == silverMedalBonusXP)
		{
			SpawnRisingLabel(xpBar.gameObject, "+" + bonusExpForWinningTrophy + " Silver Medal Bonus");
		}
		else if (bonusExpForWinningTrophy == bronzeMedalBonusXP)
		{
			SpawnRisingLabel(xpBar.gameObject, "+" + bonusExpForWinningTrophy + " Bronze Medal Bonus");
		}
	}


	/// <summary>
	/// Speed is XP per second: target minus half the counter, at least 400, e.g. target 1200 and
	/// counter 900 gives 750, while target 200 and counter 150 gives 125, raised to 400.
	/// </summary>
	float BarSpeedEquation(float targetXP, float xpCounter)
	{
        float barSpeed = targetXP - (xpCounter / 2);
		if (barSpeed < 400)
		{
            barSpeed = 400;
		}

        return barSpeed;
	}

	void SpawnRisingLabel(GameObject dad, string labelText)
	{
		// The rising label is parented to the XP bar and reset to the parent's origin, rotation
		// and scale, then activated before PopupNumber gets its text.
		GameObject popup = Instantiate(risingLabel, Vector3.zero, Quaternion.identity);
		popup.transform.SetParent(dad.transform, true);
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localRotation = Quaternion.identity;
		popup.transform.localScale = Vector3.one;

		PopupNumber number = popup.GetComponent<PopupNumber>();

		popup.SetActive(true);

		number.Initialize(labelText);
	}

	/// <summary>
	/// For every teammate other than the local player, each stat in which that teammate is ahead
	/// adds 1 to the matching rank. Actors on other teams or without a controller are skipped.
	/// </summary>
	void GetTrophyStats()
	{
		for (int i = 0; i < allTrophyDisplays.Count; i++)
		{
			allTrophyDisplays[i].trophySprite.spriteName = "icon_trophy_small_disabled";
		}

		avgPositionLabel.rank = 0;
		playerKillsLabel.rank = 0;
		copKillsLabel.rank = 0;
		raceTimeLabel.rank = 0;
		damageDoneLabel.rank = 0;

		OnlineStats localPlayerOnlineStats = OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.localPlayerOnlineStats;

		foreach (var i in OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs)
		{
			MultiplayerActorController actorController = i.Value.myMultiplayerActorControllerScript;
			if (actorController == null)
			{
				continue;
			}
			if (actorController.isLocalPlayer == true)
			{
				continue;
			}

			if (actorController.myTeam != OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam)
			{
				continue;
			}

			// A lower average race position counts as better.
			if (actorController.localPlayerOnlineStats.averageRacePosition < localPlayerOnlineStats.averageRacePosition)
			{
				avgPositionLabel.rank += 1;
			}
			if (localPlayerOnlineStats.averageRacePosition == 99)
			{
				avgPositionLabel.rank = 4;
			}

			if (actorController.syncCumulativeNumberOfKills > OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncCumulativeNumberOfKills)
			{
				playerKillsLabel.rank += 1;
			}

			if (actorController.localPlayerOnlineStats.syncNumberOfCopKills > localPlayerOnlineStats.syncNumberOfCopKills)
			{
				copKillsLabel.rank += 1;
			}

			// A lower best race time counts as better, but a teammate time of 0 counts as no
			// result and is ignored.
			if (actorController.localPlayerOnlineStats.syncBestRaceTime < localPlayerOnlineStats.syncBestRaceTime && actorController.localPlayerOnlineStats.syncBestRaceTime != 0)
			{
				raceTimeLabel.rank += 1;
			}
			if (localPlayerOnlineStats.syncBestRaceTime == 0)
			{
				raceTimeLabel.rank = 4;
			}

			if (actorController.localPlayerOnlineStats.syncDamageDone > localPlayerOnlineStats.syncDamageDone)
			{
				damageDoneLabel.rank += 1;
			}
		}

		// These checks run after the loop so the no-data rank of 4 also applies when there are no
		// teammates at all.
		if (localPlayerOnlineStats.averageRacePosition == 99)
		{
			avgPositionLabel.rank = 4;
		}
		if (localPlayerOnlineStats.syncBestRaceTime == 0)
		{
			raceTimeLabel.rank = 4;
		}
	}

	void FillInStats()
	{
		OnlineStats onlineStats = OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.localPlayerOnlineStats;

		// -1 accuracy is treated as no data and shown as "--"; other values are truncated to a
		// whole percent.
		if ((float)onlineStats.meleeAccuracy == -1f)
		{
			meleeAccuracyLabel.Label.text = "--";
		}
		else
		{
			int inwholeAccuracy = (int)((float)onlineStats.meleeAccuracy);
			meleeAccuracyLabel.Label.text = inwholeAccuracy.ToString() + "%";
		}

		if ((float)onlineStats.gunAccuracy == -1f)
		{
			gunAccuracyLabel.Label.text = "--";
		}
		else
		{
			int inwholeAccuracy = (int)((float)onlineStats.gunAccuracy);
			gunAccuracyLabel.Label.text = inwholeAccuracy.ToString() + "%";
		}

		killStreakLabel.Label.text = onlineStats.syncBestKillStreak.ToString();

		// A best race position of 99 is treated as no data, the same marker used for the average
		// position.
		if ((int)onlineStats.bestRacePosition == 99)
		{
			timeLabel.Label.text = "--";
		}
		else
		{
			timeLabel.Label.text = onlineStats.bestRacePosition.ToString();
		}

		closeCallsLabel.Label.text = onlineStats.syncCloseCarPasses.ToString();

		if ((float)onlineStats.averageRacePosition == 99f)
		{
			avgPositionLabel.counter.Label.text = "--";
		}
		else
		{
			// The average position is rounded to the nearest whole place for display.
			avgPositionLabel.counter.Label.text = System.Math.Round((float)onlineStats.averageRacePosition).ToString();
		}

		playerKillsLabel.counter.Label.text = OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncCumulativeNumberOfKills.ToString();
		copKillsLabel.counter.Label.text = onlineStats.syncNumberOfCopKills.ToString();
		damageDoneLabel.counter.Label.text = onlineStats.syncDamageDone.ToString();

		// A best race time of 0 means no finished race; otherwise whole seconds are shown as m:ss.
		if (onlineStats.syncBestRaceTime == 0)
		{
			raceTimeLabel.counter.Label.text = "--:--";
		}
		else
		{
			int seconds = (int)onlineStats.syncBestRaceTime;
			string minSecLapTime = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
			raceTimeLabel.counter.Label.text = minSecLapTime;
		}

		deathsLabel.Label.text = onlineStats.syncNumberOfDeaths.ToString();
	}

	public void SetVictoryOrDefeatLabel(bool teamWon)
	{
		if (teamWon == true)
		{
			victoryOrDefeatLabel.text = "VICTORY";
		}
		else
		{
			victoryOrDefeatLabel.text = "DEFEAT";
		}
	}

	public void HideMatchResultsMenu()
	{
		HideGUIPopup(false);
		isShowing = false;
	}

	public void SetCountdownLabelText(string text)
	{
		countdownLabel.text = text;
	}

	protected override void BackClicked(int playerIndex)
	{
		// Only an affirmative answer hides this menu and disconnects. The intentional-disconnect
		// flag is set before DisconnectFromServer is called.
		GUIManager.ConfirmationDialog.ShowWithChoice(playerIndex, I2.Loc.ScriptLocalization.GUI.QuitPlaythroughConfirmation, null, null, null, (ConfirmationDialog.Response response) =>
		{

			if (response == ConfirmationDialog.Response.Affirmative)
			{
				HideGUIPopup(false);

				OnlineMultiplayerController.playerWasDisconnectedIntentionally = true;
				OnlineMultiplayerController.Instance.DisconnectFromServer();
			}
		});
	}
}
