/*
 * Plays one story segment. InitializeNewSegment resets state and sets a start delay. Update counts
 * unscaled time while gameplay is active and, once past the delay, shows the speaker portrait,
 * plays a bookend sound and then the segment's clip. Every frame it pauses or resumes with the
 * pause menu, moves subtitles forward by the audio time and watches for the clip's end. Ending
 * unloads the audio, hides subtitles, stops playback and raises StorySegmentEndingAction, which
 * the dialogue manager uses to clear its playing state. The component disables itself when idle so
 * Update stops running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using System.Linq;
using System.Collections.ObjectModel;
using System;
using BradaNo.Tools;

public class StoryMissionHelper : MonoBehaviour
{
    /// <summary>
    /// Extra seconds added to a segment's own TimeDelay for kill and mission-ending dialogue in
    /// InitializeNewSegment.
    /// </summary>
    const float StandardDelayBeforePlayingKillDialogue = 0.6f;
    const float StandardDelayBeforePlayingMissionEndDialogue = 1f;

    AudioSource audioSource;
    /// <summary>
    /// Created lazily on this object and routed to the voice-over mixer group; any read, even of
    /// isPlaying, creates it on first use.
    /// </summary>
    AudioSource StorySegmentAudioSource
    {
        get
        {
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.outputAudioMixerGroup = Manager<RROverseer>.Instance.GeneralData.VoiceOverAudioMixerGroup;
            }
            return audioSource;
        }
    }

    StorySegment currentSegment;
    StorySegment.DialogueSetType currentSegmentDialogueType;
    AudioClip storyAudioClip;

    /// <summary>
    /// Index of the latest subtitle whose start time has passed, or -1 before any has.
    /// </summary>
    int currentSubtitleIndex;
    /// <summary>
    /// Index of the subtitle currently shown on the HUDs, or null when none is shown.
    /// </summary>
    int? activeSubtitleIndex;
    bool hasBegun = false;
    float timeDelay = 0f;
    /// <summary>
    /// Only grows while gameplay mode is active, so the start delay does not elapse while gameplay
    /// is inactive.
    /// </summary>
    float timeSinceGamePlayActive = 0f;
    bool hasPlayedForMoreThanHalfASecond = false;

    public event Action StorySegmentEndingAction;

    void Update()
    {
        // Without a game mode there are no HUDs to update, so the segment is ended at once.
        if(RRGameMode.Current == null)
        {
            EndOfStorySegment();
            return;
        }
        //Update how long it has been since the gameplay has beens resumed.
        if (RROverseer.IsGameplayModeActive)
        {
            timeSinceGamePlayActive += Time.unscaledDeltaTime;
        }

        // The hasBegun flag makes this start step run once per segment.
        if (!hasBegun && timeSinceGamePlayActive > timeDelay)
        {
            hasBegun = true;
            ShowCharacterPortrait();
            // The segment's own clip starts only after the bookend sound has finished.
            StartCoroutine(PlayBeginningOrEndingSound(() =>
            {
                StorySegmentAudioSource.clip = storyAudioClip;
                StorySegmentAudioSource.Play();
            }));
        }
        CheckForAudioPauseOrUnPause();
        UpdateSubtitles();
        CheckForEndOfAudioClip();
    }

    /// <summary>
    /// Only dialogue other than mission endings is paused by the pause menu; ending dialogue keeps
    /// playing through it.
    /// </summary>
    private void CheckForAudioPauseOrUnPause()
    {
        if (hasBegun)
        {
            //pause
            if (StorySegmentAudioSource.isPlaying)
            {
                if (GUIManager.PauseMenu.GameIsInPauseMenu && currentSegmentDialogueType != StorySegment.DialogueSetType.MissionEndingFail && currentSegmentDialogueType != StorySegment.DialogueSetType.MissionEndingWin)
                {
                    StorySegmentAudioSource.Pause();
                }
            }
            //un-pause
            else
            {
                if (!GUIManager.PauseMenu.GameIsInPauseMenu)
                {
                    StorySegmentAudioSource.UnPause();
                }
            }
        }
    }

    /// <summary>
    /// Uses the subtitle after currentSubtitleIndex. At the start this index is -1, so the first
    /// subtitle's speaker is shown. An index past the end is clamped to the last subtitle and
    /// logged; with no subtitles the index becomes -1, and the resulting
    /// ArgumentOutOfRangeException is caught and logged.
    /// </summary>
    void ShowCharacterPortrait()
    {
        ReadOnlyCollection<StorySubtitle> subTitles = currentSegment.Subtitles;
        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; i++)
        {
            try
            {
                int portraitSubtitileIndex = currentSubtitleIndex + 1;
                if (portraitSubtitileIndex >= subTitles.Count)
                {
                    portraitSubtitileIndex = subTitles.Count - 1;
                    PDLogger.LogErrorFormat("Unable to load character portrait.  CurrentSubtitleIndex: {0}, subtitles size: {1}, segment guid: {2}, segment name: {3}",
                        currentSubtitleIndex, subTitles.Count, currentSegment.GUID, currentSegment.DisplayName);
                }
                // The name is looked up under the localization term "Story/Characters/" plus the
                // speaker ID.
                players[i].rrHUD.ShowCharacterPortrait(subTitles[portraitSubtitileIndex].Speaker.HudPortraitAnimatorController,
                    ScriptLocalization.Get("Story/Characters/" + subTitles[portraitSubtitileIndex].Speaker.ID.ToString()), currentSegmentDialogueType);
            }
            catch (ArgumentOutOfRangeException e)
            {
                PDLogger.LogException(e);
                PDLogger.LogErrorFormat("Unable to load character portrait.  CurrentSubtitleIndex: {0}, subtitles size: {1}, segment guid: {2}, segment name: {3}",
                        currentSubtitleIndex, subTitles.Count, currentSegment.GUID, currentSegment.DisplayName);
            }
        }
    }
    /// <summary>
    /// Moves forward through subtitles whose start time has passed, stopping at the first one still
    /// ahead; this relies on StorySegment sorting subtitles by StartTime. With starts 0, 2 and 5
    /// and audio time 3, the index becomes 1.
    /// </summary>
    void UpdateSubtitles()
    {
        if (StorySegmentAudioSource.isPlaying)
        {
            var subtitles = currentSegment.Subtitles;
            if (currentSubtitleIndex < subtitles.Count)
            {
                float time = StorySegmentAudioSource.time;
                for (int i = currentSubtitleIndex + 1; i < subtitles.Count; i++)
                {
                    if (time >= subtitles[i].StartTime)
                    {
                        currentSubtitleIndex = i;
                    }
                    else
                    {
                        break;
                    }
                }
                // The HUDs update only when the subtitle changes. An EndTime of 0 means the
                // subtitle has no end and stays until the next one.
                if (currentSubtitleIndex >= 0 && (activeSubtitleIndex != currentSubtitleIndex || !activeSubtitleIndex.HasValue))
                {
                    if (time < subtitles[currentSubtitleIndex].EndTime || subtitles[currentSubtitleIndex].EndTime == 0)
                    {
                        activeSubtitleIndex = currentSubtitleIndex;
                        // The first subtitle uses the bare GUID term and later ones add ".index",
                        // e.g. "Story/Subtitles/<guid>.2" for the third.
                        string term = "Story/Subtitles/" + currentSegment.GUID + (currentSubtitleIndex > 0 ? "." + currentSubtitleIndex : string.Empty);
                        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
                        for (int i = 0; i < players.Count; i++)
                        {
                            players[i].rrHUD.ShowDialogueSubtitle(ScriptLocalization.Get(term), currentSegmentDialogueType);
                        }
                    }
                }

                StorySubtitle currentSubtitle = activeSubtitleIndex.HasValue ? currentSegment.Subtitles[activeSubtitleIndex.Value] : null;
                // Once an ended subtitle's end time passes, the HUDs are cleared and nothing is
                // active until the next start time.
                if (currentSubtitle != null && currentSubtitle.EndTime != 0 && time >= currentSubtitle.EndTime)
                {
                    activeSubtitleIndex = null;
                    ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
                    for (int i = 0; i < players.Count; i++)
                    {
                        if (Time.timeSinceLevelLoad > 2f)
                        {
                            players[i].rrHUD.HideDialogueSubtitleAndPortrait(false);
                        }
                        else
                        {
                            players[i].rrHUD.HideDialogueSubtitleAndPortrait(true);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// AudioSource.time reads 0 both before playback and after the clip ends. The half-second check
    /// keeps the first case from being taken as the end.
    /// </summary>
    void CheckForEndOfAudioClip()
    {
        if (!hasPlayedForMoreThanHalfASecond)
        {
            //Weird hack because audio was playing for one frame then stopping.
            if (StorySegmentAudioSource.time >= .5f)
            {
                hasPlayedForMoreThanHalfASecond = true;
            }
        }
        else if (StorySegmentAudioSource.time == 0)
        {
            Debug.Log("End of story segment audio clip");
            EndOfStorySegment();
        }
    }

    /// <summary>
    /// Resets every per-segment field and re-enables Update. A missing clip disables the helper and
    /// returns without raising StorySegmentEndingAction.
    /// </summary>
    public void InitializeNewSegment(StorySegment segment, StorySegment.DialogueSetType dialogueType)
    {
        enabled = true;
        timeSinceGamePlayActive = 0;
        hasBegun = false;
        hasPlayedForMoreThanHalfASecond = false;
        activeSubtitleIndex = null;
        currentSegment = segment;
        currentSegmentDialogueType = dialogueType;
        storyAudioClip = segment.Audio;
        if (storyAudioClip == null)
        {
            enabled = false;
            Debug.LogError("Segment " + segment.DisplayName + " is missing  an audio file!");
            return;
        }
        storyAudioClip.LoadAudioData();
        currentSubtitleIndex = -1;
        // Does nothing unless the audio source is still playing.
        UpdateSubtitles();

        // For example, a KillActor segment with TimeDelay 0.5 starts after 1.1 seconds of active
        // gameplay. KillParticipant and the remaining types use TimeDelay alone.
        if (currentSegmentDialogueType == StorySegment.DialogueSetType.KillAdvancedCar || currentSegmentDialogueType == StorySegment.DialogueSetType.KillActor)
        {
            timeDelay = segment.TimeDelay + StandardDelayBeforePlayingKillDialogue; // all the kill dialogue waits a little longer
        }
        else if (currentSegmentDialogueType == StorySegment.DialogueSetType.MissionEndingWin ||
            currentSegmentDialogueType == StorySegment.DialogueSetType.MissionEndingFail)
        {
            timeDelay = segment.TimeDelay + StandardDelayBeforePlayingMissionEndDialogue;
        }
        else
        {
            timeDelay = segment.TimeDelay;
        }
    }

    /// <summary>
    /// Mission-ending segments raise the event immediately. All others raise it only after a
    /// closing bookend sound, and only if a game mode still exists at that point.
    /// </summary>
    void EndOfStorySegment()
    {
        enabled = false;
        storyAudioClip.UnloadAudioData();

        HideAllSubtitlesOnHUDs();
        StorySegmentAudioSource.Stop();
        if (currentSegmentDialogueType == StorySegment.DialogueSetType.MissionEndingFail ||
            currentSegmentDialogueType == StorySegment.DialogueSetType.MissionEndingWin)
        {
            StorySegmentEndingAction();
        }
        else
        {
            StartCoroutine(PlayBeginningOrEndingSound(() =>
            {
                if (StorySegmentEndingAction != null)
                {
                    StorySegmentEndingAction();
                }
            }));
        }
    }
    /// <summary>
    /// Stops playback without a bookend sound and without raising StorySegmentEndingAction.
    /// </summary>
    public void StopDialogue()
    {
        enabled = false;
        storyAudioClip.UnloadAudioData();
        HideAllSubtitlesOnHUDs();
        StorySegmentAudioSource.Stop();
    }
    /// <summary>
    /// Plays dialogueEndAudio on a temporary GameObject, waits the clip's length, destroys that
    /// object, then runs the callback. The same sound is used before and after a segment.
    /// </summary>
    IEnumerator PlayBeginningOrEndingSound(Action soundFinished)
    {
        GameObject bookendSoundGameObject = new GameObject();
        AudioSource staticSoundEffectAudioSource = bookendSoundGameObject.AddComponent<AudioSource>();
        staticSoundEffectAudioSource.outputAudioMixerGroup = Manager<RROverseer>.Instance.GeneralData.VoiceOverAudioMixerGroup;
        staticSoundEffectAudioSource.clip = Manager<RROverseer>.Instance.GeneralData.StoryAudio.dialogueEndAudio;
        staticSoundEffectAudioSource.Play();
        // WaitForSeconds follows scaled time. Real-time waiting is chosen for mission endings or
        // when the game is paused at the moment the sound starts.
        if (currentSegmentDialogueType == StorySegment.DialogueSetType.MissionEndingFail || currentSegmentDialogueType == StorySegment.DialogueSetType.MissionEndingWin ||
            RROverseer.IsGamePaused)
        {
            yield return RRUtility.WaitForRealSeconds(staticSoundEffectAudioSource.clip.length);
        }
        else
        {
            yield return new WaitForSeconds(staticSoundEffectAudioSource.clip.length);
        }
        Destroy(bookendSoundGameObject);
        if (RRGameMode.Current != null)
        {
            soundFinished();
        }

    }

    /// <summary>
    /// Hides the HUD subtitle and portrait only when a subtitle is currently shown.
    /// </summary>
    void HideAllSubtitlesOnHUDs()
    {
        if (RRGameMode.Current != null)
        {
            ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
            if (activeSubtitleIndex != null)
            {
                for (int i = 0; i < players.Count; i++)
                {
                    if (Time.timeSinceLevelLoad > 2f)  //there is a bit of a bug when you press restart during the tutorial .. the timesincelevelload is decreasing, but it shouldnt really be an issue during real game play.
                    {
                        players[i].rrHUD.HideDialogueSubtitleAndPortrait(false);
                    }
                    else
                    {
                        players[i].rrHUD.HideDialogueSubtitleAndPortrait(true);
                    }
                }
            }
        }
    }
}
