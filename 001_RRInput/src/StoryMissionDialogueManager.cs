/*
 * Chooses and starts story dialogue for a mission. The constructor builds two pools of segments.
 * The high-priority pool holds the set's own segments, or the first other set's segments if it has
 * none. The low-priority pool holds every segment reachable through nested OtherDialogueSets that
 * is not in the first pool. Optionally the assassin's lines are dropped, and the new instance
 * becomes the static active manager. PlayDialogue applies campaign and random skip rules, picks
 * the least-played matching segment and hands it to a StoryMissionHelper on the RROverseer object.
 * Only one segment plays at a time: while storyHelper is non-null, further calls do nothing until
 * the helper's ending event or StopAllDialogue clears it.
 */
using UnityEngine;
using System;
using I2.Loc;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using BradaNo.Tools;

public class StoryMissionDialogueManager
{
    const int AssassinSpeakerID = 5;

    public StoryMissionDialogueManager(StoryDialogueSet dialogueSet, RRMission mission)
    {
        // Requires the set to supply segments either directly or through at least one other
        // dialogue set.
        PDAssert.IsTrue(
            (dialogueSet.Segments != null && dialogueSet.Segments.Count > 0) || (dialogueSet.OtherDialogueSets != null && dialogueSet.OtherDialogueSets.Count > 0),
            string.Format("Dialgue Set {0} has no segments or Other Dialogue Sets", dialogueSet));

        this.DialogueSet = dialogueSet;
        this.Mission = mission;
        // With no own segments, the first other set's segments are promoted to high priority.
        if (DialogueSet.Segments.Count == 0)
        {
            // No mission specific dialgouedataset
            // In case there is no mission specifc stuff, we'll just reasign the other dialogue data
            if (DialogueSet.OtherDialogueSets.Count > 0)
            {
                this.highPriorityMissionSpecificSegements = DialogueSet.OtherDialogueSets[0].Segments.ToList();
            }
        }
        else
        {
            this.highPriorityMissionSpecificSegements = DialogueSet.Segments.ToList();
        }
        // Must run after the high-priority list is assigned, because GetAllOtherSegements removes
        // every segment already in that list.
        lowPriorityOtherSegments = GetAllOtherSegements(DialogueSet);

        // Only the first subtitle's speaker is checked, so a segment where the assassin speaks
        // later is kept; this also needs every segment to have at least one subtitle.
        if(mission.excludeAssassinFromDialogue)
        {
            this.highPriorityMissionSpecificSegements = this.highPriorityMissionSpecificSegements.Where(s => s.Subtitles[0].Speaker.ID != AssassinSpeakerID).ToList();
            this.lowPriorityOtherSegments = this.lowPriorityOtherSegments.Where(s => s.Subtitles[0].Speaker.ID != AssassinSpeakerID).ToList();
        }

        // The most recently constructed manager replaces any earlier one as the active instance.
        ActiveStoryDialogueManager = this;
    }

    /// <summary>
    /// Set while a segment is playing; PlayDialogue refuses to start another until this is reset to
    /// null.
    /// </summary>
    StoryMissionHelper storyHelper;

    StoryDialogueSet DialogueSet { get; set; }
    RRMission Mission { get; set; }

    List<StorySegment> highPriorityMissionSpecificSegements { get; set; }
    List<StorySegment> lowPriorityOtherSegments { get; set; }

    public bool IsDialgouePlaying { get; set; }

    public static StoryMissionDialogueManager ActiveStoryDialogueManager { get; private set; }

