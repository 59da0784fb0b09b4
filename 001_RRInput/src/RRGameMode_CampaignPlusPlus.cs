/*
 * Drives a shuffled campaign playthrough as a chain of GUI and gameplay stages, tracked in
 * currentFlowPosition. Each stage method shows a menu or loads a scene. From its completion
 * callback it calls GoToFlowEntry with the next stage, so control passes through BikeSelect,
 * Store, MissionDetails and Gameplay. After a mission ends, it goes back to Store or on to
 * Credits, UnlockReport, PlaythroughResults, Upgrades and ToBeContinued. Mission, death and quit
 * events set playthroughEndCondition and pick the next stage through AdvanceCurrentLevel, and the
 * player list can only change while the flow sits at BikeSelect.
 */
using BradaNo.Tools;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections.ObjectModel;
using System;

public class RRGameMode_CampaignPlusPlus : RRGameMode_CampaignCommon
{
    /// <summary>
    /// How the playthrough ended; it stays None while the playthrough runs, and the mission win and
    /// fail handlers ignore further results once it is set.
    /// </summary>
    protected enum PlaythroughEndCondition
    {
        None,
        MissionFailed,
        Died,
        Quit,
        Complete,
    }

    /// <summary>
    /// Stages of the playthrough flow; GoToFlowEntry dispatches each value to its Enter method.
    /// </summary>
    enum GameFlow
    {
        None,
        BikeSelect,
        Store,
        MissionDetails,
        Gameplay,
        UnlockReport,
        PlaythroughResults,
        Upgrades,
        ToBeContinued,
        Credits,
    }

    //
    // Protected Variables
    //

    protected PlaythroughEndCondition playthroughEndCondition;

    /// <summary>
    /// Players taking part; filled through AddPlayer during bike selection or by CreateDebugPlayers
    /// on a random-scene start, and emptied on playthrough teardown.
    /// </summary>
    protected List<RRPlayer> players_CampaignPlusPlus = new List<RRPlayer>(4);

    //
    // Private Variables
    //

    ReadOnlyCollection<RRPlayer> playersRO = null;

    /// <summary>
    /// Delayed call that moves to the unlock report after everyone has died; kept so that a quit or
    /// a scene teardown can halt it.
    /// </summary>
    Coroutine playerDeathCoroutine = null;

    GameFlow currentFlowPosition;

    //
    // Properties
    //

    public override RRGameMode.Status PlaythroughStatus
    {
        get
        {
            // Quit and MissionFailed both report plain Failed; only Died maps to FailedDied.
            switch (playthroughEndCondition)
            {
                case PlaythroughEndCondition.None:
                    return RRGameMode.Status.InProgress;
                case PlaythroughEndCondition.Died:
                    return RRGameMode.Status.FailedDied;
                case PlaythroughEndCondition.MissionFailed:
                case PlaythroughEndCondition.Quit:
                    return RRGameMode.Status.Failed;
                case PlaythroughEndCondition.Complete:
                    return RRGameMode.Status.Completed;
                default:
                    BradaNo.Tools.PDLogger.LogErrorFormat("Unimplemented {0}: {1}", playthroughEndCondition.GetType(), playthroughEndCondition);
                    return RRGameMode.Status.None;
            }
        }
    }

    public override bool IsFirstMissionOfPlaythrough
    {
        get
        {
            return CurrentLevelIndex == 0;
        }
    }

    public override ReadOnlyCollection<RRPlayer> Players
    {
        get
        {
            // The read-only wrapper is made once and reads through to the live list, so players
            // added later still appear in it.
            if (playersRO == null)
                playersRO = players_CampaignPlusPlus.AsReadOnly();
            return playersRO;
        }
    }

    public GameModeDataContainer.GameModeData CampaignPlusPlusData { get; private set; }

    public override RRGameMode.Type GameType => RRGameMode.Type.Campaign_PlusPlus;
    public override GameModeDataContainer.GameModeData GameData => CampaignPlusPlusData;

    /// <summary>
    /// Counts the shuffled copy built at playthrough start, not the shared campaign data.
    /// </summary>
    public override int NumberOfLevels { get { return levelSequence.Count; } }

    //
    // Entering/Exiting Game Flow States
    //

