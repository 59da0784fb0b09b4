/*
 * Runs a takedown mission in which listed targets head for an escape zone and the players must
 * kill enough of them before too many escape. Initialization scales the allowed escapes by game
 * mode and derives the kills needed from it. It also links the finish line's end zone, marks
 * targets with a texture, puts targets and players on the progress bar, subscribes to each
 * target's death event and spreads AI speed modifiers across the targets. Kills arrive through
 * TakeDownTargetDiedEvent, while escapes and player arrivals arrive through EndZoneReached. Wins
 * are confirmed by delayed coroutines, and deactuation stops all coroutines.
 */
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kill a certain amount of the enemies before they escape.
/// </summary>
[RequireComponent( typeof(MissionProgressBar ) )]
public class KillEnemiesBeforeTheyEscapeMission : RRMission
{
	#region Serialized Variables

	[PDHeader( "Kill Before Escape Mission" )]

	[Tooltip( "For the editor lines that extend from our escape zone to all takedown targets. For Editor use only." )]
	[SerializeField] private Color gizmoDrawLineColor;

	[Tooltip( "The message that displays if the mission is completed successfully. The player(s) kill the appropriate amount of enemies before time runs out." )]
	[SerializeField] private LocalizedString WinText;

	[Tooltip( "If this many enemies get to the escape zone, the mission is failed." )]
	[SerializeField] private int escapesToFail;

	[Tooltip("The specific enemies (RRActors and RRAdvancedCars) that, if they die in any manner, count toward the mission's kill goal.  All of these must die in order for the player(s) to win the mission.")]
	[SerializeField] protected List<RRParticipant> RRParticipantsToKill;

	[Tooltip( "This texture will appear over the heads of all of the targets that the player is tasked to kill" )]
	[SerializeField] private Texture2D target3dIndicatorTexture;

	[Tooltip( "Text that displays when one of our targets escapes" )]
	[SerializeField] private LocalizedString FailureText;

	#endregion

	#region Private Member Variables

	/// <summary>
	/// Kills needed to win, derived once during initialization from the target count and
	/// escapesToFail.
	/// </summary>
	int initialKillsToWin;
	/// <summary>
	/// Raised by one on every target death event, even after the mission has ended.
	/// </summary>
	int targetsKilledSoFar;
	/// <summary>
	/// Distinct targets that have reached the escape zone. Its Count is compared with
	/// escapesToFail.
	/// </summary>
	List<RRParticipant> EnemiesWhoHaveEscapedSoFar;

	MissionProgressBar missionProgressBar;

	#endregion //Private Member Variables

	#region Give our parent class the goods

	public override RRMission.TypeOfMission MissionType
	{
		get { return RRMission.TypeOfMission.Takedown; }
	}

	public int NumKilled
	{
		get{ return targetsKilledSoFar; }
	}

	public int NumEnemiesToWin
	{
		get { return initialKillsToWin; }
	}

	#endregion //Give our parent class the goods

	#region Setup/Teardown

	protected override void OnValidate()
	{
		base.OnValidate();
		InitializeEscapeZone();
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		Gizmos.color = gizmoDrawLineColor;
		if ( !RRDebug.HideMissionGizmos )
		{
			for ( int i = 0; i < RRParticipantsToKill.Count; i++ )
			{
				if ( RRParticipantsToKill[i] != null )
				{
					// Draws a line from each target to a point 250 units above the mission's end
					// point, unless mission gizmos are hidden.
					Gizmos.DrawLine( RRParticipantsToKill[i].transform.position, endPoint.worldPlacement.position + new Vector3( 0, 250, 0 ) );
				}

			}
		}

	}

