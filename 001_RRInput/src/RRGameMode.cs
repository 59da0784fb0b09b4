using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using UnityEngine;

/// <summary>
/// The game mode being played (campaigns, endless, quick race, debug). The main menu picks one with
/// <see cref="SetCurrentGameMode"/>; the RROverseer then passes each step of its life cycle (playthrough, scene,
/// gameplay) on to it. A mode holds the players, chooses the level and mission, leads the players through bike
/// select, store, mission details and gameplay, and hears from the mission whether it was won or failed.
/// </summary>
public abstract class RRGameMode
{
    #region Enums
    public enum Type
    {
        Campaign,
        Campaign_Plus,
        Campaign_PlusPlus,
        Campaign_Halloween,
        Endless,
        QuickRace,
        Debug,
        PerformanceTesting
    }

    public enum Status
    {
        None,
        InProgress,
        Completed,
        Failed,
        FailedDied
    }
    #endregion // Enums

    #region Static
    /// <summary>Seconds between the end of a mission and the next step of the flow (ending dialogue, post-mission HUD).</summary>
    const float MissionEndDelay = 5f;

    public static RRGameMode Current { get; private set; }

    public static bool IsCurrentPlaythroughInitialized
    {
        get { return Current != null && Current.IsRRInitializedForPlaythrough_GameMode; }
    }

    public static event Action GameModeWonAction;
    public static event Action GameModeFailedAction;
    public static event Action GameModeEndingAction;

    /// <summary>
    /// Makes a new game mode of <paramref name="type"/> the current one. A playthrough still running is torn down first.
    /// </summary>
    public static bool SetCurrentGameMode(Type type)
    {
        RROverseer overseer = Manager<RROverseer>.Instance;
        if (overseer != null && overseer.IsRRInitializedForPlaythrough && !overseer.RRTeardownForPlaythrough())
        {
            PDLogger.LogErrorFormat("Unable to tear down the current playthrough to start a {0} game mode.", type);
            return false;
        }

        if (Current != null)
        {
            Current.RRTeardownForPlaythrough_GameMode();
        }

        RRGameMode gameMode;
        switch (type)
        {
            case Type.Campaign:
            case Type.Campaign_Halloween:
                gameMode = new RRGameMode_CampaignNormal(type);
                break;
            case Type.Campaign_Plus:
                gameMode = new RRGameMode_CampaignPlus();
                break;
            case Type.Campaign_PlusPlus:
                gameMode = new RRGameMode_CampaignPlusPlus();
                break;
            case Type.Endless:
                gameMode = new RRGameMode_Endless();
                break;
            case Type.QuickRace:
                gameMode = new RRGameMode_QuickRace();
                break;
            case Type.Debug:
                gameMode = new RRGameMode_Debug();
                break;
            case Type.PerformanceTesting:
                gameMode = new RRGameMode_PerformanceTesting();
                break;
            default:
                PDLogger.LogErrorFormat("Unimplemented {0}: {1}", type.GetType(), type);
                return false;
        }

        PDLogger.LogFormat("Game mode set to {0}.", type);
        Current = gameMode;
        return true;
    }
    #endregion // Static

    #region Properties
    public abstract ReadOnlyCollection<RRPlayer> Players { get; }
    public abstract Type GameType { get; }
    public abstract GameModeDataContainer.GameModeData GameData { get; }
    public abstract int NumberOfLevels { get; }
    public abstract Status PlaythroughStatus { get; }
    public abstract bool IsFirstMissionOfPlaythrough { get; }

    /// <summary>The scene of the level being played.</summary>
    public virtual RRScene TargetScene { get { return RRScene.Unknown; } }
    public virtual bool IsNextLevelPreloaded { get { return false; } }

    public int CurrentLevelIndex { get; protected set; }
    public RRMission CurrentMission { get; protected set; }
    public bool IsRestartedMission { get; protected set; }

    /// <summary>True when the playthrough was started from inside a gameplay scene (editor and debug builds).</summary>
    public bool IsPlayingFromRandomScene { get; protected set; }

    public bool UseSkillTree { get { return GameData != null && GameData.UseSkillTree; } }
    public bool StartWithRandomWeapons { get { return GameData != null && GameData.StartWithRandomWeapons; } }

    public bool IsRRInitializedForPlaythrough_GameMode { get; private set; }
    public bool IsRRInitializedForScene_GameMode { get; private set; }

    /// <summary>
    /// The scene camera the players' cameras are made from: the one of the current mission's camera group (group A
    /// is the scene's first camera entry, B the second...), else the scene's current camera.
    /// </summary>
    public RRCamera SceneCamera
    {
        get
        {
            RRSceneManager sceneManager = Manager<RRSceneManager>.Instance;
            RRMission.Group missionGroup;
            int missionIndex;
            if (sceneManager != null && sceneManager.DetermineMissionGroupAndIndex(CurrentMission, out missionGroup, out missionIndex))
            {
                int cameraGroup = (int)sceneManager.MissionGroups[missionGroup].CameraGroup;
                int entryIndex = 0;
                while (cameraGroup > 1)
                {
                    cameraGroup >>= 1;
                    entryIndex++;
                }

                IList<RRCameraManager.SceneCameraEntry> entries = RRCameraManager.SceneCameraEntries;
                if (entryIndex < entries.Count && entries[entryIndex].camera != null)
                {
                    return entries[entryIndex].camera;
                }
            }

            return RRCameraManager.CurrentCamera;
        }
    }
    #endregion // Properties