    void GoToFlowEntry(GameFlow flowEntry)
    {
        // Transitions requested by late callbacks after this mode stopped being current are
        // dropped.
        if (RRGameMode.Current != this)
        {
            BradaNo.Tools.PDLogger.Log("This game mode is not active, aborting attempt to progress.");
            return;
        }

        // Asking for the stage that is already active does nothing, so a stage that must re-run
        // itself after a scene load calls its Enter method directly instead of coming through
        // here.
        if (currentFlowPosition == flowEntry)
            return;

        currentFlowPosition = flowEntry;
        switch (currentFlowPosition)
        {
            case GameFlow.BikeSelect:
                EnterBikeSelectForCampaignPlusPlus();
                break;
            case GameFlow.Store:
                EnterStoreForCampaignPlusPlus();
                break;
            case GameFlow.MissionDetails:
                EnterMissionDetailsForCampaignPlusPlus();
                break;
            case GameFlow.Gameplay:
                EnterGameplayForCampaignPlusPlus();
                break;
            case GameFlow.UnlockReport:
                EnterUnlockReportForCampaignPlusPlus();
                break;
            case GameFlow.PlaythroughResults:
                EnterPlaythroughResultsForCampaignPlusPlus();
                break;
            case GameFlow.Upgrades:
                EnterUpgradesForCampaignPlusPlus();
                break;
            case GameFlow.ToBeContinued:
                EnterToBeContinuedForCampaignPlusPlus();
                break;
            case GameFlow.Credits:
                EnterCreditsForCampaign();
                break;
            default:
                PDLogger.LogErrorFormat("Unimplemented {0}: {1}", currentFlowPosition.GetType(), currentFlowPosition);
                break;
        }
    }

    void EnterCreditsForCampaign()
    {
        // Credits play only once the index has reached the last entry; AdvanceCurrentLevel picks
        // Credits after the second-to-last level, so normally the index has just moved onto the
        // final level, and if it did not move the flow goes to ToBeContinued instead.
        int indexWhereCreditsAppear = levelSequence.Count - 1;
        if (CurrentLevelIndex == indexWhereCreditsAppear)
        {
            RROverseer.Instance.SwitchFromGameplayModeToGuiMode();

            // After the credits close, the flow resumes at Store, which skips the store screen for
            // the final level and moves on to mission details.
            MonoBehaviourProxy.ExecuteAfterDelay(1f, () =>
            {
                GUIManager.CreditsMenu.Show(() =>
                {
                    GoToFlowEntry(GameFlow.Store);
                });
            });
        } else
        {
            GoToFlowEntry(GameFlow.ToBeContinued);
        }
    }

    void EnterBikeSelectForCampaignPlusPlus()
    {
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();

        // The garage is shown only at the start of a fresh playthrough; every later mission and
        // any restart go straight to the store stage.
        bool shouldWeEnterTheGarage = IsFirstMissionOfPlaythrough && !IsRestartedMission;

        if (!shouldWeEnterTheGarage)
        {
            GoToFlowEntry(GameFlow.Store);
            return;
        }

        RRScene garageScene = RRScene.Garage;
        if (!garageScene.IsCurrent())
        {
            // Loads the garage and passes this method as the load callback, calling it directly
            // because GoToFlowEntry would ignore a repeat of BikeSelect.
            RROverseer.Instance.GoToSceneSync(garageScene, LoadingScreen.HintType.Random, false, EnterBikeSelectForCampaignPlusPlus);
            return;
        }

        GUIManager.BikeSelectionMenu.Show(BikeSelecitonMenu_Completed_Callback);

        // Runs when bike selection closes: each player is initialized from the shared actor prefab
        // with its list position as player index, before analytics and the store stage.
        void BikeSelecitonMenu_Completed_Callback()
        {
            RRActor playerActorPrefab = RROverseer.Instance.GeneralData.PlayerActorPrefab;
            for (int i = 0; i < players_CampaignPlusPlus.Count; i++)
            {
                players_CampaignPlusPlus[i].RRInitializePlayer(playerActorPrefab, i);
            }

            AnalyticsManager.LogCampaignEndlessStarted(players_CampaignPlusPlus.Count);

            GoToFlowEntry(GameFlow.Store);
        }
    }

