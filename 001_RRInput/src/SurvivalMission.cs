#region Using Statements

using BradaNo.Tools.Presentation;
using UnityEngine;

#endregion

/// <summary>
/// Can be used in place of RRMission if all we have to know if whether or not a player is alive until the time expires. 
/// </summary>
[RequireComponent(typeof(MissionProgressBar))]
public class SurvivalMission : RRMission
{
    // INSPECTOR VARIABLES ============================================================================================
    #region Inspector Variables
    [SerializeField, Tooltip("The message thats displays when the mission ends in a win condition: player reaching his goal.")]
    private LocalizedString WinText;
    #endregion
    // INSPECTOR VARIABLES -------------------------------------------------------------------------------------------------


    // PRIVATE VARIABLES ==============================================================================================
    #region Private Variables
    MissionProgressBar missionProgressBar;
    #endregion
    // PRIVATE VARIABLES ---------------------------------------------------------------------------------------------------


    //-------------------------------------------------
    protected override void OnValidate()
    {
        base.OnValidate();
        InitializeFinishLine();
    }

    protected override bool AttemptRRInitializeMission()
    {
        missionObjectiveText = I2.Loc.ScriptLocalization.Missions.SurviveObjective;
        if (!base.AttemptRRInitializeMission())
            return false;

        if( !(this is EndingCutsceneMission) )
        {
            // Ensure the race has a finish line and setup minimap indicators.
            InitializeFinishLine();


            missionProgressBar = GetComponent<MissionProgressBar>();
            if (missionProgressBar == null)
            {
                BradaNo.Tools.PDLogger.LogWarning(this, "Developer forgot to add the MissionProgressBar component to our survival mission mission. Adding it now.");
                missionProgressBar = gameObject.AddComponent<MissionProgressBar>();
            }
            missionProgressBar.RRActuateProgressBar(startPoint.worldPlacement.position, endPoint.worldPlacement.position);


        }

        return true;
    }

    public override TypeOfMission MissionType { get { return TypeOfMission.Survival; } }

    //Called when a participant reaches the end of the race
    public override void EndZoneReached(RRParticipant participantThatReachedEndzone)
    {
        // Only call this method once
        if (currentMissionStatus != RRMission.Status.InProgress)
            return;

        if (participantThatReachedEndzone.IsPlayer)
        {
            MissionCompletedText = WinText.Value;
            MissionOver_Win();
        }
    }

    //Ensures that our race finish line is initialized and setup properly.
    bool InitializeFinishLine()
    {
        if (finishLine == null)
        {
            BradaNo.Tools.PDLogger.LogWarningFormat(this, "Mission '{0}' doesn't have a finish line assigned. {1}s require finish lines.", name, GetType());
            RRUtility.ErrorPause();

            return false;
        }
        
        MissionEndZone endZone = finishLine.endZone;
        if (endZone == null)
        {
            BradaNo.Tools.PDLogger.LogWarningFormat(this, "The finish line on mission '{0}' doesn't have a {1} assigned. {2}s require end zones.", name, typeof(MissionEndZone), GetType());
            RRUtility.ErrorPause();

            return false;
        }

        // Ensure that the finish line lets the race logic know it is associated with this race
        endZone.CorrespondingMission = this;
        return true;
    }
}
