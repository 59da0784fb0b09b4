using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// The campaigns played through the levels in their set order (the campaign, the Halloween campaign and Campaign+), from
/// the level the player chose (or the one a crashed playthrough was saved at) to the end. A failed mission costs health and the campaign goes
/// on, except that the assassin level is repeated until won; the credits follow the second-to-last level.
/// </summary>
public abstract class RRGameMode_CampaignLevels : RRGameMode_CampaignCommon
{
    protected enum PlaythroughEndCondition
    {
        None,
        MissionFailed,
        Died,
        Quit,
        Complete,
    }

    enum GameFlow
    {
        None,
        BikeSelect,
        OpeningCutscene,
        Store,
        MissionDetails,
        Gameplay,
        UnlockReport,
        PlaythroughResults,
        Upgrades,
        ToBeContinued,
        Credits,
    }

    readonly RRGameMode.Type gameType;
    protected PlaythroughEndCondition playthroughEndCondition;
    protected List<RRPlayer> players_Campaign = new List<RRPlayer>(4);
    ReadOnlyCollection<RRPlayer> playersRO;
    Coroutine playerDeathCoroutine;
    GameFlow currentFlowPosition;
    int firstLevelIndexOfPlaythrough;

    protected RRGameMode_CampaignLevels(RRGameMode.Type gameType)
    {
        this.gameType = gameType;
    }

    //
    // Properties
    //

    public override RRGameMode.Type GameType { get { return gameType; } }

    public override GameModeDataContainer.GameModeData GameData
    {
        get
        {
            GameModeDataContainer data = RROverseer.Instance.GameModeData;
            switch (gameType)
            {
                case RRGameMode.Type.Campaign_Plus:
                    return data.CampaignPlusData;
                case RRGameMode.Type.Campaign_Halloween:
                    return data.CampaignHalloweenData;
                default:
                    return data.CampaignNormalData;
            }
        }
    }