    void EnterStoreForCampaignPlusPlus()
    {
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
        RROverseer.Instance.SetPauseState(true, null, 0.25f);

        RRScene currentLevelScene = CurrentLevel.Scene;

        bool isInCurrentLevelScene = currentLevelScene.IsCurrent();

        bool alreadyLoadedAMissionInThisScene = RROverseer.Instance.HasAMissionBeenLoadedInThisScene;

        // A reload is needed when the level's scene is not loaded or a mission has already run in
        // it, so each mission starts in a freshly loaded scene; this method is the load callback,
        // so its checks run again once loading is done.
        if (!isInCurrentLevelScene || alreadyLoadedAMissionInThisScene)
        {
            // Example: with a repeat index of 5, a restarted level 5 or a level index of 6 or 8
            // gets a fade to black instead of the hint screen picked here.
            LoadingScreen.HintType asyncHintType = (IsFirstMissionOfPlaythrough
                || IsRestartedMission) ? LoadingScreen.HintType.All : LoadingScreen.HintType.Random;

            if ((IsRestartedMission && CurrentLevelIndex
                    == RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed) ||
                (CurrentLevelIndex
                    == RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 1) ||
                (CurrentLevelIndex
                    == RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 3))
            {
                asyncHintType = LoadingScreen.HintType.FadeToBlack;
            }

            RROverseer.Instance.GoToSceneAsync(currentLevelScene, asyncHintType, true, EnterStoreForCampaignPlusPlus);
            return;
        }
        else
        {
            Debug.Log("Assigning HUD camera back to hud canvases.");
            // In the loaded scene, each player's HUD drops any leftover dialogue and has its
            // canvas reattached to that player's HUD camera.
            for (int i = 0; i < Players.Count; i++)
            {
                Players[i].rrHUD.HideDialogueSubtitleAndPortrait(true);
                Players[i].rrHUD.HudCanvas.worldCamera = Players[i].hudCamera;
            }
        }

        // No store before the first mission, for a restarted mission, for the final level, or for
        // the two levels after the repeat index; with a repeat index of 5, levels 6 and 7 skip it,
        // and RRDebug.ForceShowStore overrides all of this.
        bool usersCanVisitAStore =
            (!IsFirstMissionOfPlaythrough
            && !IsRestartedMission
            && CurrentLevelIndex != levelSequence.Count - 1 // Don't show the store after the mission that triggers credits. The credits should be played instead of a store
            && CurrentLevelIndex != RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 1
            && CurrentLevelIndex != RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 2);

        if (!usersCanVisitAStore && !RRDebug.ForceShowStore)
        {
            GoToFlowEntry(GameFlow.MissionDetails);
            return;
        }

        GUIManager.StoreMenu.Show(ContinueToNextState);

        void ContinueToNextState()
        {
            GoToFlowEntry(GameFlow.MissionDetails);
        }
    }

    void EnterMissionDetailsForCampaignPlusPlus()
    {
        // Mission details are skipped for a restarted repeat level, for the two levels after it
        // (the same pair that skips the store), and whenever the FullSpectrumHighway scene is
        // loaded.
        var skipMissionDetailsMenu = 
            (IsRestartedMission && CurrentLevelIndex
                    == RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed) ||
            (CurrentLevelIndex
                == RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 1) ||
            (CurrentLevelIndex
                == RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 2) ||
            RRScene.FullSpectrumHighway.IsCurrent();

        if (skipMissionDetailsMenu)
        {
            GoToFlowEntry(GameFlow.Gameplay);
        }
        else
        {
            GUIManager.MissionDetailsMenu.Show(BikeSelecitonMenu_Completed_Callback);

            void BikeSelecitonMenu_Completed_Callback()
            {
                GoToFlowEntry(GameFlow.Gameplay);
            }
        }
    }

    void EnterGameplayForCampaignPlusPlus()
    {
        // Undoes the GUI stage state by unblurring, unpausing and handing control to gameplay,
        // then turns on each player's speedrun timer display and the shared update flag that the
        // mission-end and death handlers clear.
        GUIManager.GUICamera.StopBlurringGameView(0.4f);
        RROverseer.Instance.SetPauseState(false, null, 0.25f);
        RROverseer.Instance.SwitchFromGUIModeToGameplayMode();
        RROverseer.Instance.RRActuateForGameplay();

        for (int i = 0; i < Players.Count; i++)
        {
            Players[i].rrHUD.ToggleSpeedRunTimerDisplayActivation(true);
        }

        RRHUD.speedrunTimerUpdating = true;
    }

