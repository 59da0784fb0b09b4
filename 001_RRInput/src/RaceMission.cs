/*
 * Runs a race mission in which AI racers and players compete to a finish line and the player's
 * placement decides win, fail and reward. Awake may clone existing racers to enlarge the field in
 * two game modes. Initialization adds the players, builds one RaceParticipantState per racer in
 * both a list and a dictionary, and starts a coroutine that re-ranks the live racers every 0.2
 * seconds. Reaching the end zone moves a racer from those live states into the results list, so
 * live positions are offset by the number of finishers. EndRace estimates finish times for
 * everyone still running, ranks all results by time and settles the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine;

/// <summary>Races use this class.</summary>
[RequireComponent(typeof(MissionProgressBar))]
public class RaceMission : RRMission {

    // INSPECTOR VARIABLES ============================================================================================
    #region Inspector Variables
    [PDHeader("MOVE THIS TO THE QUICK RACE DATA SCRIPTABLEOBJECT")]
    [Tooltip("If this is a quick race mission, we'll give our players the following weapon levels for each weapon group.")]
    public QuickRacePlayerWeaponLevels quickRaceWeaponLevels;
 
    /// <summary>
    /// Grows at runtime: Awake appends clones and initialization appends every player actor. In the
    /// editor, OnValidate strips null and duplicate entries.
    /// </summary>
    [SerializeField]
    [PDHeader("Race Mission")]
    [Tooltip("A list of RRParticpants (actors and advanced cars) who are actually participating in the race (get a racing position). So mission actors like cops woulnd't be included in this.")]
    private List<RRParticipant> ParticipantsInTheRace;
    [SerializeField, Tooltip("For the editor lines that extend from our finish line to race participants. For Editor use only.")]
    private Color gizmoDrawLineColor;

    /// <summary>
    /// Format string that receives the ordinal of the player's place as its {0} argument.
    /// </summary>
    [SerializeField, Tooltip("Text prefix that displays upon finishing the race to show what place the player got")]
    private LocalizedString PlacementText;
    /// <summary>
    /// Format string that receives the reward fraction as a percent, such as "66%", for second and
    /// third place.
    /// </summary>
    [SerializeField] private LocalizedString RewardAmountText;
    [SerializeField] private LocalizedString CongratuationsText;
    [SerializeField] private LocalizedString FailureText;
    #endregion
    // INSPECTOR VARIABLES -------------------------------------------------------------------------------------------------

    // PRIVATE VARIABLES ==============================================================================================
    #region Private Variables
    MissionProgressBar missionProgressBar;

    MultiIndicator finishLineMultiIndicator;
    #endregion
    // PRIVATE VARIABLES ---------------------------------------------------------------------------------------------------


    // ATTRIBUTES =====================================================================================================
    #region Attributes
    private List<RaceParticipantState> participantStates = new List<RaceParticipantState>(20);
    /// <summary>
    /// Mirrors participantStates keyed by participant for FindParticipantState. Initialization,
    /// EndZoneReached and teardown add to or remove from both together, and the lookup does not
    /// depend on the order the coroutine sorts the list into.
    /// </summary>
    private Dictionary<RRParticipant, RaceParticipantState> participantStatesDict = new Dictionary<RRParticipant,RaceParticipantState>(20);

    private Vector2 scrollPosition;
    /// <summary>
    /// Seconds the placement coroutine waits between ranking passes.
    /// </summary>
    private float DurationBetweenRacePositionChecks = 0.2f;

    /// <summary>
    /// Finish records in arrival order. A racer in here no longer has a live state, and EndRace
    /// appends estimated entries and re-sorts the whole list by time.
    /// </summary>
    private List<RaceResult> results = new List<RaceResult>();
    /// <summary>
    /// Built lazily by the Results getter as a read-only wrapper over results, so later additions
    /// to results show through it.
    /// </summary>
    private ReadOnlyCollection<RaceResult> resultsRO;
    #endregion
    // ATTRIBUTES --------------------------------------------------------------------------------------------------------

    //-------------------------------------------------
    #region Start
    void Awake()
    {
        // Campaign_PlusPlus grows the field by half, rounded down. For example, 7 racers gives
        // floor(10.5) = 10, so 3 clones are made. In ImminentDeath the total is capped at 12, so 9
        // racers gives 13, capped to 12, for 3 clones.
        if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
        {
            // One generator serves every clone made in this pass.
            System.Random random = new System.Random();
            int originalNumberOfParticipants = ParticipantsInTheRace.Count;
            float percentageIncrease = 1.5f;
            int totalParticipants = Mathf.FloorToInt(originalNumberOfParticipants * percentageIncrease);
            if (RRSceneExtensions.GetCurrent() == RRScene.ImminentDeath && totalParticipants > 12)
            {
                totalParticipants = 12;
            }
            for (int i = 0; i < totalParticipants - originalNumberOfParticipants; i++)
            {
                CreateExtraRacer(random, originalNumberOfParticipants);
            }
        }
        else if (RRGameMode.Current.GameType == RRGameMode.Type.Endless)
        {
            System.Random random = new System.Random();
            int originalNumberOfParticipants = ParticipantsInTheRace.Count;
            int maxNumberOfOriginalParticipants = 10;
            float maxNumOfParticipants = 20f;
            if (RRSceneExtensions.GetCurrent() == RRScene.ImminentDeath)
            {
                maxNumOfParticipants = 12;
            }
            // Endless mode scales the field with progress: levels reached divided by 10, capped at
            // 1, times the maximum (20, or 12 in ImminentDeath), rounded up. With 4 levels this is
            // 0.4 × 20 = 8, so a 5-racer field gets 3 clones. From 10 levels on the target is the
            // full maximum.
            float percentageIncrease = (RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough / ((float)maxNumberOfOriginalParticipants);
            percentageIncrease = Mathf.Min(1, percentageIncrease);
            percentageIncrease *= maxNumOfParticipants;
            int totalParticipants = Mathf.CeilToInt(percentageIncrease);
            // When the target does not exceed the existing field, no racers are added.
            if (totalParticipants > originalNumberOfParticipants)
            {

                for (int i = 0; i < totalParticipants - originalNumberOfParticipants; i++)
                {
                    CreateExtraRacer(random, originalNumberOfParticipants);
                }
            }
        }
    }

    /// <summary>
    /// Next's upper bound is exclusive, so only racers that existed before this pass are copied,
    /// never earlier clones. The copy is initialized, parented under the first racer's parent and
    /// placed 10 units along world X from its source.
    /// </summary>
    void CreateExtraRacer(System.Random random, int originalNumberOfParticipants)
    {
        int randomParticipantID = random.Next(0, originalNumberOfParticipants);
        RRParticipant newParticipant = Instantiate(ParticipantsInTheRace[randomParticipantID]);
        ParticipantsInTheRace.Add(newParticipant);
        newParticipant.RRInitializeParticipant(null);
        newParticipant.RRInitializeParticipantForScene();
        newParticipant.transform.parent = ParticipantsInTheRace[0].transform.parent;
        newParticipant.transform.position = ParticipantsInTheRace[randomParticipantID].transform.position + Vector3.right * 10;
    }
    #endregion

    //-------------------------------------------------
    // RRMISSION FUNCTIONALITY -----------------------------------------------------------------------------------------
    #region RRMission Functionality
    public override TypeOfMission MissionType { get { return TypeOfMission.Race; } }


    #region // Unity Methods -----------------------------------------------------------------------------------------------
    /// <summary>
    /// Editor validation strips null and duplicate racers and re-links the finish line's end zone
    /// to this mission. It warns and pauses if either the finish line or its end zone is missing.
    /// </summary>
    protected override void OnValidate()
    {
        base.OnValidate();

        ParticipantsInTheRace.RemoveAll((RRParticipant p) => p == null);
        ListExtensions.RemoveDuplicates(ParticipantsInTheRace);
        InitializeFinishLine();
    }

    /// <summary>
    /// Debug display of each racer still holding a live state. Finished racers no longer appear
    /// here.
    /// </summary>
    private void OnGUI()
    {
        // Display the road positions for the racers (and the special road positioning for the first place player).
        if (RRDebug.ShowBikeAIPathing || RRDebug.ShowCarAIPathing)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            for (int i = 0; i < participantStates.Count; i++)
            {
                RRParticipant p = participantStates[i].participant;
                p.RoadPosition.OnGUI( p.name);
            }
            GUILayout.EndScrollView();
        }
    }

    /// <summary>
    /// Draws a line from each listed racer to a point 250 units above the end point. It also draws
    /// road-position gizmos for racers with live states.
    /// </summary>
    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = gizmoDrawLineColor;
        // Display lines to all of the competitors in the race.
        if (!RRDebug.HideMissionGizmos)
        {
            for (int i = 0; i < ParticipantsInTheRace.Count; i++)
            {
                if (ParticipantsInTheRace[i] != null)
                {
                    Vector3 start = ParticipantsInTheRace[i].transform.position;
                    Vector3 end = endPoint.worldPlacement.position + new Vector3(0, 250, 0);
                    Gizmos.DrawLine(start, end);
                }
            }
        }

        // Display path ending gizmos on all RRParticipants who have pathing gizmos.
        if (RRDebug.ShowBikeAIPathing || RRDebug.ShowCarAIPathing)
        {
            for (int i = 0; i < participantStates.Count; i++)
            {
                RRParticipant p = participantStates[i].participant;
                p.RoadPosition.OnDrawGizmos(p.IsPlayer);
            }
        }
    }
    #endregion // Unity Methods


    /// <summary>
    /// The objective text is set before the base call. If the base fails, none of the race setup
    /// below runs and false is returned.
    /// </summary>
    protected override bool AttemptRRInitializeMission()
    {
        missionObjectiveText = I2.Loc.ScriptLocalization.Missions.RaceObjective;
        if (!base.AttemptRRInitializeMission())
            return false;

        // The history-based difficulty bump applies only in plain Campaign mode.
        if(RRGameMode.Current.GameType == RRGameMode.Type.Campaign)
            EnhanceRacerAIDrivingDifficultyBasedOnPlayerHistory(); 

        // Duplicates are removed before the players are appended, so NumParticipants and
        // IsMissionParticipant include players from here on.
        ListExtensions.RemoveDuplicates(ParticipantsInTheRace);
        // Add all of the players to the list of drivers.
        ReadOnlyCollection<RRPlayer> roStaticPlayers = RRGameMode.Current.Players;
        for (int i = 0; i < roStaticPlayers.Count; i++)
        {
            ParticipantsInTheRace.Add(roStaticPlayers[i].actor);
        }

        // Ensure the race has a finish line and setup minimap indicators.
        InitializeFinishLine();

        // Each racer gets a live state, and its death event is hooked so the speeds of the
        // survivors are spread again.
        for (int i = 0; i < ParticipantsInTheRace.Count; i++)
        {
            RaceParticipantState state = new RaceParticipantState(ParticipantsInTheRace[i]);
            participantStates.Add(state);
            participantStatesDict[ParticipantsInTheRace[i]] = state;
            state.participant.ParticipantDiedEvent += RacerDiedEvent;
        }

        // Start maintaining the place order of the race
        StartCoroutine(DetermineRacerPlaceOrder());

        // Give each racer a speed based on their race position. Will change over the course of the race
        // based on who is in first, second, third, last place(5ish)...
        AssignRaceParticipantSpeedModifiers();

        // Every racer, players included, is tracked by the progress bar. The bar spans from the
        // start point to the end point.
        missionProgressBar = GetComponent<MissionProgressBar>();

        if(missionProgressBar != null)
        {
            for (int i = 0; i < ParticipantsInTheRace.Count; i++)
            {
                missionProgressBar.AddParticipant(ParticipantsInTheRace[i]);
            }
            missionProgressBar.RRActuateProgressBar(startPoint.worldPlacement.position, endPoint.worldPlacement.position);
        }

        // Results are cleared at initialization rather than teardown, so they stay readable after
        // the mission is torn down.
        results.Clear();
        return true;
    }

    //Ensures that our race finish line is initialized and setup properly.
    bool InitializeFinishLine()
    {
        // Returns false and pauses through ErrorPause when the finish line or its end zone is
        // missing. Otherwise it points the end zone at this mission so reaching it calls
        // EndZoneReached.
        if(finishLine == null)
        {
            PDLogger.LogWarningFormat(this, "Mission '{0}' doesn't have a finish line assigned. Races require finish lines.", name);
            RRUtility.ErrorPause();

            return false;
        }


        MissionEndZone endZone = finishLine.endZone;
        if (endZone == null)
        {
            PDLogger.LogWarningFormat(this, "The finish line on mission '{0}' doesn't have a {1} assigned. Races require end zones.", name, typeof(MissionEndZone));
            RRUtility.ErrorPause();

            return false;
        }

        // Ensure that the finish line lets the race logic know it is associated with this race
        endZone.CorrespondingMission = this;
        return true;
    }

    /// <summary>
    /// A death shrinks the set of alive racers, so speed modifiers are reassigned across the
    /// survivors.
    /// </summary>
    private void RacerDiedEvent()
    {
        AssignRaceParticipantSpeedModifiers();
    }

    //Assigns the AIs some speed modification to aide with different outcomes at the end of the mission.
    void AssignRaceParticipantSpeedModifiers()
    {
        // Get the speed bounds for the AI bikes.
        float minBound = RROverseer.Instance.AIData.BaseSpeedModifierMinimum;
        // Racers are ordered by RaceParticipantState's own comparison, the same one the placement
        // coroutine uses, where index 0 is ranked first. Index i receives maxBound - i × step.
        float maxBound = RROverseer.Instance.AIData.BaseSpeedModifierMaximum;

            // Provide all of the racers with the same speed to start the race. This will change depending
            // on which places the racers are in.
        
        List<RaceParticipantState> aliveStates = new List<RaceParticipantState>();
        for (int i = 0; i < participantStates.Count; i++)
        {
            if (participantStates[i].participant.HealthTracker.isAlive)
                aliveStates.Add(participantStates[i]);
        }
        aliveStates.Sort();

        // The step divides by all states, dead ones included, so the last alive racer stays above
        // minBound. For example, with bounds 0.9 and 1.1 and 5 states the step is 0.04. If one
        // racer dies, the 4 survivors get 1.1, 1.06, 1.02 and 0.98.
        float incrementValue = (maxBound - minBound) / (participantStates.Count);

        for (int i = 0; i < aliveStates.Count; i++)
        {
            RaceParticipantState state = aliveStates[i];
            RRActor actor = state.participant as RRActor;
            if (actor != null)
            {
                // Bikes take the modifier on their AI bike controller, and continue skips the car
                // check.
                actor.UnchangingElements.myAIBikeController.MissionParticipantSpeedAdjustmentModifier = maxBound - (i * incrementValue);
                continue;
            }

            // Cars are adjusted only when their AI controller is an RRAdvancedCarAIController.
            // Cars with other controllers keep their modifier.
            RRAdvancedCar car = state.participant as RRAdvancedCar;
            if (car != null)
            {
                RRAdvancedCarAIController drivingAI = car.thisCar.AIController as RRAdvancedCarAIController;
                if (drivingAI != null)
                {
                    drivingAI.MissionParticipantSpeedAdjustmentModifier = maxBound - (i * incrementValue);
                }
            }
        }
    }

    /// <summary>
    /// Live states are dropped, but results are left intact.
    /// </summary>
    protected override void AttemptRRTeardownMission()
    {
        base.AttemptRRTeardownMission();

        participantStates.Clear();
        participantStatesDict.Clear();
    }

    // Placing / Race Results -------------------------------------------------------------------------------
    #region Placing / Race Results
    public ReadOnlyCollection<RaceResult> Results
    {
        get
        {
            if( resultsRO == null )
            {
                resultsRO = results.AsReadOnly();
            }
            return resultsRO;
        }
    }

    /// <summary>
    /// Ignored after completion. Otherwise the race ends once every player is either dead or has a
    /// result.
    /// </summary>
    public void PlayerDied()
    {
        if (HasMissionBeenCompleted)
            return;

        // Check if the player is done
        if (AreAllPlayersFinished())
        {
            EndRace();
        }
    }

    /// <summary>
    /// Called when a participant reaches the end of the race
    /// </summary>
    /// <param name="participantThatFinished"></param>
    public override void EndZoneReached(RRParticipant participantThatFinished)
    {
        // Calls after completion do nothing.
        if (HasMissionBeenCompleted)
            return;

        // Racers without a live state are ignored, such as non-racers or racers who already
        // finished, so a repeated trigger cannot record twice.
        RaceParticipantState state = FindParticipantState(participantThatFinished);
        if (state == null)
            return;

        // The provisional position is the number of earlier finishers, so the third racer across
        // gets 2. Its time is the current MissionTime.
        results.Add(new RaceResult(state.participant, results.Count, MissionTime));

        // Removing the state stops the coroutine ranking this racer. The racers still running are
        // then ranked from results.Count upward.
        participantStates.Remove(state);
        participantStatesDict.Remove(state.participant);

        if (results.Count > 1)
        {
            RaceResult last = results.Last();
            // A racer finishing at exactly the same MissionTime as the previous one shares that
            // racer's position. The shared position is pushed to the HUD or the overhead texture.
            if (last.finishTime == results[results.Count - 2].finishTime)
            {
                last.finishPosition = results[results.Count - 2].finishPosition;
                if (last.participant.IsPlayer)
                {
                    last.participant.AssociatedPlayer.rrHUD.UpdateRacePositionDisplay(last.finishPosition);
                }
                else
                {
                    last.participant.AttemptToSetOverheadIndicatorTexture(RROverseer.Instance.GeneralData.RacePositionTextures[last.finishPosition], MultiIndicator.TexturePriority.MISSION_BASED, true, false);
                }
            }
        }

        // In QuickRace the race ends only when every player is done, and a player who finishes
        // early sees a split banner with their place. In other modes the first player to finish
        // ends the race.
        if (participantThatFinished.IsPlayer)
        {
            if(RRGameMode.Current is RRGameMode_QuickRace)
            {
                if (AreAllPlayersFinished())
                {
                    EndRace();
                }
                else
                {
                    RaceResult result = results.Last();
                    participantThatFinished.AssociatedPlayer.rrHUD.DisplayQRSplitFinishBanner(result.finishPosition);
                    
                }
            }else{
                EndRace();
            }
        }
    }
    #endregion // Placing / Race Results

    #region Querying
    /// <summary>
    /// After a racer finishes and the coroutine runs again, live positions start at results.Count.
    /// From then on no state holds 0 and this returns null.
    /// </summary>
    public RRParticipant FindFirstPlaceParticipant()
    {
        for (int i = 0; i < participantStates.Count; i++)
        {
            if (participantStates[i].racePosition == 0)
                return participantStates[i].participant;
        }

        return null;
    }

    /// <summary>
    /// Returns null for a racer without a live state, or when no live racer holds the position one
    /// ahead, as for the live leader once someone has finished.
    /// </summary>
    public RRParticipant FindParticipantInFront(RRParticipant participant)
    {
        RaceParticipantState state = FindParticipantState(participant);
        if (state == null)
            return null;

        for (int i = 0; i < participantStates.Count; i++)
        {
            if (participantStates[i].racePosition == state.racePosition - 1)
                return participantStates[i].participant;
        }

        return null;
    }

    /// <summary>
    /// Returns null for a racer without a live state, or for the last live racer.
    /// </summary>
    public override RRParticipant FindParticipantInRear(RRParticipant participant)
    {
        RaceParticipantState state = FindParticipantState(participant);
        if (state == null)
            return null;

        for (int i = 0; i < participantStates.Count; i++)
        {
            if (participantStates[i].racePosition == state.racePosition + 1)
                return participantStates[i].participant;
        }

        return null;
    }

    /// <summary>
    /// Returns -1 for any racer without a live state, which includes racers who have already
    /// finished.
    /// </summary>
    public override int FindParticipantPosition(RRParticipant participant)
    {
        RaceParticipantState state = FindParticipantState(participant);
        if (state != null)
            return state.racePosition;

        return -1;
    }

    /// <summary>
    /// Scans the full racer list, finished and dead racers included, comparing previous road node
    /// indices. On a tie the earlier entry wins, and the result is null when the list holds only
    /// players.
    /// </summary>
    public override RRParticipant FindFurthestNonPlayerMissionParticipant()
    {
        int bestRoadNodeProgress = int.MinValue;
        RRParticipant furthestNonPlayerParticipant = null;

        for (int i = 0; i < ParticipantsInTheRace.Count; i++)
        {
            if(!ParticipantsInTheRace[i].IsPlayer && ParticipantsInTheRace[i].RoadPosition.PrevNodeIndex > bestRoadNodeProgress)
            {
                furthestNonPlayerParticipant = ParticipantsInTheRace[i];
                bestRoadNodeProgress = ParticipantsInTheRace[i].RoadPosition.PrevNodeIndex;
            }

        }
        return furthestNonPlayerParticipant;
    }

    #endregion // Querying

    #endregion // RRMission Functionality

    #region RR GENERAL FUNCTIONS ---------------------------------------------------------------------------------------
    // General ----------------------------------------------------------------------------------------------------
    public bool IsRaceParticipant(RRParticipant participant)
    {
        // Unlike IsMissionParticipant, this is true only while the racer still has a live state,
        // so it turns false after finishing.
        return FindParticipantState(participant) != null;
    }

    public override int NumParticipants 
    { 
        get { return ParticipantsInTheRace.Count; } 
    }

    public override bool IsMissionParticipant(RRParticipant participant)
    {
        return ParticipantsInTheRace.Contains(participant);
    }

    /// <summary>
    /// On early campaign levels, a player who has already gone further gets harder AI. For example,
    /// at level index 2 with farthest level 7 the difficulty rises by 2. The final line caps the
    /// result at the Campaign Plus difficulty.
    /// </summary>
    private void EnhanceRacerAIDrivingDifficultyBasedOnPlayerHistory()
    {
        switch (RRGameMode.Current.CurrentLevelIndex)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:

                if (SavedDataManager.CurrentProfileSave.farthestCampaignLevelEverReached >= 15)
                {
                    AIMissionParticipantsDrivingDifficulty += 3;
                }
                else if (SavedDataManager.CurrentProfileSave.farthestCampaignLevelEverReached >= 6)
                {
                    AIMissionParticipantsDrivingDifficulty += 2;
                }
                else if (SavedDataManager.CurrentProfileSave.farthestCampaignLevelEverReached >= 3)
                {
                    AIMissionParticipantsDrivingDifficulty += 1;
                }
                break;


            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                // Levels 6 to 10 get one step harder only for players who have reached level 13.
                if (SavedDataManager.CurrentProfileSave.farthestCampaignLevelEverReached >= 13)
                {
                    AIMissionParticipantsDrivingDifficulty += 1;
                }
                break;

                //Future race levels, are hard coded to be hard.

            default: break;
        }
        AIMissionParticipantsDrivingDifficulty = (AIDrivingDifficulty)Mathf.Min((int)AIMissionParticipantsDrivingDifficulty, (int)AIMissionParticipantsDrivingDifficultyCampaignPlus);
    }

    /// <summary>
    /// The track-end threshold sits 50 nodes before the last node of the end point's road. The loop
    /// keeps re-ranking for as long as the mission is in progress.
    /// </summary>
    IEnumerator DetermineRacerPlaceOrder()
    {
        int lastStartingNodeIndex = endPoint.targetRoad.nodes.Length - 50;

        while (currentMissionStatus == RRMission.Status.InProgress)// Continue until the race is over.
        {
            participantStates.Sort();
            for (int i = 0; i < participantStates.Count; i++)
            {
                RaceParticipantState state = participantStates[i];
                // Live racers rank after all finishers. With 2 finished, the live leader becomes
                // position 2.
                int realPosition = i + results.Count;
                // The HUD and overhead textures are updated only when a position changes. The
                // texture index is bounds-checked, and a warning is logged when it is out of
                // range.
                if (state.racePosition != realPosition)
                {
                    state.racePosition = realPosition;

                    if (state.participant.IsPlayer)
                    {
                        state.participant.AssociatedPlayer.rrHUD.UpdateRacePositionDisplay(state.racePosition);
                    }
                    else
                    {
                        if (RROverseer.Instance.GeneralData.RacePositionTextures.Length > realPosition)
                        {
                            state.participant.AttemptToSetOverheadIndicatorTexture(RROverseer.Instance.GeneralData.RacePositionTextures[realPosition], MultiIndicator.TexturePriority.MISSION_BASED, true, false);
                        }
                        else
                        {
                            PDLogger.LogWarningFormat("racePosition {0} but number of racePositionTextures is only {1}", realPosition, RROverseer.Instance.GeneralData.RacePositionTextures.Length);
                        }
                    }
                }
            }

            ReadOnlyCollection<RRPlayer> roStaticPlayers = RRGameMode.Current.Players;
            for (int i = 0; i < roStaticPlayers.Count; i++)
            {
                // A player whose next node passes the threshold ends the race at once, and break
                // stops further checks in this pass.
                if(roStaticPlayers[i].actor.RoadPosition.NextNodeIndex > lastStartingNodeIndex)
                {
                    PDLogger.LogWarningFormat(roStaticPlayers[i].actor, "Player got too close to end of track! Automatically ending the race!\nPlayer {0}: '{1}'", i, roStaticPlayers[i].actor.name);
                    EndRace();
                    break;
                }
            }


            yield return new WaitForSeconds(DurationBetweenRacePositionChecks);
        }
    }

    /// <summary>
    /// Check to see if all RRPlayers have finished the race (This is more than just if all of them have crossed the finish line, if they have died, they will be counted as finsihed race too).
    /// </summary>
    /// <returns></returns>
    public bool AreAllPlayersFinished()
    {
        // A dead player counts as finished without needing a result. A living player counts only
        // if some result belongs to them. With zero players this returns true.
        int numFinishedPlayers = 0;
        ReadOnlyCollection<RRPlayer> roStaticPlayers = RRGameMode.Current.Players;

        for (int i = 0; i < roStaticPlayers.Count; i++)
        {
            if (!roStaticPlayers[i].health.isAlive)
            {
                ++numFinishedPlayers;
            }
            else
            {
                for (int j = 0; j < results.Count; j++)
                {
                    if (results[j].participant.AssociatedPlayer == roStaticPlayers[i])
                    {
                        ++numFinishedPlayers;

                        break;
                    }
                }
            }
        }
        return numFinishedPlayers == roStaticPlayers.Count;
    }

    private void EndRace()
    {
        // If nobody has finished, the first alive racer in the current list order is treated as
        // having finished. When that racer is a player outside QuickRace, EndZoneReached re-enters
        // EndRace with one result recorded and completes the mission, so this call returns instead
        // of repeating the work.
        if(results.Count == 0)
        {
            for (int i = 0; i < participantStates.Count; i++)
            {
                if(participantStates[i].participant.HealthTracker.isAlive)
                {
                    EndZoneReached(participantStates[i].participant);
                    if (HasMissionBeenCompleted)
                        return;
                    break;
                }
            }
        }
        //The Race Mission is over, store in place order of any NPCs who are racing.
        participantStates.Sort((RaceParticipantState a, RaceParticipantState b) => { return a.racePosition.CompareTo(b.racePosition); });

        RoadNode startRoadNode;
        startPoint.GetRoadNode(out startRoadNode, this);
        RoadNode endRoadNode;
        endPoint.GetRoadNode(out endRoadNode, this);
        for (int i = 0; i < participantStates.Count; i++)
        {
            RaceParticipantState state = participantStates[i];
            if (state.participant.HealthTracker.isAlive)
            {
                RoadPosition roadPos = state.participant.RoadPosition;
                RoadNode roadNode = roadPos.RoadNodes[roadPos.NextNodeIndex];
                // The racer's distance along the road is approximated as the next node's distance
                // minus the straight-line gap to that node. The remaining distance is measured
                // from there to the end node.
                float distanceToFromFinishLine = Mathf.Abs(roadNode.distanceFromStart - Mathf.Sqrt(roadPos.SqrDistanceToNextNode) - endRoadNode.distanceFromStart);

                float playerDistanceFromStartLine = Mathf.Abs(roadNode.distanceFromStart -startRoadNode.distanceFromStart );

                float estimatedAverageRaceSpeed = playerDistanceFromStartLine / MissionTime;
                // The average speed so far is floored at 12 and jittered by ±20%. For example, a
                // next node at 900, a gap of 20, an end at 1000, a start at 0 and MissionTime 60
                // give 120 left at 15 per second, about 8 more seconds.
                estimatedAverageRaceSpeed = Mathf.Max(12, estimatedAverageRaceSpeed) * UnityEngine.Random.Range(0.8f, 1.2f);
                float numSecondsForAIToReachFinishLine = distanceToFromFinishLine / estimatedAverageRaceSpeed;
                results.Add(new RaceResult(state.participant, -1, MissionTime + numSecondsForAIToReachFinishLine));
            }
            else
            {
                // Dead racers get a huge time so they sort after every living racer. At this
                // magnitude the added position is lost to float rounding, so their times come out
                // equal.
                results.Add(new RaceResult(state.participant, -1, float.MaxValue / 2 + state.racePosition));
            }
        }

        // All results, real and estimated, are ranked by time, and equal times share the earlier
        // position. For example, times 50, 50 and 62 give positions 0, 0 and 2.
        results.Sort((RaceResult a, RaceResult b) => { return a.finishTime.CompareTo(b.finishTime); });
        for (int i = 0; i < results.Count; i++)
        {
            if (i != 0)
            {
                if (results[i].finishTime == results[i - 1].finishTime)
                {
                    results[i].finishPosition = results[i - 1].finishPosition;
                }
                else
                {
                    results[i].finishPosition = i;
                }
            }
            else
            {
                results[i].finishPosition = i;
            }

            // The dead racers' large time is turned into -1.
            if(results[i].finishTime >= float.MaxValue / 2)
            {
                results[i].finishTime = -1;
            }

        }


        RaceResult playerResult = null;
        // Confusing, but get the player who is highest ranked (store the player with shortest race time, or whoever is dead... Unless an AI surprises you by being ranked higher than the player on account of him being dead.).
        for (int i = results.Count - 1; i >= 0; i--)
        {
            if(results[i].participant.IsPlayer)
            {
                playerResult = results[i];
            }
        }

        // Positions are zero-based, so 1 is added before building the ordinal.
        string position = LocalizationUtility.GetOrdinal(playerResult.finishPosition + 1);
        MissionCompletedText = string.Format(PlacementText.Value, position);

        // Store missionStatus for win/loss variation on HUD.
        switch (playerResult.finishPosition)
        {
            default:
                MissionCompletedTextSecondary = FailureText.Value;
                MissionOver_Fail();
                break;
            case 0:
                MissionCompletedTextSecondary = CongratuationsText.Value;
                MissionOver_Win();
                break;
            case 1:
                float percentageSecond = 0.66f;
                MoneyReward = Mathf.CeilToInt(MoneyReward * percentageSecond);
                MissionCompletedTextSecondary = string.Format(RewardAmountText.Value, percentageSecond.ToString("0%"));
                MissionOver_Win();
                break;
            case 2:
                float percentageThird = .33f;
                MoneyReward = Mathf.CeilToInt(MoneyReward * percentageThird);
                MissionCompletedTextSecondary = string.Format(RewardAmountText.Value, percentageThird.ToString("0%"));
                MissionOver_Win();
                break;
        }

        if( RRGameMode.Current is RRGameMode_QuickRace )
        {
            // A best result is saved only for a valid ID and a real finish time, which excludes
            // dead players marked with -1. After the first save, position and time are kept as
            // independent minimums and may come from different runs.
            if(ID >= 0 && playerResult.finishTime > 0)
            {
                SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;
                
                if( !save.quickRaceResults.ContainsKey(ID) )
                {
                    save.quickRaceResults.Add( ID, playerResult );
                }
                else
                {
                    RaceResult oldResult = save.quickRaceResults[ID];
                    oldResult.finishPosition = Mathf.Min( playerResult.finishPosition, oldResult.finishPosition );
                    oldResult.finishTime = Mathf.Min( playerResult.finishTime, oldResult.finishTime );
                }
            }
        }
    }

    /// <summary>
    /// Retrieves a RaceParticipantState from our preexisting list of such states based on provided RRParticipant.
    /// </summary>
    /// <param name="participant"></param>
    /// <returns></returns>
    RaceParticipantState FindParticipantState(RRParticipant participant)
    {
        RaceParticipantState state;
        participantStatesDict.TryGetValue(participant, out state);
        return state;
    }

    /// <summary>
    /// Returns the live list itself, so callers see later additions.
    /// </summary>
    protected override List<RRParticipant> GetParticipants()
    {
        return ParticipantsInTheRace;
    }

    /// <summary>
    /// Sends every player through EndZoneReached. Outside QuickRace, the first player ends the
    /// race.
    /// </summary>
    public override void DEBUG_ForceMissionWin()
    {
        if (!RRDebug.IsEditorOrDebugBuild) return;

        MissionCompletedText = "DEBUG: Mission Win Forced";
        ReadOnlyCollection<RRPlayer> playersRO = RRGameMode.Current.Players;
        for (int i = 0; i < playersRO.Count; i++)
        {
            EndZoneReached(playersRO[i].actor);
        }
    }

    /// <summary>
    /// EndRace still picks the outcome from the estimated placement.
    /// </summary>
    public override void DEBUG_ForceMissionFail()
    {
        if (!RRDebug.IsEditorOrDebugBuild) return;

        MissionCompletedText = "DEBUG: Mission Win Forced";
        EndRace();
    }
    // -------------------------------------------------------------------------------------------------------------------

    [ContextMenu("Log Participants")]
    void LogParticpants()
    {
        // Logs each live racer's position, next node index and name.
        for (int i = 0; i < participantStates.Count; i++)
        {
            RaceParticipantState state = participantStates[i];
            PDLogger.LogFormat(state.participant, "{0}: {1} ({2})", state.racePosition, state.participant.RoadPosition.NextNodeIndex, state.participant.name);
        }
    }
    #endregion RR GENERAL FUNCTIONS ------------------------------------------------------------------------------------
}
