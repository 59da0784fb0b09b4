using System;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// The game's debug switches. A shipped build has every cheat and debug display off; testers, the trailer build
/// (see RROverseer) and the secret key combinations turn them on at run time.
/// </summary>
public static class RRDebug
{
    #region Build

    /// <summary>
    /// True in the editor and in development builds: extra logging, the debug HUD, debug-only GUI and the
    /// ErrorPause breaks are only there.
    /// </summary>
    public static bool IsEditorOrDebugBuild
    {
        get { return Application.isEditor || Debug.isDebugBuild; }
    }

    /// <summary>
    /// The game mode RROverseer starts a playthrough in when a gameplay scene is played without one
    /// (starting from a scene in the editor, the automated mission tests).
    /// </summary>
    public static RRGameMode.Type DefaultGameType = RRGameMode.Type.Debug;

    #endregion

    #region Cheats

    public static bool NeverDie;
    public static bool InvincibleEnemies;
    public static bool ThanosSnapCannotKillPlayer;
    public static bool PCMasterRaceNoFramerateDamage;
    public static bool InfiniteAmmo;
    public static bool InfiniteCrit;
    public static bool InfiniteNitro;
    public static bool CanJumpJet;
    public static bool AlwaysWinMissions;
    public static bool UnlockAllRiders;
    public static bool ForceShowStore;
    public static bool IgnoreGameModeStartingWeapons;

    /// <summary>Lets the AI drive the bike of player 1 (and the next ones below).</summary>
    public static bool Player1Autopilot;
    public static bool Player2Autopilot;
    public static bool Player3Autopilot;
    public static bool Player4Autopilot;

    #endregion

    #region Flow

    public static bool DontShowCutscene;
    public static bool SkipMissionDetails;
    public static bool PauseOnMissionEnd;

    #endregion

    #region Systems

    public static bool Debug_DisableAltPaths;
    public static bool Debug_DisableRiderNamesFromServer;
    public static bool Debug_DisableSteamAchievements;
    public static bool DisableApplySavedQualitySettings;
    public static bool DisableCursorHiding;
    public static bool DisableObjectCutup;
    public static bool DisableSpawnPoolInitSetup;
    public static bool UseSphericalClipping;

    #endregion

    #region Displays

    public static bool DisableHUDElements;
    public static bool DisableDebugHUD;
    public static bool HideMissionGizmos;
    public static bool ShowAIStates;
    public static bool ShowAIMagneting;
    public static bool ShowBikeAIPathing;
    public static bool ShowCarAIPathing;

    #endregion

    #region Crashing

    public enum CrashType
    {
        /// <summary>Log the reason and shut the game down.</summary>
        Crash
    }

    /// <summary>
    /// Ends the game when it can't go on, e.g. when the application failed to initialize.
    /// </summary>
    public static void Crash(CrashType crashType)
    {
        switch (crashType)
        {
            case CrashType.Crash:
            default:
                PDLogger.LogErrorFormat("RRDebug.Crash({0}): the game can't go on and is shutting down.", crashType);
                Application.Quit();
                break;
        }
    }

    #endregion

    /// <summary>
    /// Debug panels drawn with the immediate-mode GUI, one section per registered title.
    /// </summary>
    public static class GUI
    {
        private static readonly List<KeyValuePair<string, Action>> sections = new List<KeyValuePair<string, Action>>();
        private static DebugGUIDrawer drawer;

        /// <summary>
        /// Adds a section titled <paramref name="title"/> whose contents <paramref name="onGUI"/> draws every GUI pass.
        /// </summary>
        public static void RegisterOnGUI(Action onGUI, string title)
        {
            if (onGUI == null)
            {
                return;
            }

            sections.Add(new KeyValuePair<string, Action>(title, onGUI));

            if (drawer == null)
            {
                GameObject drawerObject = new GameObject("RRDebug GUI");
                UnityEngine.Object.DontDestroyOnLoad(drawerObject);
                drawer = drawerObject.AddComponent<DebugGUIDrawer>();
            }
        }

        private class DebugGUIDrawer : MonoBehaviour
        {
            private void OnGUI()
            {
                for (int i = 0; i < sections.Count; i++)
                {
                    GUILayout.Label(sections[i].Key);
                    sections[i].Value();
                }
            }
        }
    }
}