    void EnterUnlockReportForCampaignPlusPlus()
    {
        // Reached after the last death, a quit, or any result on the final level; the report,
        // results and upgrades menus then chain into ToBeContinued.
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
        RROverseer.Instance.SetPauseState(true, null, 0.25f);

        GUIManager.UnlockReportMenu.Show(CloseCallback, true);

        void CloseCallback()
        {
            GoToFlowEntry(GameFlow.PlaythroughResults);
        }
    }

    void EnterPlaythroughResultsForCampaignPlusPlus()
    {
        GUIManager.PlaythroughResultsMenu.Show(CloseCallback);

        void CloseCallback()
        {
            GoToFlowEntry(GameFlow.Upgrades);
        }
    }

    void EnterUpgradesForCampaignPlusPlus()
    {
        GUIManager.UpgradesMenu.Show(Menu_Completed);

        void Menu_Completed()
        {
            GoToFlowEntry(GameFlow.ToBeContinued);
        }
    }

    void EnterToBeContinuedForCampaignPlusPlus()
    {
        bool didUserBeatGame = playthroughEndCondition == PlaythroughEndCondition.Complete;
        bool diedDuringPlaythrough = playthroughEndCondition == PlaythroughEndCondition.Died;
        bool missionFailedDuringPlaythrough = playthroughEndCondition == PlaythroughEndCondition.MissionFailed;

        AnalyticsManager.LogCampaignEndlessEnded(didUserBeatGame, diedDuringPlaythrough, missionFailedDuringPlaythrough, players_CampaignPlusPlus.Count);

        // Died or mission-failed playthroughs pass this mode's type to End, while completed or
        // quit ones pass null.
        RRGameMode.Type? newPlaythroughType = diedDuringPlaythrough || missionFailedDuringPlaythrough ? GameType : (RRGameMode.Type?)null;

        bool showPromptBecauseUserBeatGame = didUserBeatGame;

        // The to-be-continued prompt appears only when the game was beaten; otherwise the
        // playthrough ends at once.
        if (!showPromptBecauseUserBeatGame)
        {
            End(didUserBeatGame, newPlaythroughType);
            return;
        }

        GUIManager.ToBeContinuedMenu.Show(CloseCallback);

        void CloseCallback()
        {
            End(didUserBeatGame, newPlaythroughType);
        }
    }

    //
    // Startup
    //

    protected override bool AttemptRRInitializeForPlaythrough_GameMode()
    {
        if (!base.AttemptRRInitializeForPlaythrough_GameMode())
            return false;

        CampaignPlusPlusData = RROverseer.Instance.GameModeData.CampaignPlusPlusData;

        // Works on a copy of the normal campaign sequence, so shuffling leaves the shared data
        // untouched.
        levelSequence = RROverseer.Instance.GameModeData.CampaignNormalData.levelSequence.ToList();
        // Shuffles from the start up to a bound derived from Count - 5, keeping the final levels
        // in their fixed order.
        ListExtensions.ShuffleRange(levelSequence, 0, levelSequence.Count - 5);

        CurrentLevelIndex = 0;
        // Reshuffles until the opening level is neither DevilsCave nor RagingPlateaus with mission
        // group B; the loop only ends once some other level lands at index 0.
        while(levelSequence[0].Scene == RRScene.DevilsCave && levelSequence[0].MissionGroup == RRMission.Group.B 
            || levelSequence[0].Scene == RRScene.RagingPlateaus && levelSequence[0].MissionGroup == RRMission.Group.B ) //Does not have enough missions for start, and for other levels cause weird bugs
            ListExtensions.ShuffleRange(levelSequence, 0, levelSequence.Count - 5);

        // A playthrough started in a gameplay scene outside the garage, where no mission has run
        // yet, skips bike selection and plays the loaded scene first.
        bool inGameplayScene = !RRSceneExtensions.GetCurrent().IsMenu();
        IsPlayingFromRandomScene = inGameplayScene && !RROverseer.Instance.HasAMissionBeenLoadedInThisScene && !RRScene.Garage.IsCurrent();
        if (!IsPlayingFromRandomScene)
        {
            GoToFlowEntry(GameFlow.BikeSelect);
            return true;
        }

        // -1 means the loaded scene has no level in the sequence; the mode then falls back to the
        // debug mode and reports failure.
        int targetLevelIndex = DetermineCurrentLevelIndex();
        if (targetLevelIndex == -1)
        {
            PDLogger.LogError($"The current scene: {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name} was not found in the level sequence.");
            FallbackToDebugGameMode();
            return false;
        }

        // Set the level index so that all the levels are played appropriately..
        if (targetLevelIndex != 0)
            ListExtensions.Swap(levelSequence, 0, targetLevelIndex);

        RRActor playerActorPrefab = RROverseer.Instance.GeneralData.PlayerActorPrefab;
        // Players come from CreateDebugPlayers here because the garage, where players are normally
        // added, is skipped.
        CreateDebugPlayers(playerActorPrefab, players_CampaignPlusPlus);

        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();

        return true;
    }