    public void PlayDialogue(StorySegment.DialogueSetType dialogueType)
    {
        if (storyHelper == null && Mission != null)
        {
            float chanceToSkipDialgoue = 0;

            //SKip some mission beginning and ending dialogue as they are played during a cutscene.
            if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
            {
                // && binds tighter than ||. With NumberOfLevels 10, beginning dialogue is skipped
                // on level indices 0 to 5, and win or fail ending dialogue on indices 0 to 6
                // unless the mission was restarted.
                if (RRGameMode.Current.CurrentLevelIndex < RRGameMode.Current.NumberOfLevels - 4 && dialogueType == StorySegment.DialogueSetType.MissionBeginning ||
                    RRGameMode.Current.CurrentLevelIndex < RRGameMode.Current.NumberOfLevels - 3 && !RRGameMode.Current.IsRestartedMission && (dialogueType == StorySegment.DialogueSetType.MissionEndingFail || dialogueType == StorySegment.DialogueSetType.MissionEndingWin))
                {
                    return;
                }
            }

            // Types not listed keep a skip chance of 0.
            switch (dialogueType)
            {
                case StorySegment.DialogueSetType.MissionBeginning:
                    chanceToSkipDialgoue = Manager<RROverseer>.Instance.StoryData.ChanceToSkipMissionBeginningDialogue;
                    break;
                case StorySegment.DialogueSetType.MissionEndingWin:
                    chanceToSkipDialgoue = Manager<RROverseer>.Instance.StoryData.ChanceToSkipMissionEndingDialogue;
                    break;
                case StorySegment.DialogueSetType.MissionEndingFail:
                    chanceToSkipDialgoue = Manager<RROverseer>.Instance.StoryData.ChanceToSkipMissionEndingDialogue;
                    break;
                case StorySegment.DialogueSetType.KillActor:
                    chanceToSkipDialgoue = Manager<RROverseer>.Instance.StoryData.ChanceToSkipKillActorOrCarDialgoue;
                    break;
                case StorySegment.DialogueSetType.KillAdvancedCar:
                    chanceToSkipDialgoue = Manager<RROverseer>.Instance.StoryData.ChanceToSkipKillActorOrCarDialgoue;
                    break;
                case StorySegment.DialogueSetType.KillParticipant:
                    chanceToSkipDialgoue = Manager<RROverseer>.Instance.StoryData.ChanceToSkipKillActorOrCarDialgoue;
                    break;
                case StorySegment.DialogueSetType.DamageBoss:
                    chanceToSkipDialgoue = Manager<RROverseer>.Instance.StoryData.ChanceToSkipDamageBossDialgoue;
                    break;
                default:
                    break;
            }

            // Random.Range with int arguments returns 0 to 99. Dialogue plays when the chance is
            // below the roll: a chance of 30 plays on rolls 31 to 99, and a chance of 0 still
            // skips on a roll of 0.
            if (chanceToSkipDialgoue < UnityEngine.Random.Range(0, 100))
            {
                var segmentToPlay = GetDialogueSegment(dialogueType);
                if (segmentToPlay != null)
                {
                    // The count is raised before playback so the next GetDialogueSegment call
                    // prefers other, less-played segments.
                    segmentToPlay.NumberOfTimesPlayed++;
                    // Play new dialogue
                    storyHelper = Manager<RROverseer>.Instance.GetComponent<StoryMissionHelper>();
                    if(storyHelper == null)
                    {
                        storyHelper = Manager<RROverseer>.Instance.gameObject.AddComponent<StoryMissionHelper>();
                    }
                    IsDialgouePlaying = true;
                    // Declared as null first so the lambda can refer to itself and unsubscribe
                    // when it runs.
                    Action endStorySegment = null;
                    endStorySegment = () =>
                    {
                        if (endStorySegment != null && storyHelper != null)
                        {
                            storyHelper.StorySegmentEndingAction -= endStorySegment;
                        }
                        IsDialgouePlaying = false;
                        storyHelper = null;
                    };

                    // The handler is attached before the segment starts, so the helper's ending
                    // event reaches it and resets the playing state.
                    storyHelper.StorySegmentEndingAction += endStorySegment;
                    storyHelper.InitializeNewSegment(segmentToPlay, dialogueType);
                }
                else
                {
                    Debug.LogWarning("Dialogue segment could not be played: " + segmentToPlay);
                }
            }
        }
    }
    /// <summary>
    /// Resets the state directly rather than through the ending event, so PlayDialogue can start a
    /// new segment right away.
    /// </summary>
    public void StopAllDialogue()
    {
        if (storyHelper != null)
        {
            storyHelper.StopDialogue();
        }
        IsDialgouePlaying = false;
        storyHelper = null;
    }
    /// <summary>
    /// Looks a segment up by GUID string, searching the high-priority matches first and then the
    /// low-priority ones; returns null if neither has it.
    /// </summary>
    StorySegment GetSpecificDialogueSegment(StorySegment.DialogueSetType dialogueType, string guid)
    {
        List<StorySegment> highPriorityOpptions = GetHighPriorityDialogueSegments(dialogueType);
        List<StorySegment> lowPriorityOptions = GetOtherDialogueSegments(dialogueType);
        var segmentToPlay = highPriorityOpptions.FirstOrDefault(s => s.GUID.ToString() == guid);
        if (segmentToPlay == null)
        {
            segmentToPlay = lowPriorityOptions.FirstOrDefault(s => s.GUID.ToString() == guid);

        }
        return segmentToPlay;
    }
    /// <summary>
    /// Compares the lowest play counts of both pools. The low-priority pool wins only if the high
    /// pool is empty or its minimum is strictly lower. For example, high counts {2,1} and low {0,3}
    /// pick a random low segment with 0 plays, while equal minimums pick from the high pool.
    /// </summary>
    StorySegment GetDialogueSegment(StorySegment.DialogueSetType dialogueType)
    {
        List<StorySegment> highPriorityOpptions = GetHighPriorityDialogueSegments(dialogueType);
        List<StorySegment> lowPriorityOptions = GetOtherDialogueSegments(dialogueType);

        // An empty or null high-priority list counts as a minimum of 0.
        int minimumMySegments = highPriorityOpptions == null || highPriorityOpptions.Count == 0 ? 0 : highPriorityOpptions.Min(d => d.NumberOfTimesPlayed);

        if (lowPriorityOptions != null && lowPriorityOptions.Count > 0)
        {
            int minimumPlayedOtherDialogue = lowPriorityOptions.Min(o => o.NumberOfTimesPlayed);
            // It has played the other dialogue less times than the highPriorityOptions dialogue.
            if (highPriorityOpptions == null || highPriorityOpptions.Count == 0 || minimumPlayedOtherDialogue < minimumMySegments)
            {
                return lowPriorityOptions.Where(s => s.NumberOfTimesPlayed == minimumPlayedOtherDialogue).ToList().Random();
            }
        }

        // Random selection is limited to segments that share the minimum play count.
        return highPriorityOpptions.Where(s => s.NumberOfTimesPlayed == minimumMySegments).ToList().Random();
    }
    List<StorySegment> GetHighPriorityDialogueSegments(StorySegment.DialogueSetType dialogueType)
    {
        return GetSegmentFromList(dialogueType, highPriorityMissionSpecificSegements);
    }
    /// <summary>
    /// Returns null when the low-priority pool is empty; GetDialogueSegment checks for that.
    /// </summary>
    List<StorySegment> GetOtherDialogueSegments(StorySegment.DialogueSetType dialogueType)
    {
        return lowPriorityOtherSegments.Count > 0 ? GetSegmentFromList(dialogueType, lowPriorityOtherSegments) : null;
    }

