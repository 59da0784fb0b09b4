/*
 * Holds per-game-mode settings as a Unity ScriptableObject asset, with one GameModeData block for
 * each mode exposed through read-only getters. Each block carries a localized "to be continued"
 * text, skill-tree and random-weapon flags, and an ordered list of result entries for a
 * playthrough. The normal and Halloween campaigns use the extended campaign type, which adds a
 * level order, story text and a replay index. The plus, plus-plus, endless, quick race and debug
 * modes use the base block only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class GameModeDataContainer : ScriptableObject
{
    /// <summary>
    /// Unity stores enum fields by their integer value, so reordering these members changes the
    /// meaning of result arrays already saved in assets.
    /// </summary>
    public enum PlaythroughResultType
    {
        LevelReached, Takedowns, CashEarned, XPEarnedTotal, XPEarnedFromCash, XPMultiplier
    }

    [Serializable]
    public class GameModeData
    {

        [SerializeField] private LocalizedString toBeContinuedText;
        public string ToBeContinuedText { get { return toBeContinuedText.Value; } }

        [SerializeField] private bool useSkillTree = false;
        public bool UseSkillTree { get { return useSkillTree; } }

        [SerializeField] private bool startWithRandomWeapons = false;
        public bool StartWithRandomWeapons { get { return startWithRandomWeapons; } }

        /// <summary>
        /// Cached wrapper built on the first read of PlaythroughResultsEntries and reused after
        /// that; Array.AsReadOnly wraps the serialized array without copying it, and it throws if
        /// that array is null.
        /// </summary>
        private ReadOnlyCollection<PlaythroughResultType> playthroughResultsEntriesRO = null;
        [SerializeField] private PlaythroughResultType[] playthroughResultsEntries;
        public ReadOnlyCollection<PlaythroughResultType> PlaythroughResultsEntries
        {
            get {
                if (playthroughResultsEntriesRO == null) {
                    playthroughResultsEntriesRO = Array.AsReadOnly(playthroughResultsEntries);
                }
                return playthroughResultsEntriesRO;
            }
        }
    }

    [Serializable]
    public class GameModeData_CampaignNormal : GameModeData
    {
        /// <summary>
        /// Entries are visited in array order, so the same scene can appear at several positions.
        /// </summary>
        [Tooltip("The order in which the player(s) will experience levels. Multiple 'levels' will take place in the same unity scene. Each level will draw a random mission from a single group of missions in that scene for the player to experience.")]
        public RRLevel[] levelSequence = null;

        [SerializeField] private LocalizedString storyText;
        public string StoryText { get { return storyText.Value; } }

        /// <summary>
        /// Defaults to 0 when the asset does not set it.
        /// </summary>
        [Tooltip("This is the assassin fight mission.  Index of level to replay when failed")]
        public int AssassinMissionLevelIndexToRepeatWhenFailed = 0;

    }

    [SerializeField] private GameModeData_CampaignNormal campaignNormalData = null;
    public GameModeData_CampaignNormal CampaignNormalData { get { return campaignNormalData; } }

    /// <summary>
    /// Shares the normal campaign layout, so the Halloween campaign has its own level order, story
    /// text and replay index.
    /// </summary>
    [SerializeField] private GameModeData_CampaignNormal campaignHalloweenData = null;
    public GameModeData_CampaignNormal CampaignHalloweenData { get { return campaignHalloweenData; } }

    [SerializeField] private GameModeData campaignPlusData = null;
    public GameModeData CampaignPlusData { get { return campaignPlusData; } }

    [SerializeField] private GameModeData campaignPlusPlusData = null;
    public GameModeData CampaignPlusPlusData { get { return campaignPlusPlusData; } }

    [SerializeField] private GameModeData campaignEndlessData = null;
    public GameModeData CampaignEndlessData { get { return campaignEndlessData; } }

    [SerializeField] private GameModeData quickRaceData = null;
    public GameModeData QuickRaceData { get { return quickRaceData; } }

    [SerializeField] private GameModeData debugData = null;
    public GameModeData DebugData { get { return debugData; } }

}
