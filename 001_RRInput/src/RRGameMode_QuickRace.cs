using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Quick race ("classic"): after the garage the players pick races from the quick race list and ride them one after
/// another, each a single mission with its own weapon level. Quitting a race returns to the list; quitting the list
/// returns to the main menu.
/// </summary>
public class RRGameMode_QuickRace : RRGameMode
{
    enum GameFlow
    {
        None,
        BikeSelect,
        LevelSelect,
        LoadRace,
        MissionDetails,
        Gameplay,
    }

    readonly List<RRPlayer> players_QuickRace = new List<RRPlayer>(4);
    ReadOnlyCollection<RRPlayer> playersRO;
    MissionReference[] missionSequence = new MissionReference[0];
    GameFlow currentFlowPosition;
    bool hasQuit;

    //
    // Properties
    //

    /// <summary>The race being ridden (or about to be).</summary>
    public MissionReference CurrentMissionReference
    {
        get { return CurrentLevelIndex < missionSequence.Length ? missionSequence[CurrentLevelIndex] : MissionReference.Empty; }
    }

    public override ReadOnlyCollection<RRPlayer> Players
    {
        get { return playersRO ?? (playersRO = players_QuickRace.AsReadOnly()); }
    }

    public override RRGameMode.Type GameType { get { return RRGameMode.Type.QuickRace; } }
    public override GameModeDataContainer.GameModeData GameData { get { return RROverseer.Instance.GameModeData.QuickRaceData; } }
    public override int NumberOfLevels { get { return missionSequence.Length; } }
    public override RRGameMode.Status PlaythroughStatus { get { return hasQuit ? RRGameMode.Status.Failed : RRGameMode.Status.InProgress; } }
    public override bool IsFirstMissionOfPlaythrough { get { return CurrentLevelIndex == 0; } }
    public override RRScene TargetScene { get { return CurrentMissionReference.Scene; } }

    /// <summary>
    /// The races to ride next, in order (the quick race list sets one before it closes).
    /// </summary>
    public void SetMissionSequence(MissionReference[] missions)
    {
        missionSequence = missions ?? new MissionReference[0];
        CurrentLevelIndex = 0;
        IsRestartedMission = false;
    }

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