    public override RRGameMode.Status PlaythroughStatus
    {
        get
        {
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
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", playthroughEndCondition.GetType(), playthroughEndCondition);
                    return RRGameMode.Status.None;
            }
        }
    }

    public override bool IsFirstMissionOfPlaythrough { get { return CurrentLevelIndex == firstLevelIndexOfPlaythrough; } }

    public override ReadOnlyCollection<RRPlayer> Players
    {
        get { return playersRO ?? (playersRO = players_Campaign.AsReadOnly()); }
    }

    public override int NumberOfLevels { get { return levelSequence.Count; } }

    int AssassinLevelIndex { get { return RROverseer.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed; } }

    //
    // Game flow
    //

    void GoToFlowEntry(GameFlow flowEntry)
    {
        if (RRGameMode.Current != this)
        {
            PDLogger.Log("This game mode is not active, aborting attempt to progress.");
            return;
        }

        if (currentFlowPosition == flowEntry)
            return;

        currentFlowPosition = flowEntry;
        switch (currentFlowPosition)
        {
            case GameFlow.BikeSelect:
                EnterBikeSelect();
                break;
            case GameFlow.OpeningCutscene:
                GUIManager.OpeningCutscene.Show(() => GoToFlowEntry(GameFlow.Store));
                break;
            case GameFlow.Store:
                EnterStore();
                break;
            case GameFlow.MissionDetails:
                EnterMissionDetails();
                break;
            case GameFlow.Gameplay:
                EnterGameplay();
                break;
            case GameFlow.UnlockReport:
                RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
                RROverseer.Instance.SetPauseState(true, null, 0.25f);
                GUIManager.UnlockReportMenu.Show(() => GoToFlowEntry(GameFlow.PlaythroughResults), true);
                break;
            case GameFlow.PlaythroughResults:
                GUIManager.PlaythroughResultsMenu.Show(() => GoToFlowEntry(UseSkillTree ? GameFlow.Upgrades : GameFlow.ToBeContinued));
                break;
            case GameFlow.Upgrades:
                GUIManager.UpgradesMenu.Show(() => GoToFlowEntry(GameFlow.ToBeContinued));
                break;
            case GameFlow.ToBeContinued:
                EnterToBeContinued();
                break;
            case GameFlow.Credits:
                RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
                MonoBehaviourProxy.ExecuteAfterDelay(1f, () => GUIManager.CreditsMenu.Show(() => GoToFlowEntry(GameFlow.Store)));
                break;
            default:
                PDLogger.LogErrorFormat("Unimplemented {0}: {1}", currentFlowPosition.GetType(), currentFlowPosition);
                break;
        }
    }

    void EnterBikeSelect()
    {
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();

        if (!IsFirstMissionOfPlaythrough || IsRestartedMission)
        {
            GoToFlowEntry(GameFlow.Store);
            return;
        }

        if (!RRScene.Garage.IsCurrent())
        {
            RROverseer.Instance.GoToSceneSync(RRScene.Garage, LoadingScreen.HintType.Random, false, EnterBikeSelect);
            return;
        }

        GUIManager.BikeSelectionMenu.Show(() =>
        {
            RRActor playerActorPrefab = RROverseer.Instance.GeneralData.PlayerActorPrefab;
            for (int i = 0; i < players_Campaign.Count; i++)
                players_Campaign[i].RRInitializePlayer(playerActorPrefab, i);

            // The opening cutscene belongs to the start of the story only.
            bool startsTheStory = CurrentLevelIndex == 0 && gameType != RRGameMode.Type.Campaign_Halloween;
            GoToFlowEntry(startsTheStory ? GameFlow.OpeningCutscene : GameFlow.Store);
        });
    }

    void EnterStore()
    {
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
        RROverseer.Instance.SetPauseState(true, null, 0.25f);

        RRScene levelScene = CurrentLevel.Scene;
        if (!levelScene.IsCurrent() || RROverseer.Instance.HasAMissionBeenLoadedInThisScene)
        {
            LoadingScreen.HintType hintType = (IsFirstMissionOfPlaythrough || IsRestartedMission) ? LoadingScreen.HintType.All : LoadingScreen.HintType.Random;
            if ((IsRestartedMission && CurrentLevelIndex == AssassinLevelIndex)
                || CurrentLevelIndex == AssassinLevelIndex + 1
                || CurrentLevelIndex == AssassinLevelIndex + 3)
            {
                hintType = LoadingScreen.HintType.FadeToBlack;
            }

            RROverseer.Instance.GoToSceneAsync(levelScene, hintType, true, EnterStore);
            return;
        }

        for (int i = 0; i < Players.Count; i++)
        {
            Players[i].rrHUD.HideDialogueSubtitleAndPortrait(true);
            Players[i].rrHUD.HudCanvas.worldCamera = Players[i].hudCamera;
        }

        // No store before the first or a repeated mission, after the mission that triggers the credits, or around the assassin.
        bool usersCanVisitAStore = !IsFirstMissionOfPlaythrough
            && !IsRestartedMission
            && CurrentLevelIndex != levelSequence.Count - 1
            && CurrentLevelIndex != AssassinLevelIndex + 1
            && CurrentLevelIndex != AssassinLevelIndex + 2;

        if (!usersCanVisitAStore && !RRDebug.ForceShowStore)
        {
            GoToFlowEntry(GameFlow.MissionDetails);
            return;
        }

        GUIManager.StoreMenu.Show(() => GoToFlowEntry(GameFlow.MissionDetails));
    }

    void EnterMissionDetails()
    {
        bool skipMissionDetails = (IsRestartedMission && CurrentLevelIndex == AssassinLevelIndex)
            || CurrentLevelIndex == AssassinLevelIndex + 1
            || CurrentLevelIndex == AssassinLevelIndex + 2
            || RRScene.FullSpectrumHighway.IsCurrent();

        if (skipMissionDetails)
        {
            GoToFlowEntry(GameFlow.Gameplay);
            return;
        }

        GUIManager.MissionDetailsMenu.Show(() => GoToFlowEntry(GameFlow.Gameplay));
    }

    void EnterGameplay()
    {
        GUIManager.GUICamera.StopBlurringGameView(0.4f);
        RROverseer.Instance.SetPauseState(false, null, 0.25f);
        RROverseer.Instance.SwitchFromGUIModeToGameplayMode();
        RROverseer.Instance.RRActuateForGameplay();
    }

    void EnterToBeContinued()
    {
        bool didUserBeatGame = playthroughEndCondition == PlaythroughEndCondition.Complete;
        bool died = playthroughEndCondition == PlaythroughEndCondition.Died;

        // Dying sends the riders back to the garage for a new run of the same campaign.
        RRGameMode.Type? newPlaythroughType = died ? gameType : (RRGameMode.Type?)null;

        if (!didUserBeatGame)
        {
            End(false, newPlaythroughType);
            return;
        }

        GUIManager.ToBeContinuedMenu.Show(() => End(true, newPlaythroughType));
    }

    //
    // Life cycle
    //

    protected override bool AttemptRRInitializeForPlaythrough_GameMode()
    {
        if (!base.AttemptRRInitializeForPlaythrough_GameMode())
            return false;

        GameModeDataContainer.GameModeData_CampaignNormal levelData = gameType == RRGameMode.Type.Campaign_Halloween
            ? RROverseer.Instance.GameModeData.CampaignHalloweenData
            : RROverseer.Instance.GameModeData.CampaignNormalData;
        levelSequence = new List<RRLevel>(levelData.levelSequence);
        playthroughEndCondition = PlaythroughEndCondition.None;
        currentFlowPosition = GameFlow.None;

        // A continued campaign starts where it was saved, a new one at the level skip chosen (0 without one).
        SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;
        CampaignState restoreState = gameType == RRGameMode.Type.Campaign ? save.crashRestoreState : null;
        int startIndex = restoreState != null ? restoreState.levelIndex : (gameType == RRGameMode.Type.Campaign ? save.levelSkipTargetMission : 0);
        CurrentLevelIndex = Mathf.Clamp(startIndex, 0, levelSequence.Count - 1);

        if (IsPlayingFromRandomScene)
        {
            int sceneLevelIndex = DetermineCurrentLevelIndex();
            if (sceneLevelIndex == -1)
            {
                PDLogger.LogError("The current scene: " + RRSceneExtensions.GetCurrentName() + " was not found in the level sequence.");
                FallbackToDebugGameMode();
                return false;
            }

            CurrentLevelIndex = sceneLevelIndex;
            firstLevelIndexOfPlaythrough = CurrentLevelIndex;
            CreateDebugPlayers(RROverseer.Instance.GeneralData.PlayerActorPrefab, players_Campaign);
            RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
            return true;
        }

        firstLevelIndexOfPlaythrough = CurrentLevelIndex;
        GoToFlowEntry(GameFlow.BikeSelect);
        return true;
    }

    protected override bool AttemptRRTeardownForPlaythrough_GameMode()
    {
        if (!base.AttemptRRTeardownForPlaythrough_GameMode())
            return false;

        for (int i = 0; i < players_Campaign.Count; i++)
            players_Campaign[i].RRTeardownPlayer();

        players_Campaign.Clear();
        return true;
    }

    protected override bool AttemptRRInitializeForScene_GameMode()
    {
        base.AttemptRRInitializeForScene_GameMode();

        if (currentFlowPosition != GameFlow.BikeSelect && !RRScene.Garage.IsCurrent())
        {
            RRMission[] missions = GetAvailableMissions();
            if (missions.Length == 0)
            {
                PDLogger.LogError("No mission to play in scene " + RRSceneExtensions.GetCurrentName() + ".");
                return false;
            }

            CurrentMission = missions[0];
            Debug.Log("Mission-Mission Chosen: " + CurrentMission.Name.Value);

            if (IsPlayingFromRandomScene)
            {
                IsPlayingFromRandomScene = false;
                MonoBehaviourProxy.ExecuteActionAfterFrames(3, () => GoToFlowEntry(GameFlow.Store));
            }
        }

        return true;
    }

    protected override bool AttemptRRTeardownForScene_GameMode()
    {
        if (playerDeathCoroutine != null)
            MonoBehaviourProxy.HaltCoroutine(playerDeathCoroutine);

        return base.AttemptRRTeardownForScene_GameMode();
    }

    //
    // Events
    //

    protected override void MissionWon()
    {
        if (playthroughEndCondition != PlaythroughEndCondition.None)
            return;

        base.MissionWon();
        GameFlow nextFlowEntry = AdvanceCurrentLevel(true);
        EndMissionWithDelay(() => GoToFlowEntry(nextFlowEntry));
    }

    protected override void MissionFailed()
    {
        if (playthroughEndCondition != PlaythroughEndCondition.None)
            return;

        base.MissionFailed();
        GameFlow nextFlowEntry = AdvanceCurrentLevel(false);
        EndMissionWithDelay(() => GoToFlowEntry(nextFlowEntry));
    }

    public override void RestartMission()
    {
        if (!RRDebug.IsEditorOrDebugBuild)
            return;

        if (CurrentMission == null)
        {
            Debug.LogWarning("Attempting to restart mission, but no mission is currently active");
            return;
        }

        forcedNextMission = Manager<RRSceneManager>.Instance.MissionToReference(CurrentMission);
        IsRestartedMission = true;
        GoToFlowEntry(GameFlow.Store);
    }

    public override void PlayerDied(RRPlayer player)
    {
        base.PlayerDied(player);

        if (!RRPlayer.IsAtLeastOnePlayerAlive())
        {
            playthroughEndCondition = PlaythroughEndCondition.Died;
            SavedDataManager.CurrentProfileSave.crashRestoreState = null;
            GameModeFailed();
            GameModeEnding();
            playerDeathCoroutine = MonoBehaviourProxy.ExecuteAfterDelay(9f, () => GoToFlowEntry(GameFlow.UnlockReport));
        }
    }

    public override void PlayerQuit()
    {
        if (playerDeathCoroutine != null)
            MonoBehaviourProxy.HaltCoroutine(playerDeathCoroutine);
        playthroughEndCondition = PlaythroughEndCondition.Quit;

        if (currentFlowPosition == GameFlow.BikeSelect || currentFlowPosition == GameFlow.None)
        {
            End();
            return;
        }

        // The saved state stays, so the campaign can be continued from the main menu.
        GameModeFailed();
        GameModeEnding();
        GoToFlowEntry(GameFlow.UnlockReport);
    }

    public override void AddPlayer(RRPlayer player)
    {
        if (currentFlowPosition != GameFlow.BikeSelect)
        {
            Debug.LogError("Attempting to add player while not at the garage. This is not supported.");
            return;
        }

        players_Campaign.Add(player);
    }

    public override void RemovePlayer(RRPlayer player)
    {
        if (currentFlowPosition != GameFlow.BikeSelect)
        {
            Debug.LogError("Attempting to remove player while not at the garage. This is not supported.");
            return;
        }

        players_Campaign.Remove(player);
    }

    //
    // Helpers
    //

    GameFlow AdvanceCurrentLevel(bool missionWon)
    {
        IsRestartedMission = false;
        SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;

        if (CurrentLevelIndex == levelSequence.Count - 1)
        {
            SaveCampaignBeaten(save);
            save.crashRestoreState = null;
            SavedDataManager.SaveCurrentProfileSaveAsync();

            playthroughEndCondition = PlaythroughEndCondition.Complete;
            GameModeWon();
            GameModeEnding();
            return GameFlow.UnlockReport;
        }

        bool isSecondToLastLevel = CurrentLevelIndex == levelSequence.Count - 2;
        if (CurrentLevelIndex == AssassinLevelIndex && !missionWon)
            IsRestartedMission = true;
        else
            CurrentLevelIndex++;

        SaveCrashRestoreState(save);
        return isSecondToLastLevel ? GameFlow.Credits : GameFlow.Store;
    }

    void SaveCampaignBeaten(SavedDataManager.PlayerSave save)
    {
        List<string> ridersUsed = gameType == RRGameMode.Type.Campaign_Plus ? save.ridersUsedToBeatCampaignPlus : save.ridersUsedToBeatCampaign;
        for (int i = 0; i < players_Campaign.Count; i++)
        {
            string riderGUID = players_Campaign[i].actor.RiderAttributes.GUID;
            if (!ridersUsed.Contains(riderGUID))
                ridersUsed.Add(riderGUID);
        }

        if (gameType == RRGameMode.Type.Campaign_Plus)
            save.hasBeatenCampaignPlus = true;
        else
            save.hasBeatenCampaign = true;
    }

    /// <summary>
    /// Saves where the campaign stands, so that it can be continued from the main menu after a crash or a quit.
    /// </summary>
    void SaveCrashRestoreState(SavedDataManager.PlayerSave save)
    {
        if (gameType != RRGameMode.Type.Campaign)
            return;

        CampaignState state = new CampaignState();
        state.levelIndex = CurrentLevelIndex;
        state.playerStates = new PlayerState[players_Campaign.Count];
        for (int i = 0; i < players_Campaign.Count; i++)
        {
            RRPlayer player = players_Campaign[i];
            state.playerStates[i] = new PlayerState
            {
                playerMaxHealth = player.stats.currentMaxHealth,
                playerHealth = player.health.CurrentHealth,
                playerNitro = player.stats.CurrentNitro,
                playerCash = player.stats.currentMoney,
                playerXP = player.stats.currentXP,
            };
        }

        save.crashRestoreState = state;
        SavedDataManager.SaveCurrentProfileSaveAsync();
    }
}
