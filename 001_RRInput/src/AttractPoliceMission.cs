using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

/// <summary>
///     A mission to summon police and keep the player alive until the star count has been reached.
/// </summary>
public class AttractPoliceMission : TimedMission{

	[Tooltip("The initial police alert level when the mission begins. Give it a value between 0 and 10")]
	public int initialPoliceLevel = 1;

	public int CurrentPoliceLevel{ get; private set;} // Needs to be private set so you can see the police level and reconfigure the summoners but you cannot set it out of this class.

	[Tooltip("Give it a value between 1 (equates to one half star) and 10. When the player has raised the police alert level to 5 stars (level 10, because we have half stars), he wins the mission!")]
	public int PoliceLevelToWin = 1;

	private float DurationBetweenPoliceAlertLevelChecks = 2f;

    private int totalMayhemPoints = 0;
    public int MayhemPointsToRaisePoliceLevelFromZeroToOne = 5;	/// Denotes the amount of mayhem points needed to transition between police alert level 0 and police alert level 1.
	/// Also serves as the base offset to raise up the police level.
    public int MayhemPointsIncreaseForEachSubsequentPoliceLvl = 5; /// Denotes how many more mayhem points are needed to reach the next level after the 1st level,
	/// after the 2nd level, etc... e.g. I might need 10 more points to reach level 2, and 15 more points to reach level 3. 

    [Tooltip("The message that appears on screen if the player didn't raise the police level to the required level for winning the mission.")]
    public LocalizedString FailedText;

    [Tooltip("The image that will display on the HUD whenever the police level is raised.")]
    public Sprite policeLevelRaisedImage;

    //////////// Police spawners created from the Mission Builder
    [Tooltip("These dynamic summoners will be put in play when the police level is 2 (equates to 1 full star) or higher")]
	public RRDynamicSummoner[] policeLvl2Summoners;
   
    [Tooltip("These dynamic summoners will be put in play when the police level is 4 (equates to 2 full stars) or higher")]
	public RRDynamicSummoner[] policeLvl4Summoners;
    
    [Tooltip("These dynamic summoners will be put in play when the police level is 6 (equates to 3 full stars) or higher")]
	public RRDynamicSummoner[] policeLvl6Summoners;
    
    [Tooltip("These dynamic summoners will be put in play when the police level is 8 (equates to 4 full stars) or higher")]
	public RRDynamicSummoner[] policeLvl8Summoners;
    
    [Tooltip("These dynamic summoners will be put in play when the police level is 10 (equates to 5 full stars)")]
	public RRDynamicSummoner[] policeLvl10Summoners;
	////////////
	private List<RRParticipant> AllRRParticipantsInPoliceMission;
	private const int MayhemPointsEarnedFromNonPoliceActorKill = 5; // If the player killed a member of an enemy gang
	private const int MayhemPointsEarnedFromPoliceActorKill = 10; // If the use killed a police actor
	private const int MayhemPointsEarnedFromSwatActorKill = 15; // If the user killed a Swat actor
	private const int MayhemPointsEarnedFromPoliceCruiserKill = 20; // If the user killed a police cruiser
	private const int MayhemPointsEarnedFromPoliceHelicopterKill = 40; // If the user killed a helicopter

	#region RRMonoBehaviour_Overrides
    public override RRMission.TypeOfMission MissionType
    {
        get{ return RRMission.TypeOfMission.AttractPolice; }
    }

    protected override void AttemptRRTeardownMission()
    {
        base.AttemptRRTeardownMission();

        // Deactuate all the summoners
        foreach (RRDynamicSummoner policeLvl10Summoner in policeLvl10Summoners)
            policeLvl10Summoner.RRTeardownSummoner();
        foreach( RRDynamicSummoner policeLvl8Summoner in policeLvl8Summoners )
            policeLvl8Summoner.RRTeardownSummoner();
        foreach( RRDynamicSummoner policeLvl6Summoner in policeLvl6Summoners )
            policeLvl6Summoner.RRTeardownSummoner();
        foreach( RRDynamicSummoner policeLvl4Summoner in policeLvl4Summoners )
            policeLvl4Summoner.RRTeardownSummoner();
        foreach( RRDynamicSummoner policeLvl2Summoner in policeLvl2Summoners )
            policeLvl2Summoner.RRTeardownSummoner();
    }

    protected override bool AttemptRRActuateMission()
    {
        base.AttemptRRActuateMission();

        // Reset police level to the initial default
        CurrentPoliceLevel = initialPoliceLevel; // Determined in the editor

        // Compute totalMayhemPoints for each level gained until the initial police alert level
        totalMayhemPoints = 0;
        for ( int level = 0; level < initialPoliceLevel; level++ )
            totalMayhemPoints += MayhemPointsToRaisePoliceLevelFromZeroToOne + MayhemPointsIncreaseForEachSubsequentPoliceLvl * level;

		DeactuateSummonersBelowCurrentPoliceLevel(); // If you have an initial police level that's high enough, deactuate the summoners 

		AllRRParticipantsInPoliceMission = GetComponentsInChildren<RRParticipant>( true ).ToList(); // Keep track of the police in this mission in order to access the mayhem points it can generate when killed

		SetupEmptyStarsContainer(); // Display the container for the stars based on how many the player must earn for the mission to be complete

		UpdateFilledStarsDisplay(); // Show visual feedback for the relative progress of the police alert level, in the form of filling in HUD stars!

		// Actuate police summoners based on the initial police alert level
        ReconfigurePoliceSummoners();
		
		// Constantly check for dead actors, where the last one to hit them was a player
        StartCoroutine( UpdatePoliceLevel() );

        return true;
    }