        currentFlowPosition = flowEntry;
        switch (flowEntry)
        {
            case GameFlow.BikeSelect:
                EnterBikeSelect();
                break;
            case GameFlow.LevelSelect:
                RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
                RROverseer.Instance.SetPauseState(true, null, 0.25f);
                GUIManager.QuickRaceLevelSelectMenu.Show(() => GoToFlowEntry(GameFlow.LoadRace));
                break;
            case GameFlow.LoadRace:
                EnterLoadRace();
                break;
            case GameFlow.MissionDetails:
                GUIManager.MissionDetailsMenu.Show(() => GoToFlowEntry(GameFlow.Gameplay));
                break;
            case GameFlow.Gameplay:
                GUIManager.GUICamera.StopBlurringGameView(0.4f);
                RROverseer.Instance.SetPauseState(false, null, 0.25f);
                RROverseer.Instance.SwitchFromGUIModeToGameplayMode();
                RROverseer.Instance.RRActuateForGameplay();
                break;
            default:
                PDLogger.LogErrorFormat("Unimplemented {0}: {1}", flowEntry.GetType(), flowEntry);
                break;
        }
    }

    void EnterBikeSelect()
    {
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();

        if (!RRScene.Garage.IsCurrent())
        {
            RROverseer.Instance.GoToSceneSync(RRScene.Garage, LoadingScreen.HintType.Random, false, EnterBikeSelect);
            return;
        }

        GUIManager.BikeSelectionMenu.Show(() =>
        {
            RRActor playerActorPrefab = RROverseer.Instance.GeneralData.PlayerActorPrefab;
            for (int i = 0; i < players_QuickRace.Count; i++)
                players_QuickRace[i].RRInitializePlayer(playerActorPrefab, i);

            GoToFlowEntry(GameFlow.LevelSelect);
        });
    }

    void EnterLoadRace()
    {
        if (missionSequence.Length == 0)
        {
            PDLogger.LogWarning("No quick race was chosen.");
            GoToFlowEntry(GameFlow.LevelSelect);
            return;
        }

        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
        RROverseer.Instance.SetPauseState(true, null, 0.25f);

        RRScene raceScene = CurrentMissionReference.Scene;
        if (!raceScene.IsCurrent() || RROverseer.Instance.HasAMissionBeenLoadedInThisScene)
        {
            RROverseer.Instance.GoToSceneAsync(raceScene, LoadingScreen.HintType.Random, true, EnterLoadRace);
            return;
        }

        // Every race starts with every rider on his bike.
        for (int i = 0; i < players_QuickRace.Count; i++)
            players_QuickRace[i].Resurrect();

        GoToFlowEntry(IsRestartedMission ? GameFlow.Gameplay : GameFlow.MissionDetails);
    }

    //
    // Life cycle
    //

    protected override bool AttemptRRInitializeForPlaythrough_GameMode()
    {
        if (!base.AttemptRRInitializeForPlaythrough_GameMode())
            return false;

        hasQuit = false;
        currentFlowPosition = GameFlow.None;

        if (!IsPlayingFromRandomScene)
        {
            GoToFlowEntry(GameFlow.BikeSelect);
            return true;
        }

        // Started from a race scene: ride the first quick race set there.
        ReadOnlyCollection<MissionReference> quickRaces = RROverseer.Instance.GeneralData.QuickRaceMissions;
        for (int i = 0; i < quickRaces.Count; i++)
        {
            if (quickRaces[i].Scene.IsCurrent())
            {
                SetMissionSequence(new MissionReference[] { quickRaces[i] });
                break;
            }
        }

        CreateDebugPlayers(RROverseer.Instance.GeneralData.PlayerActorPrefab, players_QuickRace);
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
        return true;
    }

    protected override bool AttemptRRTeardownForPlaythrough_GameMode()
    {
        if (!base.AttemptRRTeardownForPlaythrough_GameMode())
            return false;

        for (int i = 0; i < players_QuickRace.Count; i++)
            players_QuickRace[i].RRTeardownPlayer();

        players_QuickRace.Clear();
        return true;
    }

    protected override bool AttemptRRInitializeForScene_GameMode()
    {
        base.AttemptRRInitializeForScene_GameMode();

        RRSceneManager sceneManager = Manager<RRSceneManager>.Instance;
        if (RRScene.Garage.IsCurrent() || sceneManager == null)
            return true;

        CurrentMission = sceneManager.DEBUG_forcedMission != null ? sceneManager.DEBUG_forcedMission : sceneManager.ReferenceToMission(CurrentMissionReference);
        if (CurrentMission == null)
        {
            RRMission[] quickRaceMissions = sceneManager.GetAvailableMissions(RRMission.Group.QuickRace);
            CurrentMission = quickRaceMissions.Length > 0 ? quickRaceMissions[0] : null;
        }

        if (CurrentMission == null)
        {
            PDLogger.LogError("No quick race to ride in scene " + RRSceneExtensions.GetCurrentName() + ".");
            return false;
        }

        Debug.Log("Mission-Mission Chosen: " + CurrentMission.Name.Value);

        if (IsPlayingFromRandomScene)
        {
            IsPlayingFromRandomScene = false;
            MonoBehaviourProxy.ExecuteActionAfterFrames(3, () => GoToFlowEntry(GameFlow.MissionDetails));
        }

        return true;
    }

    //
    // Events
    //

    protected override void MissionWon()
    {
        base.MissionWon();
        EndMissionWithDelay(ShowResults);
    }

    protected override void MissionFailed()
    {
        base.MissionFailed();
        EndMissionWithDelay(ShowResults);
    }

    /// <summary>The race's results, then the next race.</summary>
    void ShowResults()
    {
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
        GUIManager.QuickRaceResultsMenu.Show(CurrentMission.ID, GoToNextRace);
    }

    void GoToNextRace()
    {
        if (currentFlowPosition != GameFlow.Gameplay)
            return;

        IsRestartedMission = false;
        if (CurrentLevelIndex < missionSequence.Length - 1)
        {
            CurrentLevelIndex++;
            GoToFlowEntry(GameFlow.LoadRace);
            return;
        }

        GoToFlowEntry(GameFlow.LevelSelect);
    }

    /// <summary>Rides the current race again from its start (pause menu Retry).</summary>
    public override void RestartMission()
    {
        if (CurrentMission == null)
        {
            Debug.LogWarning("Attempting to restart mission, but no mission is currently active");
            return;
        }

        IsRestartedMission = true;
        GoToFlowEntry(GameFlow.LoadRace);
    }

    public override void PlayerDied(RRPlayer player)
    {
        base.PlayerDied(player);

        // With every rider down the race is lost; the game mode goes on with the next race.
        if (!RRPlayer.IsAtLeastOnePlayerAlive())
            GameModeEnding();
    }

    public override void PlayerQuit()
    {
        if (currentFlowPosition == GameFlow.None || currentFlowPosition == GameFlow.BikeSelect || currentFlowPosition == GameFlow.LevelSelect)
        {
            hasQuit = true;
            End();
            return;
        }

        // Quitting a race goes back to the quick race list.
        GoToFlowEntry(GameFlow.LevelSelect);
    }

    public override void AddPlayer(RRPlayer player)
    {
        if (currentFlowPosition != GameFlow.BikeSelect)
        {
            Debug.LogError("Attempting to add player while not at the garage. This is not supported.");
            return;
        }

        players_QuickRace.Add(player);
    }

    public override void RemovePlayer(RRPlayer player)
    {
        if (currentFlowPosition != GameFlow.BikeSelect)
        {
            Debug.LogError("Attempting to remove player while not at the garage. This is not supported.");
            return;
        }

        players_QuickRace.Remove(player);
    }
}