    #region Life cycle (called by the RROverseer)
    public bool RRInitializeForPlaythrough_GameMode()
    {
        if (IsRRInitializedForPlaythrough_GameMode)
        {
            return true;
        }

        RRMission.MissionEndingAction += MissionEndingHandler;
        IsRRInitializedForPlaythrough_GameMode = true;
        if (!AttemptRRInitializeForPlaythrough_GameMode())
        {
            RRMission.MissionEndingAction -= MissionEndingHandler;
            IsRRInitializedForPlaythrough_GameMode = false;
        }

        return IsRRInitializedForPlaythrough_GameMode;
    }

    public bool RRTeardownForPlaythrough_GameMode()
    {
        if (!IsRRInitializedForPlaythrough_GameMode)
        {
            return true;
        }

        RRMission.MissionEndingAction -= MissionEndingHandler;
        AttemptRRTeardownForPlaythrough_GameMode();
        IsRRInitializedForPlaythrough_GameMode = false;
        return true;
    }

    public bool RRInitializeForScene_GameMode()
    {
        if (IsRRInitializedForScene_GameMode)
        {
            return true;
        }

        IsRRInitializedForScene_GameMode = AttemptRRInitializeForScene_GameMode();
        return IsRRInitializedForScene_GameMode;
    }

    public bool RRTeardownForScene_GameMode()
    {
        if (!IsRRInitializedForScene_GameMode)
        {
            return true;
        }

        IsRRInitializedForScene_GameMode = !AttemptRRTeardownForScene_GameMode();
        return !IsRRInitializedForScene_GameMode;
    }

    public bool RRInitializeGameModeForGameplay()
    {
        if (CurrentMission == null)
        {
            throw new ActivationException(string.Format("The {0} game mode has no mission to play in scene '{1}'.", GameType, RRSceneExtensions.GetCurrentName()));
        }

        return CurrentMission.RRInitializeMission();
    }

    public void RRTeardownGameModeForGameplay()
    {
        if (CurrentMission != null)
        {
            CurrentMission.RRTeardownMission();
        }
    }

    public bool RRActuateGameModeForGameplay()
    {
        return CurrentMission != null && CurrentMission.RRActuateMission();
    }

    public bool RRDeactuateGameModeForGameplay()
    {
        return CurrentMission == null || CurrentMission.RRDeactuateMission();
    }

    protected virtual bool AttemptRRInitializeForPlaythrough_GameMode()
    {
        CurrentLevelIndex = 0;
        CurrentMission = null;
        IsRestartedMission = false;
        RROverseer overseer = Manager<RROverseer>.Instance;
        IsPlayingFromRandomScene = !RRSceneExtensions.GetCurrent().IsMenu() && !RRScene.Garage.IsCurrent()
            && (overseer == null || !overseer.HasAMissionBeenLoadedInThisScene);
        return true;
    }

    protected virtual bool AttemptRRTeardownForPlaythrough_GameMode()
    {
        HaltMissionEndDelay();
        return true;
    }

    protected virtual bool AttemptRRInitializeForScene_GameMode()
    {
        return true;
    }

    protected virtual bool AttemptRRTeardownForScene_GameMode()
    {
        HaltMissionEndDelay();
        CurrentMission = null;
        return true;
    }
    #endregion // Life cycle

    #region Players
    public abstract void AddPlayer(RRPlayer player);
    public abstract void RemovePlayer(RRPlayer player);

    /// <summary>A player asked to quit the playthrough (pause menu, garage, Steam invite).</summary>
    public abstract void PlayerQuit();

    public virtual void PlayerDied(RRPlayer player)
    {
        PDLogger.LogFormat("Player {0} died.", player != null ? player.playerIndex : -1);
        SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;
        if (save != null && !save.hasDied)
        {
            save.hasDied = true;
            SavedDataManager.SaveCurrentProfileSaveAsync();
        }
    }

    /// <summary>
    /// Makes one player of the garage's debug bike and rider, for playing straight from a gameplay scene.
    /// </summary>
    protected void CreateDebugPlayers(RRActor playerActorPrefab, List<RRPlayer> players)
    {
        GarageDataContainer garageData = Manager<RROverseer>.Instance.GarageData;
        RRPlayer player = new RRPlayer();
        player.SetInputSource(InputSource.MouseAndKeyboard);
        player.bikePrefab = garageData.debugBike.BikePrefab;
        player.riderPrefab = garageData.debugRider.RiderPrefab;
        player.helmetPrefab = garageData.debugRider.HelmetPrefab;
        players.Add(player);

        for (int i = 0; i < players.Count; i++)
        {
            players[i].RRInitializePlayer(playerActorPrefab, i);
        }
    }
    #endregion // Players