    protected override bool AttemptRRDeactuateMission()
    {
        if ( !base.AttemptRRDeactuateMission() )
            return false;
        
        // Deactuate all the summoners
        foreach ( RRDynamicSummoner policeLvl10Summoner in policeLvl10Summoners )
            policeLvl10Summoner.RRDeactuateSummoner();
        foreach ( RRDynamicSummoner policeLvl8Summoner in policeLvl8Summoners )
            policeLvl8Summoner.RRDeactuateSummoner();
        foreach ( RRDynamicSummoner policeLvl6Summoner in policeLvl6Summoners )
            policeLvl6Summoner.RRDeactuateSummoner();
        foreach ( RRDynamicSummoner policeLvl4Summoner in policeLvl4Summoners )
            policeLvl4Summoner.RRDeactuateSummoner();
        foreach ( RRDynamicSummoner policeLvl2Summoner in policeLvl2Summoners )
            policeLvl2Summoner.RRDeactuateSummoner();
		
		return true;
	}
    #endregion

    #region Logic_Methods
	// Deactuate the police spawners below the current police level determined in the editor 
	void DeactuateSummonersBelowCurrentPoliceLevel(){
		if( initialPoliceLevel <= 2 ){ // If the initial police level is 0 or 1, actuate all the police spawners, otherwise deactuate a certain level of police spawners based on which initial police level you chose in the editor.
			return;
		}

		if( initialPoliceLevel >= 4){
			foreach( RRDynamicSummoner policeLvl2Summoner in policeLvl2Summoners ){ // Level 2 can start as deactuated because it will just start when it hits police level 2
				policeLvl2Summoner.RRDeactuateSummoner();
			}
		}
		if( initialPoliceLevel >= 6){
			foreach( RRDynamicSummoner policeLvl4Summoner in policeLvl4Summoners ){
				policeLvl4Summoner.RRDeactuateSummoner();
			}
		}
		if( initialPoliceLevel >= 8){
			foreach( RRDynamicSummoner policeLvl6Summoner in policeLvl6Summoners ){
				policeLvl6Summoner.RRDeactuateSummoner();
			}
		}

	}

	IEnumerator UpdatePoliceLevel(){
        while (currentMissionStatus == RRMission.Status.InProgress) {
            if (RecalculateMayhemEarnedSoFar()) {
                int previousPoliceLevel = CurrentPoliceLevel;
                RecomputeCurrentPoliceLevel();
				if( CurrentPoliceLevel != previousPoliceLevel ){ // Police level was changed...
                    ReconfigurePoliceSummoners();

                    // One call to All Players Display
                    ReadOnlyCollection<RRPlayer> playerList = RRGameMode.Current.Players;
                    for ( int j = 0; j < playerList.Count; j++ )
                        playerList[j].rrHUD.DisplayNewCarRainHallucinogenicMessage( I2.Loc.ScriptLocalization.HUD.PoliceLevelRaised );
                }
            }
            yield return new WaitForSeconds( DurationBetweenPoliceAlertLevelChecks );
        }
    }

    /// <summary>
    ///     Keeps track of actors that the player killed and removes them from the list of actors to track.<br> Also calculates the current mayhem score earned by the player from natural deaths.</br>
    /// </summary>
    /// <returns>
    ///     If overall, by the end of the function, the mayhem score is different from when the function started, then the function returns true.<br> Otherwise, return false.</br>
    /// </returns>
    bool RecalculateMayhemEarnedSoFar()
    {
        int newMayhemPoints = 0;
        for ( int i = 0; i < AllRRParticipantsInPoliceMission.Count; i++ )
        {
			if ( AllRRParticipantsInPoliceMission[i] != null && AllRRParticipantsInPoliceMission[i].gameObject.activeSelf ) // Make sure you check for null because some Actors can later be summoned by Gang Members Actuator and despawned so they should no longer be tracked anymore at this point
            {
				RRActor actorThatShotTheParticipant = AllRRParticipantsInPoliceMission[i].HealthTracker.ActorWhoKilledUs;
                if (actorThatShotTheParticipant != null && actorThatShotTheParticipant.IsPlayer) {
                    newMayhemPoints += CalculateMayhemEarnedForKill( AllRRParticipantsInPoliceMission[i]);
                    AllRRParticipantsInPoliceMission.RemoveAt( i );
                    i--;
                }
            }
        }

		if ( newMayhemPoints > 0 ) {
            totalMayhemPoints += newMayhemPoints;
            return true;
        } else {
            return false;
        }
    }