    protected override bool AttemptRRTeardownForPlaythrough_GameMode()
    {
        if (!base.AttemptRRTeardownForPlaythrough_GameMode())
            return false;

        // Each player is torn down before the list is emptied, so a later playthrough starts with
        // no players.
        for (int i = 0; i < players_CampaignPlusPlus.Count; i++)
            players_CampaignPlusPlus[i].RRTeardownPlayer();

        players_CampaignPlusPlus.Clear();

        return true;
    }

    protected override bool AttemptRRInitializeForScene_GameMode()
    {
        base.AttemptRRInitializeForScene_GameMode();

        // During bike selection no mission is picked; every other scene setup takes the first
        // available mission, which assumes at least one is available.
        if (currentFlowPosition != GameFlow.BikeSelect)
        {
            CurrentMission = GetAvailableMissions()[0];
            Debug.Log($"Mission-Mission Chosen: {CurrentMission.Name.Value}");

            // A random-scene start enters the store stage once, three frames after scene setup;
            // clearing the flag keeps later scene loads from repeating it.
            if (IsPlayingFromRandomScene)
            {
                IsPlayingFromRandomScene = false;
                MonoBehaviourProxy.ExecuteActionAfterFrames(3, () => { GoToFlowEntry(GameFlow.Store); });
            }
        }

        return true;
    }

    //
    // Events to watch
    //

    protected override void MissionFailed()
    {
        // Results that arrive after the playthrough has ended by death, quit or completion are
        // ignored.
        if (playthroughEndCondition != PlaythroughEndCondition.None)
            return;

        base.MissionFailed();

        RRHUD.speedrunTimerUpdating = false;

        // A failed mission still advances to the next level unless it is the repeat level; the
        // next stage is entered only after the mission-end delay.
        GameFlow nextFlowEntry = AdvanceCurrentLevel(false);
        EndMissionWithDelay(() => GoToFlowEntry(nextFlowEntry));
    }

    protected override void MissionWon()
    {
        if (playthroughEndCondition != PlaythroughEndCondition.None)
            return;

        // Speedy Timer For HUD
        RRHUD.speedrunTimerUpdating = false;

        base.MissionWon();

        // The next stage is chosen now but entered only after the mission-end delay, as with a
        // failed mission.
        GameFlow nextFlowEntry = AdvanceCurrentLevel(true);
        EndMissionWithDelay(() => GoToFlowEntry(nextFlowEntry));
    }

    const string missionNotFoundForRestartMessageFormat = "The mission '{0}' was not found in any mission groups within the current scene so we can't restart it.";

    public override void RestartMission()
    {
        // Restarting is allowed only in editor or debug builds.
        if (!RRDebug.IsEditorOrDebugBuild)
        {
            // If this is not a debug build, refuse to continue.
            return;
        }

        Debug.LogWarning("Allowing Campaign+ mission to be restarted because this is a debug build. You will not be able to do this in release.");

        if (CurrentMission == null)
        {
            Debug.LogWarning("Attempting to restart mission, but no mission is currently active");
            RRUtility.ErrorPause();
            return;
        }

        // When the current mission maps to a mission reference, it is forced as the next mission
        // and flagged as restarted, which skips the store and, on the repeat level, the details
        // menu; otherwise only a warning is logged (none for the debug-forced mission), and the
        // flow still heads for the store stage.
        forcedNextMission = Manager<RRSceneManager>.Instance.MissionToReference(CurrentMission);
        if (forcedNextMission == null)
        {
            if (CurrentMission != Manager<RRSceneManager>.Instance.DEBUG_forcedMission)
            {
                PDLogger.LogWarningFormat(CurrentMission, missionNotFoundForRestartMessageFormat, CurrentMission.name);
            }
        }
        else
        {
            IsRestartedMission = true;
        }

        GoToFlowEntry(GameFlow.Store);
    }