	protected override bool AttemptRRInitializeMission()
	{
		missionObjectiveText = I2.Loc.ScriptLocalization.Missions.EnemyTakedownObjective;

		if ( !base.AttemptRRInitializeMission() ) { return false; }

		// An empty target list only warns and pauses. Setup continues: the clamps below then give
		// escapesToFail = 0 and initialKillsToWin = 1.
		if ( RRParticipantsToKill.Count == 0 )
		{
			RRMission currentMission = RRGameMode.Current.CurrentMission;
			PDLogger.LogWarningFormat( currentMission, "Takedown mission '{0}' doesn't have any kill targets set", currentMission.Name.Value );
			RRUtility.ErrorPause();
		}

		//See how many players we have and adjust kills to win accordingly
		if ( RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
		{
			// For example, 5 escapes × 0.75 = 3.75, which rounds up to 4.
			escapesToFail = Mathf.CeilToInt( escapesToFail * 0.75f );
		}
		else if ( RRGameMode.Current.GameType == RRGameMode.Type.Endless )
		{
			// Thresholds are tested from highest to lowest: more than 14 levels uses 0.7, 11–14
			// uses 0.725, 6–10 uses 0.75, and 5 or fewer leaves the value unchanged. For example,
			// 4 × 0.7 = 2.8 rounds up to 3.
			if ( ( RRGameMode.Current as RRGameMode_Endless ).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 14 )
			{
				escapesToFail = Mathf.CeilToInt( escapesToFail * 0.7f );
			}
			else if ( ( RRGameMode.Current as RRGameMode_Endless ).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 10 )
			{
				escapesToFail = Mathf.CeilToInt( escapesToFail * 0.725f );
			}
			else if ( (RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 5 )
			{
				escapesToFail = Mathf.CeilToInt( escapesToFail * 0.75f );
			}
		}
		//ensure that we have at least one escape
		escapesToFail = Mathf.Max( escapesToFail, 1 );
		//ensure that our escapes needed to fail is never greater than the number of targets
		escapesToFail = Mathf.Min( RRParticipantsToKill.Count, escapesToFail );
		//determine how many kills the player must get to win
		initialKillsToWin = RRParticipantsToKill.Count - escapesToFail + 1;

		//Initialize our targets and progress bar
		EnemiesWhoHaveEscapedSoFar = new List<RRParticipant>();
		// Shows the full kill goal with no popup. The escape display then starts at 0, which also
		// shows no popup.
		UpdatePlayerHUDsForTargetsKilled( initialKillsToWin, false );
		UpdatePlayerHUDsForEnemiesEscaped(EnemiesWhoHaveEscapedSoFar.Count);
		
		InitializeEscapeZone();
		StartCoroutine( WinMissionIfAnyPlayerGetsTooCloseToEndOfTrack() );
		InitializeKillTargetIndicators();

		missionProgressBar = GetComponent<MissionProgressBar>();
		if ( missionProgressBar == null )
		{
			PDLogger.LogWarning( this, "Developer forgot to add the MissionProgressBar component to our takedown mission. Adding it now." );
			// The component is added at runtime if it is missing, so the later calls always have a
			// progress bar.
			missionProgressBar = gameObject.AddComponent<MissionProgressBar>();
		}
		missionProgressBar.RRActuateProgressBar(startPoint.worldPlacement.position, endPoint.worldPlacement.position);
		for ( int i = 0; i < RRParticipantsToKill.Count; i++ )
		{
			missionProgressBar.AddParticipant(RRParticipantsToKill[i]);
			// Kills are counted only through this event, never by polling health.
			RRParticipantsToKill[i].ParticipantDiedEvent += TakeDownTargetDiedEvent;
		}
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for ( int i = 0; i < players.Count; i++ )
		{
			// Players are also put on the progress bar beside the targets.
			missionProgressBar.AddParticipant( players[i].actor );
		}

		AssignTakedownParticipantSpeedModifiers();

		return true;
	}

	protected override void AttemptRRTeardownMission()
	{
		base.AttemptRRTeardownMission();
	}

	bool InitializeEscapeZone()
	{
		//Clean up our finish line
		if ( finishLine == null )
		{
			PDLogger.LogWarningFormat( this, "Mission '{0}' doesn't have a finish line assigned. {1}s require finish lines (enemy escape zone).", name, GetType() );
			RRUtility.ErrorPause();
			return false;
		}

		MissionEndZone enemyEscapeZone = finishLine.endZone;
		if ( enemyEscapeZone == null )
		{
			PDLogger.LogWarningFormat( this, "The finish line on mission '{0}' doesn't have a {1} assigned. {2}s require end zones.", name, typeof( MissionEndZone ), GetType() );
			RRUtility.ErrorPause();
			return false;
		}
		enemyEscapeZone.CorrespondingMission = this;

		return true;
	}

	void InitializeKillTargetIndicators()
	{
		if ( target3dIndicatorTexture == null )
		{
			PDLogger.LogWarningFormat( this, "Mission '{0}' does not have its target indicator texture setup.", Name.Value );
			RRUtility.ErrorPause();
			return;
		}
		for ( int i = 0; i < RRParticipantsToKill.Count; i++ )
		{
			if ( RRParticipantsToKill[i] != null )
			{
				RRParticipantsToKill[i].AttemptToSetOverheadIndicatorTexture( target3dIndicatorTexture, MultiIndicator.TexturePriority.MISSION_BASED, true, false );
			}
			else
			{
				PDLogger.LogWarning( RRParticipantsToKill[i], "You have an entry in your enemiesToKill list that is destroyed!" );
			}
		}
	}

	/// <summary>
	/// Gives each target a different AI speed modifier, stepping down from the maximum by (max -
	/// min) / count. For example, with min 0.8, max 1.2 and 4 targets, the step is 0.1 and the
	/// modifiers are 1.2, 1.1, 1.0 and 0.9. Actors set the value on their bike controller, and cars
	/// on an RRAdvancedCarAIController. Other types are skipped.
	/// </summary>
	void AssignTakedownParticipantSpeedModifiers()
	{
		float range_min = RROverseer.Instance.AIData.BaseSpeedModifierMinimum;
		float range_max = RROverseer.Instance.AIData.BaseSpeedModifierMaximum;
		float multiplierRange = (range_max - range_min) / (RRParticipantsToKill.Count);
		for (int i = 0; i < RRParticipantsToKill.Count; i++)
		{
			RRParticipant p = RRParticipantsToKill[i];

			RRActor participantAsActor = p as RRActor;
			if (participantAsActor != null)
			{
				participantAsActor.UnchangingElements.myAIBikeController.MissionParticipantSpeedAdjustmentModifier = range_max - (i * multiplierRange);
			}
			else
			{
				RRAdvancedCar participantAsAdvancedCar = p as RRAdvancedCar;
				if (participantAsAdvancedCar != null)
				{
					RRAdvancedCarAIController participantAsAdvancedCarController = participantAsAdvancedCar.thisCar.AIController as RRAdvancedCarAIController;
					if (participantAsAdvancedCarController != null)
					{
						participantAsAdvancedCarController.MissionParticipantSpeedAdjustmentModifier = range_max - (i * multiplierRange);
					}
				}
			}
		}
	}

	#region Mission Specific

	protected override bool AttemptRRActuateMission()
	{
		// The base result is ignored, and true is returned.
		base.AttemptRRActuateMission();

		return true;
	}

	protected override bool AttemptRRDeactuateMission()
	{
		if ( !base.AttemptRRDeactuateMission() ) { return false; }
		// Once base deactuation succeeds, this also cancels pending win checks, dialogue delays
		// and the finish-line countdown.
		StopAllCoroutines();
		return true;
	}

	public override bool IsMissionParticipant( RRParticipant participant )
	{
		return RRParticipantsToKill.Contains( participant );
	}

	//Bottleneck for any object entering end zones
	public override void EndZoneReached( RRParticipant participantThatReachedEndzone )
	{
		// Arrivals after the mission has ended are ignored.
		if ( currentMissionStatus != RRMission.Status.InProgress ) { return; }

		if ( participantThatReachedEndzone.IsPlayer )
		{
			// Each player arrival starts its own 15-second countdown, which wins the mission if it
			// is still in progress when the countdown ends.
			StartCoroutine( CountDownToWinAfterPlayerCrossedFinishLine() );
		}

		//If this object is a mission participant, handle that stuff
		if ( RRParticipantsToKill.Contains( participantThatReachedEndzone ) && !EnemiesWhoHaveEscapedSoFar.Contains( participantThatReachedEndzone ) )
		{
			// Each target is recorded once, so re-entering the zone does not add to the escape
			// count.
			EnemiesWhoHaveEscapedSoFar.Add( participantThatReachedEndzone );
			UpdatePlayerHUDsForEnemiesEscaped(EnemiesWhoHaveEscapedSoFar.Count);

			//If we have enough escapes, fail the mission
			if ( EnemiesWhoHaveEscapedSoFar.Count >= escapesToFail )
			{
				// For example, with escapesToFail 3, the third distinct escaped target sets the
				// failure text and fails the mission.
				MissionCompletedTextSecondary = FailureText.Value;
				MissionOver_Fail();
			}

		}
	}

	/// <summary>
	/// Returns the non-player target with the highest PrevNodeIndex. Ties keep the earlier list
	/// entry, and the result is null if every target is a player.
	/// </summary>
	public override RRParticipant FindFurthestNonPlayerMissionParticipant()
	{
		int furthestIndex = int.MinValue;
		RRParticipant furthestParticipantSoFar = null;

		for ( int i = 0; i < RRParticipantsToKill.Count; i++ )
		{
			if ( !RRParticipantsToKill[i].IsPlayer )
			{
				if ( RRParticipantsToKill[i].RoadPosition.PrevNodeIndex  > furthestIndex )
				{
					furthestParticipantSoFar = RRParticipantsToKill[i];
					furthestIndex = RRParticipantsToKill[i].RoadPosition.PrevNodeIndex;
				}
			}
		}
		
		return furthestParticipantSoFar;
	}

	#endregion //Mission Specific 

	#endregion //Setup/Teardown

	#region Helpers

	//Called when a participant that is part of this mission dies
	void TakeDownTargetDiedEvent()
	{
		// Incremented before the status check, so kills after the mission ends still raise the
		// count.
		targetsKilledSoFar++;
		if ( currentMissionStatus == RRMission.Status.InProgress )
		{
			// Remaining kills are clamped at 0 for the HUD, and the popup is shown.
			UpdatePlayerHUDsForTargetsKilled(Mathf.Max(0, initialKillsToWin-targetsKilledSoFar), true );
			if ( targetsKilledSoFar >= initialKillsToWin )
			{
				// Every kill at or past the goal starts another CheckForWinLoop.
				StartCoroutine( CheckForWinLoop() );
			}
		}
	}

	/// <summary>
	/// Waits 10 end-of-frame steps, then wins only if at least one player is alive.
	/// AreAllPlayersDead also returns true when there are no players.
	/// </summary>
	IEnumerator CheckForWinLoop()
	{
		//Wait for a few frames for the death to be processed.
		for ( int i = 0; i < 10; i++ )
		{
			yield return new WaitForEndOfFrame();
		}
		if ( !AreAllPlayersDead() )
		{
			ImpactEffectsManager.Instance.ImpactSlowMoForFinalKill();
			RestoreDefaultOverheadIndicators( RRParticipantsToKill );
			MissionCompletedText = WinText.Value;
			MissionOver_Win();
		}
	}
	protected override void ActorHealthTracker_ActorDied( RRActor actorWhoDied, RRActor actorWhoKilledThem )
	{
		// For example, with a goal of 4: while more than 2 kills remain, the base handler runs. At
		// exactly 2, if the dead actor is a target, it instead queues the second-to-last dialogue.
		// Below 2, nothing is done.
		if(  ( initialKillsToWin - targetsKilledSoFar ) > 2 )
		{
			base.ActorHealthTracker_ActorDied( actorWhoDied, actorWhoKilledThem );
		}
		else if ((initialKillsToWin - targetsKilledSoFar) == 2 && RRParticipantsToKill.Contains(actorWhoDied))
		{
			StartCoroutine(DelayDialoguePlay(StorySegment.DialogueSetType.SecondToLastTakedownTargetKilled));
		}
	}

	protected override void AdvancedCarHealthTracker_AdvancedCarDied_Event( RRAdvancedCar advancedCar, RRActor actorWhoKilledThem )
	{
		// Unlike the actor handler, the base runs while more than 1 kill remains. The dialogue
		// test is a separate if, so at exactly 2 remaining both run.
		if ( ( initialKillsToWin - targetsKilledSoFar ) > 1 )
		{
			base.AdvancedCarHealthTracker_AdvancedCarDied_Event(advancedCar, actorWhoKilledThem);
		}
		if ((initialKillsToWin - targetsKilledSoFar) == 2 && RRParticipantsToKill.Contains(advancedCar))
		{
			StartCoroutine(DelayDialoguePlay(StorySegment.DialogueSetType.SecondToLastTakedownTargetKilled));
		}
	}

	IEnumerator DelayDialoguePlay( StorySegment.DialogueSetType type )
	{
		// After 7 end-of-frame steps, the line plays only if exactly 2 kills still remain, so a
		// further kill during the wait cancels it.
		for (int i = 0; i < 7; i++ )
		{
			yield return new WaitForEndOfFrame();
		}
		if ( type == StorySegment.DialogueSetType.SecondToLastTakedownTargetKilled && ( initialKillsToWin - targetsKilledSoFar) == 2 )
		{
			PlayDialogue( type );
		}
	}

	//After we reach the endzone, give ourselves X seconds before we call it a victory (Not being destructed by taking the endzone
	// collider can stop our player from cleking end of track win after reaching endzone)
	IEnumerator CountDownToWinAfterPlayerCrossedFinishLine()
	{
		yield return new WaitForSeconds( 15.0f );

		// The status check stops a mission that was already won or failed during the wait from
		// being ended again.
		if ( currentMissionStatus == RRMission.Status.InProgress )
		{
			RestoreDefaultOverheadIndicators( RRParticipantsToKill );
			MissionCompletedText = WinText.Value;
			MissionOver_Win();
		}
	}

	bool AreAllPlayersDead()
	{
		int playerDeaths = 0;
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for ( int i = 0; i < players.Count; i++ )
		{
			if ( !players[i].health.isAlive )
			{
				playerDeaths++;
			}
		}
		return playerDeaths == players.Count;
	}

	//Keeps our players apprised of how many kills they have left to win
	void UpdatePlayerHUDsForTargetsKilled( int enemiesRemaining, bool killCountIncreasedSinceLastCheck )
	{
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for ( int i = 0; i < players.Count; i++ )
		{
			players[i].rrHUD.UpdateTakeDownKillsToWinDisplay(enemiesRemaining );
			if ( killCountIncreasedSinceLastCheck )
			{
				players[i].rrHUD.DisplayNewTakedownEnemyKilledPopup();
			}
		}
	}

	//Keeps all player apprised of how many have escaped so far
	void UpdatePlayerHUDsForEnemiesEscaped( int enemiesEscaped )
	{
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for ( int i = 0; i < players.Count; i++ )
		{
			// Shows escapes out of escapesToFail. The popup appears only when at least one has
			// escaped.
			players[ i ].rrHUD.UpdateTakeDownEnemiesEscapedDisplay( enemiesEscaped, escapesToFail );

			if ( enemiesEscaped > 0 )
			{
				players[ i ].rrHUD.DisplayNewTakedownEnemyEscapedPopup();
			}
		}
	}
	#endregion

	protected override List<RRParticipant> GetParticipants()
	{
		// Returns the target list itself rather than a copy, so callers share the same list.
		return RRParticipantsToKill;
	}
}