    int CalculateMayhemEarnedForKill( RRParticipant participantThatWasKilled ) {
        if( participantThatWasKilled is RRActor  ){
			return MayhemPointsEarnedFromNonPoliceActorKill;
		}else if( participantThatWasKilled is RRAdvancedCar ){
			return MayhemPointsEarnedFromPoliceCruiserKill;
		}
			
        //add more if statements if you need to add more units to the police, currently that's it:
        return 0;
    }

    void RecomputeCurrentPoliceLevel() {
		int remainingMayhemPoints = totalMayhemPoints;
		int policeLevelCounter = 0;

        while ( remainingMayhemPoints >= 0 ) {
			remainingMayhemPoints = remainingMayhemPoints - MayhemPointsToRaisePoliceLevelFromZeroToOne - MayhemPointsIncreaseForEachSubsequentPoliceLvl * policeLevelCounter; 
          	if( remainingMayhemPoints >= 0 ){
				policeLevelCounter++;
			}	
        }

		// Ensure that the police alert level does not exceed the maximum
        if ( policeLevelCounter > 10 ) {
            policeLevelCounter = 10;
        }
        CurrentPoliceLevel = policeLevelCounter;
        UpdateFilledStarsDisplay();

        // Start coroutine that checks when the officer reaches the level required to complete the mission
        StartCoroutine(CheckForMissionWin());
    }

    void ReconfigurePoliceSummoners()
    {
        BradaNo.Tools.PDLogger.Log( this, "Reconfiguring police spawners" );
        // Restart police summoners based on the currentPoliceLevel
		if ( CurrentPoliceLevel == 10 ) {
			StartCoroutine( StartupSummoners( policeLvl10Summoners ) );
        } else if ( CurrentPoliceLevel >= 8 ) {
            StartCoroutine( StartupSummoners(policeLvl8Summoners) );
        } else if (CurrentPoliceLevel >= 6) {
			StartCoroutine( StartupSummoners(policeLvl6Summoners) );
        } else if (CurrentPoliceLevel >= 4) {
			StartCoroutine( StartupSummoners(policeLvl4Summoners) );
        } else if (CurrentPoliceLevel >= 2) {
            StartCoroutine( StartupSummoners(policeLvl2Summoners) );
        }
    }

    IEnumerator StartupSummoners(RRDynamicSummoner[] summoners) { // Summon actors every 1.5 seconds, so you don't hit the 20 actor limit.
        for (int i = 0; i < summoners.Length; i++) {
            if (summoners[i] != null) {
                summoners[i].RRActuateSummoner();  
                yield return new WaitForSeconds( 1.5f );
                if( currentMissionStatus != RRMission.Status.InProgress ){
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Determines if you have reached the level required to win this mission. 
    /// </summary>
    IEnumerator CheckForMissionWin()
    {
        if( CurrentPoliceLevel >= PoliceLevelToWin){
            yield return new WaitForSeconds(2f);  // so you get to finish the music clip and have a moment of appreciation ;)
            if (currentMissionStatus == RRMission.Status.InProgress) { // ensures one outcome
                MissionCompletedText = "Mission Win";
                MissionOver_Win();
            }
        }
        yield break;
    }
    #endregion

    #region Timer Methods
    protected override void OutOfTime()
    {
        base.OutOfTime();

        if (currentMissionStatus == RRMission.Status.InProgress) // ensures one outcome
        {
            MissionCompletedText = FailedText.Value;
            MissionOver_Fail();
        }

    }
    #endregion

    #region HUD_Methods
    /// <summary>
    ///     Updates the division of the stars that are filled in, based on the current mayhem points needed to get to the required police level to win this mission.
    /// </summary>
    void UpdateFilledStarsDisplay()
    {
        float missionPercentComplete = CurrentPoliceLevel / 10.0f;
        ReadOnlyCollection<RRPlayer> playerList = RRGameMode.Current.Players;
        for (int j = 0; j < playerList.Count; j++) {
            playerList[j].rrHUD.DisplayPoliceMissionEarnedStars( missionPercentComplete );
        }
    }

    /// <summary>
    ///     Displays the container for the stars, that will soon be filled.
    /// </summary>
    void SetupEmptyStarsContainer()
    {
        float amountOfEmptyStarsToDisplay = 0f;

        // Figure out how many stars in total to display in the HUD.
        if (PoliceLevelToWin <= 2) {
            amountOfEmptyStarsToDisplay = 0.2f;
        } else if (PoliceLevelToWin <= 4) {
            amountOfEmptyStarsToDisplay = 0.4f;
        } else if (PoliceLevelToWin <= 6) {
            amountOfEmptyStarsToDisplay = 0.6f;
        } else if (PoliceLevelToWin <= 8) {
            amountOfEmptyStarsToDisplay = 0.8f;
        } else {
            amountOfEmptyStarsToDisplay = 1f;
        }

        // Display the empty star container.
        ReadOnlyCollection<RRPlayer> playerList = RRGameMode.Current.Players;
        for (int j = 0; j < playerList.Count; j++) {
            playerList[j].rrHUD.DisplayPoliceMissionStarsContainer( amountOfEmptyStarsToDisplay );
        }
    }
    #endregion
}
