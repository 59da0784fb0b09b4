/*
 * Runs a countdown for a mission once it is actuated. The starting time is the serialized
 * duration, shortened by a factor that depends on the current game mode, and a coroutine then
 * lowers it once per fixed update while the mission is in progress. Every third tick, the
 * remaining time is sent to each player's HUD as text. When the clock reaches zero, OutOfTime sets
 * the end message and stops every coroutine on the component; derived missions override it to
 * decide whether running out of time is a win or a fail.
 */
using BradaNo.Tools.Presentation;
using System.Collections;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// This abstract extension of a Mission class adds the functionality needed to make a mission a "timed" mission
/// - start a timer when the mission starts with a certain duration
/// - set an "out of time" message when your timer runs down before completing the mission
/// </summary>
public abstract class TimedMission : RRMission
{
    [Tooltip("How long the player has to reach the finish line, in order to win the mission.")]
    [SerializeField]
    [FormerlySerializedAs("MissionDuration")]
    float missionDuration = 20;

    [Tooltip("The message thats displays when the mission ends due to time expiring. This can either mean a win or a fail, depending on the type of mission.")]
    [SerializeField][PDHeader("Timed Mission")]
    LocalizedString OutOfTimeMsg;

    public float TimeRemaining { get; protected set; }
    public float MissionDuration { get { return missionDuration; } }


    /// <summary>
    /// The base actuation runs first and its result is ignored; this always returns true after
    /// starting the countdown.
    /// </summary>
    protected override bool AttemptRRActuateMission()
    {
        base.AttemptRRActuateMission();

        // Start the mission timer
        TimeRemaining = missionDuration;
        // Only one factor ever applies. For example, a 20 second mission in Campaign_Plus starts
        // at 19 seconds, and in Endless after 10 levels the over-9 branch gives 20 * 0.88 = 17.6
        // seconds.
        if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus ||
            RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
        {
            TimeRemaining *= 0.95f;
        }
        else if (RRGameMode.Current.GameType == RRGameMode.Type.Endless)
        {
            // The thresholds are tested from highest to lowest, so the largest reduction reached
            // is the one applied; 0 to 3 levels leave the duration unchanged.
            if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 15)
            {
                TimeRemaining *= 0.85f;
            }
            else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 9)
            {
                TimeRemaining *= 0.88f;
            }
            else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 6)
            {
                TimeRemaining *= 0.9f;
            }
            else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 3)
            {
                TimeRemaining *= 0.95f;
            }
        }
        StartCoroutine(MissionCountdown());
        return true;
    }

    /// <summary>
    /// Stepping by Time.fixedDeltaTime and yielding WaitForFixedUpdate makes each pass of the loop
    /// cost exactly one fixed step, so the clock follows physics time rather than frame rate.
    /// </summary>
    IEnumerator MissionCountdown()
    {
        // Count the fixed updates so that the HUD timer is only refreshed every third one,
        // which keeps the number of HUD calls low.
        int fixedUpdatesPassedSinceLastHUDUpdate = 0;  

        while (currentMissionStatus == RRMission.Status.InProgress)
        {
            TimeRemaining -= Time.fixedDeltaTime;
            // Clamping to zero keeps the HUD from showing negative time; OutOfTime stops all
            // coroutines on this component, and that includes this loop.
            if (TimeRemaining <= 0)
            {
                TimeRemaining = 0;
                OutOfTime();
            }

            // Update the mission timer in the RRHUD, but only every third fixed update.
            fixedUpdatesPassedSinceLastHUDUpdate++;
            // The counter passes 2 on every third tick, so with a 0.02 s fixed step the HUD
            // refreshes every 0.06 s. The status check skips the refresh once the mission has
            // ended during this tick.
            if ((fixedUpdatesPassedSinceLastHUDUpdate > 2) && (currentMissionStatus == RRMission.Status.InProgress))
            {
                // The time remaining is shown on every player's HUD.
                fixedUpdatesPassedSinceLastHUDUpdate = 0;
                UpdateTimerOnPlayerHUDs();
            }
            yield return new WaitForFixedUpdate();
        }
    }

    void UpdateTimerOnPlayerHUDs()
    {
        // Sets red text if time remaining is lower than 25 seconds.
        bool redText = false;
        if (TimeRemaining < 25) { redText = true; }

        // Convert the seconds float on the mission to minutes and seconds
        string timeInMinAndSeconds = RRUtility.SecondsToGUIString_Tenths(TimeRemaining);

        // Set up each player's UI with the new time
        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; i++)
        {
            players[i].rrHUD.UpdateMissionTimerDisplay(timeInMinAndSeconds, redText);
        }
    }

    /// <summary>
    /// The base version only replaces the completion text and halts coroutines; it does not end the
    /// mission itself, so overrides must call the win or fail path.
    /// </summary>
    protected virtual void OutOfTime()
    {
        MissionCompletedText = OutOfTimeMsg.Value; //Overwrite mission text to a do-or-die type.
        StopAllCoroutines();
    }

    /// <summary>
    /// Deducts the given number of seconds from the mission's clock.
    /// </summary>
    /// <param name="timeToRemove">The number of seconds to REMOVE from the mission's clock.</param>
    public void DEBUG_RemoveTimeFromClock(float timeToRemove)
    {
        // Takes effect on the countdown's next fixed tick, which clamps the clock and calls
        // OutOfTime if this drops it to zero or below; a negative argument adds time.
        TimeRemaining -= timeToRemove;
    }
}