    /// <summary>
    /// A KillActor or KillAdvancedCar request also accepts generic KillParticipant segments, while
    /// a KillParticipant request matches only KillParticipant.
    /// </summary>
    List<StorySegment> GetSegmentFromList(StorySegment.DialogueSetType dialogueType, IEnumerable<StorySegment> storySegements)
    {
        if (dialogueType == StorySegment.DialogueSetType.KillActor)
        {
            return storySegements.Where(s => s.Type == StorySegment.DialogueSetType.KillActor || s.Type == StorySegment.DialogueSetType.KillParticipant).ToList();
        }
        else if (dialogueType == StorySegment.DialogueSetType.KillAdvancedCar)
        {
            return storySegements.Where(s => s.Type == StorySegment.DialogueSetType.KillAdvancedCar || s.Type == StorySegment.DialogueSetType.KillParticipant).ToList();
        }
        else
        {
            return storySegements.Where(s => s.Type == dialogueType).ToList();
        }
    }
    /// <summary>
    /// Collects each other set's own segments and then, recursively, those of its nested sets, in
    /// depth-first order.
    /// </summary>
    List<StorySegment> GetAllOtherSegements(StoryDialogueSet dialogueSet)
    {
        List<StorySegment> segments = new List<StorySegment>();

        if (dialogueSet.OtherDialogueSets.Count > 0)
        {
            foreach (var set in dialogueSet.OtherDialogueSets)
            {
                segments.AddRange(set.Segments);
                var otherSegments = GetAllOtherSegements(set);
                if (otherSegments.Count > 0)
                {
                    segments.AddRange(otherSegments);
                }
            }
        }

        // Distinct compares by reference, since StorySegment does not override Equals.
        // High-priority segments are excluded, which also drops the first other set's segments
        // when they were promoted in the constructor.
        return segments.Distinct().Where(s => !highPriorityMissionSpecificSegements.Contains(s)).ToList();
    }
}