    #region Missions
    public abstract void RestartMission();

    protected virtual void MissionWon()
    {
        PDLogger.LogFormat("{0} game mode: mission {1} of {2} won.", GameType, CurrentLevelIndex + 1, NumberOfLevels);
    }

    protected virtual void MissionFailed()
    {
        PDLogger.LogFormat("{0} game mode: mission {1} of {2} failed.", GameType, CurrentLevelIndex + 1, NumberOfLevels);
    }

    void MissionEndingHandler(bool didWin)
    {
        if (Current != this)
        {
            return;
        }

        if (didWin)
        {
            MissionWon();
        }
        else
        {
            MissionFailed();
        }
    }

    Coroutine missionEndDelayCoroutine;

    /// <summary>
    /// Lets the mission's ending play out (post-mission HUD, ending dialogue) before going on with <paramref name="onDelayComplete"/>.
    /// </summary>
    protected void EndMissionWithDelay(Action onDelayComplete)
    {
        HaltMissionEndDelay();
        missionEndDelayCoroutine = MonoBehaviourProxy.Execute(EndMissionWithDelayCoroutine(onDelayComplete));
    }

    IEnumerator EndMissionWithDelayCoroutine(Action onDelayComplete)
    {
        yield return new WaitForSeconds(MissionEndDelay);

        while (StoryMissionDialogueManager.ActiveStoryDialogueManager != null && StoryMissionDialogueManager.ActiveStoryDialogueManager.IsDialgouePlaying)
        {
            yield return null;
        }

        missionEndDelayCoroutine = null;
        if (Current == this && onDelayComplete != null)
        {
            onDelayComplete();
        }
    }

    void HaltMissionEndDelay()
    {
        if (missionEndDelayCoroutine != null)
        {
            MonoBehaviourProxy.HaltCoroutine(missionEndDelayCoroutine);
            missionEndDelayCoroutine = null;
        }
    }
    #endregion // Missions

    #region Ending the game mode
    protected void GameModeWon()
    {
        if (GameModeWonAction != null)
        {
            GameModeWonAction();
        }
    }

    protected void GameModeFailed()
    {
        if (GameModeFailedAction != null)
        {
            GameModeFailedAction();
        }
    }

    /// <summary>
    /// The playthrough is ending (won, died or quit): notes what it unlocked for the unlock report, then tells the listeners.
    /// </summary>
    protected void GameModeEnding()
    {
        RROverseer overseer = Manager<RROverseer>.Instance;
        if (overseer != null && overseer.UnlockablesTracker != null)
        {
            overseer.UnlockablesTracker.UpdateRecentlyUnlocked();
        }

        if (GameModeEndingAction != null)
        {
            GameModeEndingAction();
        }
    }

    /// <summary>Ends the playthrough and returns to the main menu.</summary>
    protected void End()
    {
        End(false, null);
    }

    /// <summary>
    /// Ends the playthrough: keeps the players' leftover XP for the next run, tears everything down, then starts a new
    /// playthrough of <paramref name="newPlaythroughType"/> (back to the garage) or, without one, returns to the main menu.
    /// </summary>
    protected void End(bool didUserBeatGame, Type? newPlaythroughType)
    {
        PDLogger.LogFormat("{0} game mode ended. Beaten: {1}. Next playthrough: {2}.", GameType, didUserBeatGame, newPlaythroughType.HasValue ? newPlaythroughType.Value.ToString() : "none");

        SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;
        if (save != null && UseSkillTree && Players.Count > 0)
        {
            save.amountOfXPAtDeath = Players[0].stats.currentXP;
        }
        SavedDataManager.SaveCurrentProfileSaveAsync();

        RROverseer overseer = Manager<RROverseer>.Instance;
        overseer.RRDeactuateForGameplay();
        overseer.RRTeardownForGameplay();
        overseer.RRTeardownForScene();
        overseer.RRTeardownForPlaythrough();
        overseer.SwitchFromGameplayModeToGuiMode();

        if (newPlaythroughType.HasValue && SetCurrentGameMode(newPlaythroughType.Value))
        {
            overseer.RRInitializeForPlaythrough();
            return;
        }

        Current = null;
        overseer.SetPauseState(false, null, 0.25f);
        overseer.GoToSceneSync(RRScene.MainMenu, LoadingScreen.HintType.Random);
    }
    #endregion // Ending the game mode

    #region GUI
    public virtual void AppendLevelInfo(StringBuilder stringBuilder)
    {
        stringBuilder.AppendLine("Game Mode: " + GameType);
        stringBuilder.AppendLine("Level: " + (CurrentLevelIndex + 1) + " / " + NumberOfLevels);
        stringBuilder.AppendLine("Scene: " + TargetScene.GetName());
        stringBuilder.AppendLine("Mission: " + (CurrentMission != null ? CurrentMission.Name.Value : "none"));
    }
    #endregion // GUI
}
