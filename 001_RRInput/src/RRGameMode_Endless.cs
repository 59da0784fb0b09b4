/*
 * Runs an endless series of campaign levels as a chain of menu and gameplay steps, driven by
 * GoToFlowEntry and the GameFlow value it stores. Each Enter method does one of three things: it
 * shows a menu whose close callback moves to the next step, it skips ahead, or it loads a scene
 * and calls itself again once the scene is ready. A playthrough starts at bike select, then loops
 * through store, mission details and gameplay. Winning a mission moves to the next level of a
 * shuffled, trimmed list and reshuffles it at the end, so play never runs out of levels. Failure,
 * death or quit set playthroughEndCondition and pass through unlock report, results, leaderboards,
 * upgrades and a closing step that calls End. Level count and enemy kills make up a score, saved
 * per rider in the current profile as pairs of rider GUID and score text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using BradaNo.Tools;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Sony.PS4.SavedGame;


/// <summary>
/// Campaign endless gamemode
/// </summary>

public class RRGameMode_Endless : RRGameMode_CampaignCommon
{
    #region Enums
    /// <summary>
    /// Steps of the playthrough that GoToFlowEntry dispatches on; None is the value before any step
    /// has been entered.
    /// </summary>
    private enum GameFlow
    {
        None = 0,
        BikeSelect,
        Store,
        MissionDetails,
        Gameplay,
        UnlockReport,
        PlaythroughResults,
        Upgrades,
        ToBeContinued,
        Credits,
        Leaderboards
    }

    /// <summary>
    /// How the playthrough finished; None means it is still running, and MissionWon and
    /// MissionFailed ignore further results once it is set.
    /// </summary>
    protected enum PlaythroughEndCondition
    {
        None = 0,
        MissionFailed,
        Died,
        Quit,
        Complete
    }
    #endregion // Enums

    #region Properties
    /// <summary>
    /// Quit and MissionFailed both report Failed, so callers can tell death apart from other losses
    /// but cannot tell a quit from a mission failure.
    /// </summary>
    public override RRGameMode.Status PlaythroughStatus
    {
        get
        {
            switch(playthroughEndCondition)
            {
                case PlaythroughEndCondition.None:
                    return RRGameMode.Status.InProgress;
                case PlaythroughEndCondition.Died:
                    return RRGameMode.Status.FailedDied;
                case PlaythroughEndCondition.Quit:
                case PlaythroughEndCondition.MissionFailed:
                    return RRGameMode.Status.Failed;
                case PlaythroughEndCondition.Complete:
                    return RRGameMode.Status.Completed;
                default:
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", playthroughEndCondition.GetType(), playthroughEndCondition);
                    return RRGameMode.Status.None;
            }
        }
    }

    /// <summary>
    /// This is true again after AdvanceCurrentLevel wraps past the last level, because the index
    /// goes back to 0 there.
    /// </summary>
    public override bool IsFirstMissionOfPlaythrough
    {
		get { return CurrentLevelIndex == 0; }
    }

    /// <summary>
    /// The wrapper is built once and cached; it reads players_Endless live, so later adds, removes
    /// and the teardown Clear all show through it.
    /// </summary>
    public override ReadOnlyCollection<RRPlayer> Players
    {
        get
        {
            if(playersRO == null)
            {
                playersRO = players_Endless.AsReadOnly();
            }

            return playersRO;
        }
    }

    public GameModeDataContainer.GameModeData CampaignEndless
    {
        get;
        private set;
    }

    public override RRGameMode.Type GameType
    {
        get{ return RRGameMode.Type.Endless; }
    }

    public override GameModeDataContainer.GameModeData GameData
    {
        get{ return CampaignEndless; }
    }

    /// <summary>
    /// Counts the trimmed, shuffled sequence built at playthrough start, not the full campaign
    /// list.
    /// </summary>
    public override int NumberOfLevels
    {
        get{ return levelSequence.Count; }
    }

    /// <summary>
    /// Starts at 1 and grows by one per won mission, so it counts the level being played rather
    /// than the levels finished.
    /// </summary>
    public int numberOfLevelsReachedInCurrentEndlessModePlaythrough
    {
        get;
        protected set;
    }

    public int numberOfEnemiesKilledInCurrentEndlessModePlaythrough
    {
        get;
        protected set;
    }
    #endregion //Properties

    #region Instance Methods

    /// <summary>
    /// Each call adds exactly one point to the result of CalculateEndlessScore.
    /// </summary>
    public void IncrementNumberOfEnemiesKilledInCurrentPlaythrough()
    {
        numberOfEnemiesKilledInCurrentEndlessModePlaythrough++;
    }

    /// <summary>
    /// Only the active mode may move the flow, and asking for the current step again does nothing,
    /// which stops a repeated menu callback from re-entering a step. The position is stored before
    /// the Enter method runs, so an Enter method that calls GoToFlowEntry with another step simply
    /// moves on.
    /// </summary>
    private void GoToFlowEntry(GameFlow flowEntry)
    {
        if(RRGameMode.Current != this)
        {
            PDLogger.Log("This game mode is not active, aborting attempt to progress.");
            return;
        }

        if(currentFlowPosition == flowEntry)
        {
            return;
        }

        currentFlowPosition = flowEntry;
        switch(currentFlowPosition)
        {
            case GameFlow.BikeSelect:
                EnterBikeSelectForEndless();
                break;
            case GameFlow.Credits:
                EnterCreditsForEndless();
                break;
            case GameFlow.Store:
                EnterStoreForEndless();
                break;
            case GameFlow.MissionDetails:
                EnterMissionDetailsForEndless();
                break;
            case GameFlow.Gameplay:
                EnterGameplayForEndless();
                break;
            case GameFlow.UnlockReport:
                EnterUnlockReportForEndless();
                break;
            case GameFlow.PlaythroughResults:
                EnterPlaythroughResultsForEndless();
                break;
            case GameFlow.Leaderboards:
                ShowLeaderboardsForEndless();
                break;
            case GameFlow.Upgrades:
                EnterUpgradesForEndless();
                break;
            case GameFlow.ToBeContinued:
                EnterToBeContinuedForEndless();
                break;
            default:
                PDLogger.LogErrorFormat("Unimplemented {0}: {1}", currentFlowPosition.GetType(), currentFlowPosition);
                break;
        }
    }

    /// <summary>
    /// Shows the credits only when the current index is the last one in the sequence, then
    /// continues to the store; otherwise it goes straight to ToBeContinued.
    /// </summary>
    private void EnterCreditsForEndless()
    {
        if(CurrentLevelIndex == levelSequence.Count - 1)
        {
            Manager<RROverseer>.Instance.SwitchFromGameplayModeToGuiMode();
            MonoBehaviourProxy.ExecuteAfterDelay(1,
            () => GUIManager.CreditsMenu.Show(() => GoToFlowEntry(GameFlow.Store)));
        }
        else
        {
            GoToFlowEntry(GameFlow.ToBeContinued);
        }
    }

    private void EnterBikeSelectForEndless()
    {
        Manager<RROverseer>.Instance.SwitchFromGameplayModeToGuiMode();
		
		// Players are set up only at the start of a fresh playthrough; a restarted or later
		// mission goes straight on to the store.
		bool charactersNeedToBeInitialized = IsFirstMissionOfPlaythrough && !IsRestartedMission;
		if(!charactersNeedToBeInitialized)
        {
            GoToFlowEntry(GameFlow.Store);
            return;
        }

        RRScene garageScene = RRScene.Garage;
        if(!garageScene.IsCurrent())
        {
            // The load callback is this method itself rather than GoToFlowEntry, because the flow
            // is already at BikeSelect and GoToFlowEntry would return without doing anything.
            Manager<RROverseer>.Instance.GoToSceneSync(
                garageScene,
                LoadingScreen.HintType.Random,
                doGameplayInit: false,
                EnterBikeSelectForEndless);
            return;
        }

        // Players are initialised only when the menu closes, each with the general player actor
        // prefab and its list index, before analytics is logged and the store opens.
        GUIManager.BikeSelectionMenu.Show(() =>
        {
            RRActor debugActor = Manager<RROverseer>.Instance.GeneralData.PlayerActorPrefab;
            for(int i = 0; i < players_Endless.Count; i++)
            {
                players_Endless[i].RRInitializePlayer(debugActor, i);
            }

            AnalyticsManager.LogCampaignEndlessStarted(players_Endless.Count);
            GoToFlowEntry(GameFlow.Store);
        });
    }

    private void EnterStoreForEndless()
    {
        Manager<RROverseer>.Instance.SwitchFromGameplayModeToGuiMode();
        Manager<RROverseer>.Instance.SetPauseState(true, null, 0.25f);

        RRScene scene = CurrentLevel.Scene;
        bool inCorrectScene = scene.IsCurrent();
        bool missionHasAlreadyBeenLoadedInCurrentScene = Manager<RROverseer>.Instance.HasAMissionBeenLoadedInThisScene;
        // A reload also happens when the right scene is open but a mission has already run in it,
        // so each mission starts in a freshly loaded scene; the load callback calls this method
        // again.
        if(!inCorrectScene || missionHasAlreadyBeenLoadedInCurrentScene)
        {
            LoadingScreen.HintType sceneLoadHint = (IsFirstMissionOfPlaythrough || IsRestartedMission) ? LoadingScreen.HintType.OrangeRaiders : LoadingScreen.HintType.Swing;
            // With an assassin index of 7, for example, levels 8 and 10 load with a fade to black,
            // and so does level 7 when it is a restart; all others keep the hint chosen above.
            if((IsRestartedMission && CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed)
                || (CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 1)
                || (CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 3))
            {
                sceneLoadHint = LoadingScreen.HintType.FadeToBlack;
            }
            Manager<RROverseer>.Instance.GoToSceneAsync(scene, sceneLoadHint, doGameplayInit: true, onSceneLoaded: EnterStoreForEndless);
            return;
        }

        Debug.Log("Assigning HUD camera back to hud canvases.");
        // Runs once the scene is in place, so that each HUD canvas gets its player's HUD camera
        // back and any leftover dialogue is hidden.
        for(int i = 0; i < this.Players.Count; i++)
        {
            Players[i].rrHUD.HideDialogueSubtitleAndPortrait();
            Players[i].rrHUD.HudCanvas.worldCamera = Players[i].hudCamera;
        }

        // If this is not the first mission, and it is not a repeat of a mission, and it is not the last mission...
        // AND the assassin hasn't been beaten yet, and the spy hasn't been beaten yet
        bool storeWillBeShown = !IsFirstMissionOfPlaythrough 
                                && !IsRestartedMission 
                                && CurrentLevelIndex != levelSequence.Count - 1
								&& CurrentLevelIndex != Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 1
								&& !(CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 2);

        // If the store is not going to be shown, and we are not forcing it to show for debug purposes...
        if(!storeWillBeShown && !RRDebug.ForceShowStore)
        {
            GoToFlowEntry(GameFlow.MissionDetails);
            return;
        }
        // The store's close callback continues to mission details, so nothing else advances the
        // flow while the store is open.
        GUIManager.StoreMenu.Show(() =>
        {
            GoToFlowEntry(GameFlow.MissionDetails);
        });
    }

    private void EnterMissionDetailsForEndless()
    {
        // Uses the same assassin index as the store. With an index of 7, level 7 on a restart and
        // levels 8 and 9 skip the details menu, as does any level in the FullSpectrumHighway
        // scene.
        if((IsRestartedMission && CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed)
            || (CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 1)
            || (CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 2)
            || RRScene.FullSpectrumHighway.IsCurrent())
        {
            GoToFlowEntry(GameFlow.Gameplay);
            return;
        }

        GUIManager.MissionDetailsMenu.Show(() => GoToFlowEntry(GameFlow.Gameplay));
    }

    /// <summary>
    /// Removes the blur and unpauses over the same 0.25 transition used when pausing in the store,
    /// then hands control to gameplay. The flow then waits for MissionWon, MissionFailed,
    /// PlayerDied or PlayerQuit.
    /// </summary>
    private void EnterGameplayForEndless()
    {
        GUIManager.GUICamera.StopBlurringGameView(0.4f);
        Manager<RROverseer>.Instance.SetPauseState(isPaused:false, pauseTransitionTime:0.25f);
        Manager<RROverseer>.Instance.SwitchFromGUIModeToGameplayMode();
        Manager<RROverseer>.Instance.RRActuateForGameplay();
    }

    private void EnterUnlockReportForEndless()
    {
        Manager<RROverseer>.Instance.SwitchFromGameplayModeToGuiMode();
        Manager<RROverseer>.Instance.SetPauseState(true, null, 0.25f);
        // Pauses the game before the report is shown; closing it leads to the results menu, whose
        // callback in turn opens the leaderboards.
        GUIManager.UnlockReportMenu.Show(() => GoToFlowEntry(GameFlow.PlaythroughResults), true);
    }

    private void EnterPlaythroughResultsForEndless()
    {
        GUIManager.PlaythroughResultsMenu.Show(() => GoToFlowEntry(GameFlow.Leaderboards));
    }

    /// <summary>
    /// The leaderboards step sets no close callback, so the flow waits at Leaderboards until this
    /// is called from outside to continue to upgrades.
    /// </summary>
    public void BringUpUpgradesMenuAfterLeaderboardsFinishesClosing()
    {
        GoToFlowEntry(GameFlow.Upgrades);
    }

    private void EnterUpgradesForEndless()
    {
        GUIManager.UpgradesMenu.Show(() => GoToFlowEntry(GameFlow.ToBeContinued));
    }

    private void ShowLeaderboardsForEndless()
    {
        GUIManager.leaderboardsPanel.PrepareLeaderboard(LeaderboardFunctions.LeaderboardLocation.PLAYTHROUGH_RESULTS);
        GUIManager.leaderboardsPanel.Show();
    }

    private void EnterToBeContinuedForEndless()
    {
        bool didUserBeatGame = playthroughEndCondition == PlaythroughEndCondition.Complete;
        bool isDead = playthroughEndCondition == PlaythroughEndCondition.Died;
        bool didMissionFail = playthroughEndCondition == PlaythroughEndCondition.MissionFailed;

        AnalyticsManager.LogCampaignEndlessEnded(didUserBeatGame, isDead, didMissionFail, players_Endless.Count);

        // Death and mission failure pass this mode's game type to End, while quit and completion
        // pass null; a death, for example, passes Endless.
        RRGameMode.Type? newPlaythroughType = (isDead || didMissionFail) ? this.GameType : (RRGameMode.Type?)null;
        // Only a completed playthrough shows the ToBeContinued menu before ending; every other
        // outcome ends at once.
        if(!didUserBeatGame)
        {
            End(didUserBeatGame, newPlaythroughType);
            return;
        }

        GUIManager.ToBeContinuedMenu.Show(() =>
        {
            End(didUserBeatGame, newPlaythroughType);
        });
    }

    protected override bool AttemptRRInitializeForPlaythrough_GameMode()
    {
        if(!base.AttemptRRInitializeForPlaythrough_GameMode())
        {
            return false;
        }

        CampaignEndless = Manager<RROverseer>.Instance.GameModeData.CampaignEndlessData;

        //obtain list of levels and remove the ending levels
        levelSequence = new List<RRLevel>(Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.levelSequence);
        // Assumes the campaign list holds at least five levels, since RemoveRange throws
        // otherwise; the last five entries are dropped before shuffling.
        levelSequence.RemoveRange(levelSequence.Count - 5, 5);//hardcoding 5 since its just how many levels we need to remove.

        //shuffle this list
        levelSequence.Shuffle();
        CurrentLevelIndex = 0;
        // Both counters are reset here, so a new playthrough starts scoring from zero levels
        // finished and zero kills.
        numberOfLevelsReachedInCurrentEndlessModePlaythrough = 1;
        numberOfEnemiesKilledInCurrentEndlessModePlaythrough = 0;

        // Keeps reshuffling a leading range of the list until the first level is not a group B
        // mission in DevilsCave or RagingPlateaus.
        while((levelSequence[0].Scene == RRScene.DevilsCave && levelSequence[0].MissionGroup == RRMission.Group.B)
                    || (levelSequence[0].Scene == RRScene.RagingPlateaus && levelSequence[0].MissionGroup == RRMission.Group.B)) //to avoid B missions of this scene being able to play first
        {
            levelSequence.ShuffleRange(0, levelSequence.Count - 5);
        }
        //DEBUG code for when we start the game from within a level

        bool isInPlaythroughScene = !RRSceneExtensions.GetCurrent().IsMenu();
        bool missionAlreadyLoaded = Manager<RROverseer>.Instance.HasAMissionBeenLoadedInThisScene;
        // This is true when the game starts inside a gameplay scene that has no mission loaded yet
        // and is not the garage. In that case the open scene's level is moved to the front, and
        // debug players are created instead of going through bike select.
        IsPlayingFromRandomScene = isInPlaythroughScene && !missionAlreadyLoaded && !RRScene.Garage.IsCurrent();
        if(!IsPlayingFromRandomScene)
        {
            GoToFlowEntry(GameFlow.BikeSelect);
            return true;
        }

        int currentLevelIndex = DetermineCurrentLevelIndex();
        // A result of -1 means the open scene is not in the trimmed sequence, so the mode falls
        // back to the debug game mode and reports failure.
        if(currentLevelIndex == -1)
        {
            PDLogger.LogError("The current scene: " + SceneManager.GetActiveScene().name + " was not found in the level sequence.");
            FallbackToDebugGameMode();
            return false;
        }
        if(currentLevelIndex != 0)
        {
            // Swapping puts the open scene's level at index 0, so that CurrentLevel matches the
            // scene already loaded.
            levelSequence.Swap(0, currentLevelIndex);
        }

        RRActor debugActor = Manager<RROverseer>.Instance.GeneralData.PlayerActorPrefab;
        CreateDebugPlayers(debugActor, players_Endless);

        Manager<RROverseer>.Instance.SwitchFromGameplayModeToGuiMode();
        return true;
    }

    protected override bool AttemptRRTeardownForPlaythrough_GameMode()
    {
        if(!base.AttemptRRTeardownForPlaythrough_GameMode())
        {
            return false;
        }

        // Each player is torn down before the list is cleared, which also leaves the cached
        // Players wrapper empty.
        for(int i = 0; i < players_Endless.Count; i++)
        {
            players_Endless[i].RRTeardownPlayer();
        }
        players_Endless.Clear();

        return true;
    }

    protected override bool AttemptRRInitializeForScene_GameMode()
    {
        base.AttemptRRInitializeForScene_GameMode();

        // During bike select the garage has no mission to pick; at any other step the first
        // available mission becomes the current one.
        if(currentFlowPosition != GameFlow.BikeSelect)
        {
            CurrentMission = GetAvailableMissions()[0];
            UnityEngine.Debug.Log("Mission-Mission Chosen: " + CurrentMission.Name.Value);

            if(IsPlayingFromRandomScene)
            {
                IsPlayingFromRandomScene = false;
                // A start from a random scene never passes through bike select, so the store step
                // is entered here three frames later. The flag is cleared so that a later scene
                // load does not do this again.
                MonoBehaviourProxy.ExecuteActionAfterFrames(3,
                () =>
                {
                    GoToFlowEntry(GameFlow.Store);
                });
            }
        }

        return true;
    }

    protected override void MissionFailed()
    {
        // A result that arrives after the playthrough has already ended, such as after a death or
        // a quit, is ignored.
        if(playthroughEndCondition != PlaythroughEndCondition.None)
        {
            return;
        }

        base.MissionFailed();
        // AdvanceCurrentLevel picks the next step now, but the flow only moves when
        // EndMissionWithDelay runs the callback.
        GameFlow nextFlowEntry = AdvanceCurrentLevel(missionWon: false);
        EndMissionWithDelay(() => GoToFlowEntry(nextFlowEntry));
    }

    protected override void MissionWon()
    {
        if(playthroughEndCondition != PlaythroughEndCondition.None)
        {
            return;
        }

        base.MissionWon();
        GameFlow nextFlowEntry = AdvanceCurrentLevel(missionWon: true);
        EndMissionWithDelay(() => GoToFlowEntry(nextFlowEntry));
    }

    public override void RestartMission()
    {
        // Restarting does nothing outside editor and debug builds.
        if(!RRDebug.IsEditorOrDebugBuild)
        {
            return;
        }

        Debug.LogWarning("Allowing Campaign+ mission to be restarted because this is a debug build. You will not be able to do this in release.");

        if(CurrentMission == null)
        {
            Debug.LogWarning("Attempting to restart mission, but no mission is currently active");
            RRUtility.ErrorPause();
            return;
        }

        // If the mission can be found in the current scene, it is forced as the next mission and
        // flagged as a restart. Either way the flow returns to the store, where
        // EnterStoreForEndless decides whether to reload the scene.
        forcedNextMission = Manager<RRSceneManager>.Instance.MissionToReference(CurrentMission);
        if(forcedNextMission == null)
        {
            if(CurrentMission != Manager<RRSceneManager>.Instance.DEBUG_forcedMission)
            {
                PDLogger.LogWarningFormat(CurrentMission, "The mission '{0}' was not found in any mission groups within the current scene so we can't restart it.", CurrentMission.name);
            }
        }
        else
        {
            IsRestartedMission = true;
        }

        GoToFlowEntry(GameFlow.Store);
    }

    /// <summary>
    /// The playthrough ends only once no player is left alive. The UnlockReport step follows after
    /// a delay of 9, run through a stored coroutine that PlayerQuit and scene teardown can halt.
    /// </summary>
    public override void PlayerDied(RRPlayer player)
    {
        base.PlayerDied(player);
        //this if statement checks whether every player is dead.
        if(!RRPlayer.IsAtLeastOnePlayerAlive())
        {

            playthroughEndCondition = PlaythroughEndCondition.Died;

            GameModeFailed();
            GameModeEnding();
            playerDeathCoroutine = MonoBehaviourProxy.ExecuteAfterDelay(9, () => GoToFlowEntry(GameFlow.UnlockReport));
        }

    }

    public override void PlayerQuit()
    {
        if(playerDeathCoroutine != null)
            MonoBehaviourProxy.HaltCoroutine(playerDeathCoroutine);
        playthroughEndCondition = PlaythroughEndCondition.Quit;
        // Quitting during bike select, or before any step has been entered (0 is None), ends at
        // once without results; later quits go through the unlock report like a failure.
        if(currentFlowPosition == GameFlow.BikeSelect || currentFlowPosition == 0)
        {
            End();
        }
        else
        {
            GameModeFailed();
            GameModeEnding();
            GoToFlowEntry(GameFlow.UnlockReport);
        }
    }

    public override void AddPlayer(RRPlayer player)
    {
        // Players can join or leave only during bike select, before they are initialised; at any
        // other step the call is logged and ignored.
        if(currentFlowPosition != GameFlow.BikeSelect)
        {
            Debug.LogError("Attempting to add player while not at the garage. This is not supported.");
            return;
        }

        players_Endless.Add(player);
    }

    public override void RemovePlayer(RRPlayer player)
    {
        if(currentFlowPosition != GameFlow.BikeSelect)
        {
            Debug.LogError("Attempting to remove player while not at the garage. This is not supported.");
            return;
        }

        players_Endless.Remove(player);
    }

    public void savePlayerEndlessScores()
    {
        // Only the first player's rider is scored. Each profile entry is a two-item list holding
        // the rider GUID and the score as text.
        string selectedRiderGUID = players_Endless[0].actor.RiderAttributes.GUID;

        SavedDataManager.PlayerSave currentProfile = SavedDataManager.CurrentProfileSave;

        bool isSelectedRiderAlreadyPresent = false;

        //look through the 2d list for a duplicate and update if needed
        for(int riderNum = 0; riderNum < currentProfile.riderHighscoreInEndlessMode.Count; riderNum++)
        {
            // Every matching entry is raised if the current score is higher; int.Parse throws if
            // the stored text is not an integer.
            if(currentProfile.riderHighscoreInEndlessMode[riderNum][0] == selectedRiderGUID) //if that particular index matches the riderguid
            {
                isSelectedRiderAlreadyPresent = true;
                // CalculateEndlessScore(false) leaves out the level in progress. After the first
                // win the level counter is 2, so with 3 kills the score is 10 * 1 + 3 = 13.
                if(int.Parse(currentProfile.riderHighscoreInEndlessMode[riderNum][1]) < CalculateEndlessScore(false))
                {
                    currentProfile.riderHighscoreInEndlessMode[riderNum][1] = CalculateEndlessScore(false).ToString();
                }
            }

        }
        //add a new entry in case the rider wasn't in the 2d list in the first place
        if(!isSelectedRiderAlreadyPresent)
        {
            // CalculateEndlessScore() uses its default of false, so a new entry is scored the same
            // way as an update.
            List<string> riderWithTheirNewHighscore = new List<string>()
            {
                selectedRiderGUID,
                CalculateEndlessScore().ToString()
            };
            currentProfile.riderHighscoreInEndlessMode.Add(riderWithTheirNewHighscore);

        }
    }

    /// <summary>
    /// Clears the restart flag for both outcomes. A loss marks the playthrough as failed and
    /// returns UnlockReport without moving the index.
    /// </summary>
    private GameFlow AdvanceCurrentLevel(bool missionWon)
    {
        IsRestartedMission = false;

        if(!missionWon)
        {
            playthroughEndCondition = PlaythroughEndCondition.MissionFailed;
            GameModeFailed();
            GameModeEnding();
            return GameFlow.UnlockReport;
        }

        GameFlow nextFlowEntry = GameFlow.Store;
        // Past the last level the whole trimmed list is reshuffled and play restarts at index 0.
        // With 20 levels, for example, winning at index 19 sets the index back to 0.
        bool atLastLevel = CurrentLevelIndex == levelSequence.Count - 1;

        //reshuffle if atLastLevel
        if(atLastLevel)
        {
            levelSequence.Shuffle();
            CurrentLevelIndex = 0;
        }
        else
        {
            CurrentLevelIndex++;
        }

        // The counter goes up before the score is saved, so the save counts the just-won level as
        // finished.
        numberOfLevelsReachedInCurrentEndlessModePlaythrough++;

        //check if new highscore is set
        savePlayerEndlessScores();

        return nextFlowEntry;
    }

    /// <summary>
    /// Gives 10 points per finished level plus one per enemy kill. With the counter at 4 and 5
    /// kills, false gives 10 * 3 + 5 = 35 and true gives 10 * 4 + 5 = 45.
    /// </summary>
    public int CalculateEndlessScore(bool currentMissionIsCompleted = false)
    {
        int levelsReached;
        if(currentMissionIsCompleted == true)
        {
            levelsReached = numberOfLevelsReachedInCurrentEndlessModePlaythrough;
        }
        else
        {
            levelsReached = numberOfLevelsReachedInCurrentEndlessModePlaythrough - 1;
        }

        int minPointsPerLevel = 10;
        int pointsPerSection = minPointsPerLevel * (levelsReached);

        int enemyKills = numberOfEnemiesKilledInCurrentEndlessModePlaythrough;
        return pointsPerSection + enemyKills;
    }

    /// <summary>
    /// Returns 0 when the rider has no entry; if several entries match, the last one wins.
    /// </summary>
    public int GetEndlessHighscoreForRider(string riderGUID)
    {
        SavedDataManager.PlayerSave currentProfile = SavedDataManager.CurrentProfileSave;
        int highScore = 0;

        for(int riderNum = 0; riderNum < currentProfile.riderHighscoreInEndlessMode.Count; riderNum++)
        {
            if(currentProfile.riderHighscoreInEndlessMode[riderNum][0] == riderGUID) //if that particular index matches the riderguid
            {
                highScore = int.Parse(currentProfile.riderHighscoreInEndlessMode[riderNum][1]);
            }
        }
        return highScore;
    }

    /// <summary>
    /// Picks one of three colours by threshold, with components written on a 0 to 255 scale and
    /// divided by 255. Above 200 gives (255, 223, 0), 101 to 200 gives (192, 192, 192), and 100 or
    /// less, including negatives, gives (255, 153, 0).
    /// </summary>
    public Color GetColorForEndlessProgress(int highscore)
    {

        float r = 1f;
        float g = 1f;
        float b = 1f;

        if(highscore >200)
        {
            r = 255f;
            g = 223f;
            b = 0f;
        }
        else if(highscore>100)
        {
            r = 192f;
            g = 192f;
            b = 192f;
        }
        else
        {
            r = 255f;
            g = 153f;
            b = 0f;
        }

        return new Color((r/255f), (g/255f), (b/255f));
    }

    #endregion

	/// <summary>
	/// Halting the stored death coroutine keeps a pending UnlockReport step from firing after the
	/// scene has been torn down.
	/// </summary>
	protected override bool AttemptRRTeardownForScene_GameMode()
	{
	    if(playerDeathCoroutine != null)
		{
            MonoBehaviourProxy.HaltCoroutine(playerDeathCoroutine);
		}

		return base.AttemptRRTeardownForScene_GameMode();
	}

    /// <summary>
    /// Created with room for four players. It is changed only during bike select, through AddPlayer
    /// and RemovePlayer, and is cleared at playthrough teardown.
    /// </summary>
    protected List<RRPlayer> players_Endless = new List<RRPlayer>(4);
    protected PlaythroughEndCondition playthroughEndCondition;
    private ReadOnlyCollection<RRPlayer> playersRO;
    private Coroutine playerDeathCoroutine;
    /// <summary>
    /// Starts as None, which PlayerQuit treats the same as bike select.
    /// </summary>
    private GameFlow currentFlowPosition;
}
