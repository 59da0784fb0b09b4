using System.Collections.Generic;
using BradaNo.Tools;

/// <summary>
/// What the campaign-like modes share: a sequence of levels, each a scene and the mission group a mission is drawn
/// from, the mission chosen for the current level, and the way back to the debug mode when a playthrough is started
/// from a scene that is not in the sequence.
/// </summary>
public abstract class RRGameMode_CampaignCommon : RRGameMode
{
    protected List<RRLevel> levelSequence = new List<RRLevel>();

    /// <summary>When set, the next scene plays this mission instead of drawing one (restarts).</summary>
    protected MissionReference forcedNextMission;

    protected RRLevel CurrentLevel
    {
        get { return levelSequence[CurrentLevelIndex]; }
    }

    public override RRScene TargetScene
    {
        get { return CurrentLevelIndex >= 0 && CurrentLevelIndex < levelSequence.Count ? CurrentLevel.Scene : RRScene.Unknown; }
    }

    /// <summary>
    /// The missions the current level may play: the forced one when there is one, else one drawn from the level's
    /// mission group of the current scene.
    /// </summary>
    protected RRMission[] GetAvailableMissions()
    {
        RRSceneManager sceneManager = Manager<RRSceneManager>.Instance;

        MissionReference forced = forcedNextMission;
        forcedNextMission = null;
        if (forced != null && forced != MissionReference.Empty)
        {
            RRMission forcedMission = sceneManager.ReferenceToMission(forced);
            if (forcedMission != null)
            {
                return new RRMission[] { forcedMission };
            }
        }

        if (sceneManager.DEBUG_forcedMission != null)
        {
            return new RRMission[] { sceneManager.DEBUG_forcedMission };
        }

        return sceneManager.GetAvailableMissions(CurrentLevel.MissionGroup);
    }

    /// <summary>
    /// The index in the level sequence of the first level set in the current scene, or -1.
    /// </summary>
    protected int DetermineCurrentLevelIndex()
    {
        RRScene currentScene = RRSceneExtensions.GetCurrent();
        for (int i = 0; i < levelSequence.Count; i++)
        {
            if (levelSequence[i].Scene == currentScene)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Gives up on this mode and plays the current scene in the debug game mode instead.
    /// </summary>
    protected void FallbackToDebugGameMode()
    {
        PDLogger.LogWarningFormat("Falling back from the {0} game mode to the debug game mode.", GameType);
        if (SetCurrentGameMode(RRGameMode.Type.Debug))
        {
            Current.RRInitializeForPlaythrough_GameMode();
        }
    }
}
