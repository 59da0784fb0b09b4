using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BradaNo.Tools;
using Random = UnityEngine.Random;

/// <summary>
/// On this mission, a car will tail the player and speed up when the player slows down.
/// If the player reaches the end of the trial before the timer runs out, the player wins.
/// However, the player may also lower an onscreen timer by passing through timer pickups.
/// Fantastic mission for tuning top speed, gearing, and acceleration stats of player.
/// </summary>
[RequireComponent(typeof(MissionProgressBar))]
public class TimeTrialMission : TimedMission
{
    #region Variables

    [SerializeField]
    [Tooltip("The message thats displays when the mission ends in a win condition: player reaching his goal before time runs out.")]
    private LocalizedString WinText;

    [SerializeField]
    [Tooltip("These enemies (RRActors and RRAdvancedCars) have special AI that act more like racers.")]
    private List<RRParticipant> Racers;

    private MissionProgressBar missionProgressBar;


    #endregion

    #region Functions
    
    //  This script is also used for the trial missions in the SubwayStation, but
    //      as currently there isn't a way to overwrite values in the inspector,
    //      we need to overwrite our missionobjectiveText before we start.
    protected override void OnValidate()
    {
        base.OnValidate();

        InitializeFinishLine();
    }

    protected override bool AttemptRRInitializeMission()
    {
        // First we overwrite our text
        missionObjectiveText = I2.Loc.ScriptLocalization.Missions.TimeTrialObjective;
            
        // Call the base method. If it's not successful, return false.
        if (!base.AttemptRRInitializeMission())
        {
            return false;
        }
        
        // When the time runs out, it would be a loss, not any special time trial event

        // Sets up the finish line
        InitializeFinishLine();

        // Sets up the progress bar
        missionProgressBar = GetComponent<MissionProgressBar>();

        if (missionProgressBar != null)
        {
            var players = RRGameMode.Current.Players;

            for (var i = 0; i < players.Count; i++)
            {
                missionProgressBar.AddParticipant(players[i].actor);
            }

            missionProgressBar.RRActuateProgressBar(startPoint.worldPlacement.position, endPoint.worldPlacement.position);
        }

        StartCoroutine(WinMissionIfAnyPlayerGetsTooCloseToEndOfTrack());

        return true;
    }

    /// <summary>
    /// Returns the type of this mission
    /// See also: RRMission.MissionIsCompleted for the conditions that need to be met to proceed
    /// </summary>
    public override TypeOfMission MissionType { get { return TypeOfMission.TimeTrial; } }

    /// <summary>
    /// Called in MissionEndZone.
    /// If the mission is in progress and a player reached the end of the track, the mission is won.
    /// </summary>
    /// <param name="participantThatReachedEndzone">Participant that reached endzone.</param>
    public override void EndZoneReached(RRParticipant participantThatReachedEndzone)
    {
        if (!(currentMissionStatus == RRMission.Status.InProgress) || !participantThatReachedEndzone.IsPlayer)
        {
            return;
        }
        
        MissionCompletedText = WinText.Value;
        MissionOver_Win();
    }

    public override bool IsMissionParticipant(RRParticipant participant) { return Racers.Contains(participant); }
    #endregion

    #region Helper functions

    /// <summary>
    /// Initializes the finish line.
    /// </summary>
    /// <returns><c>true</c>, if the finish line was initialized, <c>false</c> otherwise.</returns>
    private bool InitializeFinishLine()
    {
        if (finishLine == null)
        {
            PDLogger.LogWarningFormat(this, "Mission '{0}' doesn't have a finish line assigned. {1}s require finish lines.", name, GetType());
            RRUtility.ErrorPause();
            return false;
        }

        var endZone = finishLine.endZone;

        if (endZone == null)
        {
            PDLogger.LogWarningFormat(this,"The finish line on mission '{0}' doesn't have a {1} assigned. {2}s require end zones.", name, typeof(MissionEndZone), GetType());
            RRUtility.ErrorPause();
            return false;
        }

        endZone.CorrespondingMission = this;

        return true;
    }

    #endregion

    protected override void OutOfTime()
    {
        base.OutOfTime();

        if (currentMissionStatus == RRMission.Status.InProgress)
        {
            MissionOver_Fail();
        }
    }

    protected override List<RRParticipant> GetParticipants()
    {
        return Racers;
    }
}
