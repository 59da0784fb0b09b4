/*
 * Runs a single-scene test mode that replays one mission over and over. Playthrough setup creates
 * debug players and a one-level entry for the loaded scene. Each scene setup picks the forced or a
 * random mission and, three frames later, enters mission selection. Mission selection leaves the
 * garage or empty scene for a random gameplay scene, reloads a scene that already ran a mission,
 * and otherwise starts gameplay. Winning, failing or every player dying all lead to
 * RestartMission, which loops back through mission selection after the mission-end delay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using BradaNo.Tools;
using UnityEngine;

public class RRGameMode_Debug : RRGameMode
{
    const string unavailableTextString =
            "This is a DEBUG game mode. Stop asking me for things I don't know.";

    /// <summary>
    /// The only level; it is built from the scene loaded at playthrough start with the NULL mission
    /// group, and until then TargetScene reports Unknown.
    /// </summary>
    RRLevel currentLevel = null;
    protected List<RRPlayer> players = new List<RRPlayer>(4);

    ReadOnlyCollection<RRPlayer> playersRO = null;

    GameModeDataContainer.GameModeData gameData;

    //
    // Properties
    //

    public override RRScene TargetScene
        => currentLevel != null ? currentLevel.Scene : RRScene.Unknown;

    public override bool IsNextLevelPreloaded => false;

    public override RRGameMode.Status PlaythroughStatus => RRGameMode.Status.InProgress;

    public override bool IsFirstMissionOfPlaythrough => true;

    public override ReadOnlyCollection<RRPlayer> Players
    {
        get
        {
            if (playersRO == null)
                playersRO = players.AsReadOnly();
            return playersRO;
        }
    }

    public override RRGameMode.Type GameType => RRGameMode.Type.Debug;
    public override GameModeDataContainer.GameModeData GameData => gameData;

    public override int NumberOfLevels { get { return 1; } }

    //
    // Entering/Exiting Game Flow States
    //

    void EnterMissionSelection()
    {
        RROverseer.Instance.SwitchFromGameplayModeToGuiMode();
        RROverseer.Instance.SetPauseState(true, null, 0.25f);

        // Starting in the garage or empty scene loads a random gameplay scene instead and re-runs
        // this method once that scene is loaded.
        if (RRScene.Garage.IsCurrent() || RRScene.Empty.IsCurrent())
        {
            PDLogger.LogWarning("Debug game mode is picking a random scene because you're in the Garage or Empty scene.");
            RRScene randomScene = RRSceneExtensions.GameplayScenes.Random();
            RROverseer.Instance.GoToSceneSync(randomScene, LoadingScreen.HintType.Random, false, EnterMissionSelection);
            return;
        }

        // A scene that has already run a mission is reloaded by name before play starts again, so
        // each run begins from a freshly loaded scene.
        bool loadingFromInActiveScene = RROverseer.Instance.HasAMissionBeenLoadedInThisScene;

        if (loadingFromInActiveScene)
        {
            string targetSceneStr = RRSceneExtensions.GetCurrentName();
            RROverseer.Instance.GoToSceneSync(targetSceneStr, LoadingScreen.HintType.Random, true, EnterMissionSelection);
            return;
        }

        EnterGameplayFromMissionSelect();
    }

    void EnterGameplayFromMissionSelect()
    {
        GUIManager.GUICamera.StopBlurringGameView(0.4f);
        RROverseer.Instance.SetPauseState(false, null, 0.25f);
        RROverseer.Instance.SwitchFromGUIModeToGameplayMode();
        RROverseer.Instance.RRActuateForGameplay();
    }

    //
    // Startup
    //

    protected override bool AttemptRRInitializeForPlaythrough_GameMode()
    {
        if (!base.AttemptRRInitializeForPlaythrough_GameMode())
            return false;

        gameData = RROverseer.Instance.GameModeData.DebugData;

        RRActor playerActorPrefab = RROverseer.Instance.GeneralData.PlayerActorPrefab;

        CreateDebugPlayers(playerActorPrefab, players);

        currentLevel = new RRLevel(RRSceneExtensions.GetCurrent(), RRMission.Group.NULL);
        CurrentLevelIndex = 0;

        return true;
    }

    protected override bool AttemptRRTeardownForPlaythrough_GameMode()
    {
        if (!base.AttemptRRTeardownForPlaythrough_GameMode())
            return false;

        for (int i = 0; i < players.Count; i++)
            players[i].RRTeardownPlayer();

        players.Clear();

        return true;
    }

    protected override bool AttemptRRInitializeForScene_GameMode()
    {
        if (!base.AttemptRRInitializeForScene_GameMode())
            return false;

        // A mission forced through the scene manager takes priority over a random pick from all of
        // the scene's mission groups.
        if (Manager<RRSceneManager>.Instance.DEBUG_forcedMission != null)
        {
            CurrentMission = Manager<RRSceneManager>.Instance.DEBUG_forcedMission;
        }
        else
        {
            var missionsCollection = Manager<RRSceneManager>.Instance.MissionGroups.AllMissions;
            CurrentMission = missionsCollection.ToList().Random();
        }

        // Without a mission, setup pauses on the error and reports failure.
        if (CurrentMission == null)
        {
            PDLogger.LogError($"Unable to find a mission to play in this scene.");
            RRUtility.ErrorPause();
            return false;
        }

        // A restarted mission's scene enters the mission selection once it has loaded (EnterMissionSelection reloads it).
        if (!IsRestartedMission)
            MonoBehaviourProxy.ExecuteActionAfterFrames(3, EnterMissionSelection);
        return true;
    }

    //
    // Events to watch
    //

    public override void RestartMission()
    {
        // Flags the restart, then waits for the mission-end delay before going back through
        // mission selection.
        IsRestartedMission = true;
        EndMissionWithDelay(EnterMissionSelection);
    }

    public override void PlayerDied(RRPlayer player)
    {
        base.PlayerDied(player);

        // No players are alive, so game mode is over and player lost
        if (!RRPlayer.IsAtLeastOnePlayerAlive())
        {
            // Everyone is resurrected before the restart, so the replay begins with living
            // players.
            for (int i = 0; i < Players.Count; i++)
                players[i].Resurrect();
            RestartMission();
        }
    }

    protected override void MissionFailed()
    {
        base.MissionFailed();

        RestartMission();
    }

    protected override void MissionWon()
    {
        base.MissionWon();

        RestartMission();
    }

    /// <summary>
    /// Quitting has no effect in this mode.
    /// </summary>
    public override void PlayerQuit()
    {
    }

    //
    // Debug Functions
    //
    public override void AddPlayer(RRPlayer player)
    {
        // The player count is fixed by CreateDebugPlayers at playthrough start.
        throw new NotImplementedException("AddPlayer not implemented in debug game modes");
    }

    public override void RemovePlayer(RRPlayer player)
    {
        throw new NotImplementedException("RemovePlayer not implemented in debug game modes");
    }

    //
    // GUI
    //

    public override void AppendLevelInfo(StringBuilder stringBuilder)
    {
        stringBuilder.AppendLine("Game Mode: Debug");
        stringBuilder.AppendLine("Scene: " + TargetScene.GetName());
        // Expects scene setup to have chosen a mission before this is called.
        stringBuilder.AppendLine("Mission: " + CurrentMission.Name.Value);
    }
}