    public override void PlayerDied(RRPlayer player)
    {
        base.PlayerDied(player);

        // No players are alive, so game mode is over and player lost
        if (!RRPlayer.IsAtLeastOnePlayerAlive())
        {
            RRHUD.speedrunTimerUpdating = false;
            playthroughEndCondition = PlaythroughEndCondition.Died;
            GameModeFailed();
            GameModeEnding();

            playerDeathCoroutine = MonoBehaviourProxy.ExecuteAfterDelay(9f, () => {
                GoToFlowEntry(GameFlow.UnlockReport);
            });
        }
    }

    public override void PlayerQuit()
    {
        // Halting the pending death transition keeps it from firing after the quit has already
        // moved the flow on.
        if (playerDeathCoroutine != null)
        {
            MonoBehaviourProxy.HaltCoroutine(playerDeathCoroutine);
            playerDeathCoroutine = null;
        }

        playthroughEndCondition = PlaythroughEndCondition.Quit;

        // Quitting before any mission has started, at bike selection or before the flow began,
        // ends the mode at once without failure events or menus.
        if (currentFlowPosition == GameFlow.BikeSelect || currentFlowPosition == GameFlow.None)
        {
            End();
            return;
        }

        GameModeFailed();
        GameModeEnding();

        GoToFlowEntry(GameFlow.UnlockReport);
    }

    //
    // Debug Functions
    //
        
    public override void AddPlayer(RRPlayer player)
    {
        // Players may join or leave only during bike selection, before they are initialized for
        // the playthrough.
        if (currentFlowPosition != GameFlow.BikeSelect)
        {
            Debug.LogError("Attempting to add player while not at the garage. This is not supported.");
            return;
        }
        players_CampaignPlusPlus.Add(player);
    }

    public override void RemovePlayer(RRPlayer player)
    {
        if (currentFlowPosition != GameFlow.BikeSelect)
        {
            Debug.LogError("Attempting to remove player while not at the garage. This is not supported.");
            return;
        }
        players_CampaignPlusPlus.Remove(player);
    }

    //
    // Helper Functions
    //

    GameFlow AdvanceCurrentLevel(bool missionWon)
    {
        // Clears the restart flag first; only a loss on the repeat level sets it again.
        IsRestartedMission = false;
        GameFlow nextFlowEntry;
        // Example with ten levels: any result on index 9 completes the playthrough; finishing
        // index 8 moves to 9 and picks Credits; any earlier index moves on one level and picks
        // Store, except a loss on the repeat level, which keeps the index and replays it.
        bool isFinalLevel = CurrentLevelIndex == levelSequence.Count - 1;
        bool isSecondToLastLevel = CurrentLevelIndex == levelSequence.Count - 2;
        if (isFinalLevel)
        {
            // The first player's rider is added to the profile's list of riders that beat this
            // mode, once per rider.
            string riderGUID = players_CampaignPlusPlus[0].actor.RiderAttributes.GUID;
            // Save profile data
            {
                var profile = SavedDataManager.CurrentProfileSave;
                if (!profile.ridersUsedToBeatCampaignPlusPlus.Contains(riderGUID))
                    profile.ridersUsedToBeatCampaignPlusPlus.Add(riderGUID);
            }
            playthroughEndCondition = PlaythroughEndCondition.Complete;
            // Here we don't go to the BikeSelect because we won't be making a new playthrough from here.
            nextFlowEntry = GameFlow.UnlockReport;
            GameModeWon();
            GameModeEnding();
        }
        else
        {
            if (CurrentLevelIndex == RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed && !missionWon)
            {
                IsRestartedMission = true;
            }
            else
                CurrentLevelIndex++;
            
            if (isSecondToLastLevel)
            {
                nextFlowEntry = GameFlow.Credits;
            }
            else
            {
                nextFlowEntry = GameFlow.Store;
            }

        }

        return nextFlowEntry;
    }

    protected override bool AttemptRRTeardownForScene_GameMode()
    {
        // A pending death transition is halted when the scene is torn down, so it cannot fire into
        // the next scene.
        if (playerDeathCoroutine != null)
            MonoBehaviourProxy.HaltCoroutine(playerDeathCoroutine);

        return base.AttemptRRTeardownForScene_GameMode();
    }
}
