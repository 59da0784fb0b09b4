/*
 * Runs a timed takedown mission in which the players must kill a required number of listed targets
 * before the TimedMission timer expires. Initialization removes null entries, marks targets with a
 * texture, caps the required kills at the target count and puts the targets on the progress bar.
 * Actuation starts a coroutine that recounts dead targets every 0.8 seconds, updates every
 * player's HUD and wins once enough have died. OutOfTime fails the mission if it is still in
 * progress. Subclasses choose which deaths earn credit by overriding
 * EnemyKilledInAppropriateMannerForMissionCredit.
 */
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mission that obligates the player to kill a certain amount of enemies before time runs out.
/// </summary>
[RequireComponent( typeof(MissionProgressBar))]
public class KillEnemiesBeforeTimeMission : TimedMission
{
	#region Basic Serialized Member Variables

	[Tooltip( "The message that displays if the mission is completed successfully. The player(s) kill the appropriate amount of enemies before time runs out." )]
	[SerializeField] private LocalizedString WinText;

	[Tooltip( "When this many of the enemies on our list of enemiesToKill die, you win the mission" )]
	[SerializeField] private int RequiredKillsToWin = 1;

	[Tooltip( "The specific enemies (RRActors and RRAdvancedCars) that, if they die in any manner, count toward the mission's kill goal." )]
	[SerializeField] protected List<RRParticipant> RRParticipantsToKill;

	[Tooltip( "This texture will appear over the heads of all of the targets that the player is tasked to kill" )]
	[SerializeField] private Texture2D target3dIndicatorTexture;

	#endregion

	#region Non-serialized variables

	float DurationBetweenDeathChecks = 0.8f;
	const float WaitTimeTilDisplayWinMessage = 2.0f;
	List<RRParticipant> EnemiesWhoHaveDiedSoFar;

	#endregion

	MissionProgressBar missionProgressBar;

	#region Give our parent class the goods

	/// <summary>
	/// Copy of the latest dead-target count, overwritten on each poll.
	/// </summary>
	public int numKilled;

	public override RRMission.TypeOfMission MissionType
	{
		get { return RRMission.TypeOfMission.TimedTakedown; }
	}

	public int NumEnemiesToWin
	{
		get { return RequiredKillsToWin; }
	}

	#endregion //Give our parent class the goods

	#region Setup/Teardown

	protected override bool AttemptRRInitializeMission()
	{
		if ( !base.AttemptRRInitializeMission() ) { return false; }

		EnemiesWhoHaveDiedSoFar = new List<RRParticipant>();
		// The list was just created, so this shows the inspector value before the cap below. For
		// example, with 5 required and 3 targets, the HUD shows 5 until the first poll shows 3.
		UpdatePlayerHUDs( RequiredKillsToWin - EnemiesWhoHaveDiedSoFar.Count);
		// The == null test on these components also matches destroyed objects. After this, the
		// later loops can use every entry.
		RRParticipantsToKill.RemoveAll(p => p == null);

		if ( RRParticipantsToKill.Count == 0 )
		{
			RRMission currentMission = RRGameMode.Current.CurrentMission;
			PDLogger.LogWarningFormat( currentMission, "Takedown mission '{0}' doesn't have any kill targets set", currentMission.Name.Value );
			RRUtility.ErrorPause();
		}

		InitializeKillTargetIndicators();

		//fail the mission with a message if we're requiring more kills to win than we actually have enemies to kill
		if ( RequiredKillsToWin > RRParticipantsToKill.Count )
		{
			PDLogger.LogWarning( "Our kill count for this takedown mission is higher than the possible number of enemies to kill. Modifying." );
			// For example, 5 required with 3 targets lowers the goal to 3.
			RequiredKillsToWin = RRParticipantsToKill.Count;
		}

		missionProgressBar = GetComponent<MissionProgressBar>();
		if ( missionProgressBar == null )
		{
			PDLogger.LogWarning( this, "Developer forgot to add the MissionProgressBar component to our takedown mission. Adding it now." );
			missionProgressBar = gameObject.AddComponent<MissionProgressBar>();
		}
		missionProgressBar.RRActuateProgressBar(startPoint.worldPlacement.position, endPoint.worldPlacement.position);
		for ( int i = 0; i < RRParticipantsToKill.Count; i++ )
		{
			missionProgressBar.AddParticipant(RRParticipantsToKill[i]);
		}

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
			if ( RRParticipantsToKill[i].gameObject != null )
			{
				RRParticipantsToKill[i].AttemptToSetOverheadIndicatorTexture( target3dIndicatorTexture, MultiIndicator.TexturePriority.MISSION_BASED, true, false );
			}
			else
			{
				PDLogger.LogWarning( RRParticipantsToKill[i], "You have an entry in your enemiesToKill list that is destroyed!" );
			}
		}
	}

	#region Mission-Specific Overrides

	protected override bool AttemptRRActuateMission()
	{
		if ( !base.AttemptRRActuateMission() ) { return false; }

		// Polling starts only if base actuation succeeds.
		StartCoroutine( CheckForEnemyDeaths() );

		return true;
	}

	protected override bool AttemptRRDeactuateMission()
	{
		if ( !base.AttemptRRDeactuateMission() ) { return false; }
		// Stops the death-polling coroutine along with any others.
		StopAllCoroutines();
		return true;
	}

	public override bool IsMissionParticipant( RRParticipant participant )
	{
		return RRParticipantsToKill.Contains( participant );
	}

	/// <summary>
	/// Picks the non-player target with the highest PrevNodeIndex. Ties keep the earlier entry, and
	/// the result is null if none qualify.
	/// </summary>
	public override RRParticipant FindFurthestNonPlayerMissionParticipant()
	{
		int furthestIndex = int.MinValue;
		RRParticipant furthestParticipantSoFar = null;

		for ( int i = 0; i < RRParticipantsToKill.Count; i++ )
		{
			if ( !RRParticipantsToKill[i].IsPlayer )
			{
				if ( RRParticipantsToKill[i].RoadPosition.PrevNodeIndex > furthestIndex )
				{
					furthestParticipantSoFar = RRParticipantsToKill[i];
					furthestIndex = RRParticipantsToKill[i].RoadPosition.PrevNodeIndex;
				}
			}
		}
		
		return furthestParticipantSoFar;
	}

	#endregion //Mission-Specific Overrides

	#endregion //Setup/Teardown

	#region Main Loop
	IEnumerator CheckForEnemyDeaths()
	{
		// Recounts from scratch on each pass rather than keeping a running total, so the result is
		// based only on current health states.
		while ( currentMissionStatus == RRMission.Status.InProgress )
		{
			int numTargetsKilled = TakeTargetEnemiesKilledCount();
			//If we've killed enough of the requried people, win the mission
			if ( numTargetsKilled >= RequiredKillsToWin )
			{
				//Restore enemy original textures
				RestoreDefaultOverheadIndicators(RRParticipantsToKill);
				MissionCompletedText = WinText.Value;

				MissionOver_Win();
			}

			yield return new WaitForSeconds( DurationBetweenDeathChecks );
		}
	}

	int TakeTargetEnemiesKilledCount()
	{
		int DeadEnemyCount = 0;
		for ( int i = 0; i < RRParticipantsToKill.Count; i++ )
		{
			// A target counts only if its GameObject is active, it is not alive, and the
			// overridable credit rule accepts the death.
			if ( RRParticipantsToKill[i].gameObject.activeSelf && !RRParticipantsToKill[i].HealthTracker.isAlive && EnemyKilledInAppropriateMannerForMissionCredit( RRParticipantsToKill[i] ) )
			{
				DeadEnemyCount++;
			}
		}

		// Clamped at 0. For example, with 3 required and 4 dead, the HUD shows 0 rather than -1.
		int enemiesForPlayerToKillRemaining = Mathf.Max( 0, RequiredKillsToWin - DeadEnemyCount );
		UpdatePlayerHUDs(enemiesForPlayerToKillRemaining );
		numKilled = DeadEnemyCount;
		return DeadEnemyCount;
	}
	#endregion //Main Loop

	#region Fail Conditions

	/// <summary>
	/// The default rule gives credit only when a player actor is credited with the death.
	/// </summary>
	protected virtual bool EnemyKilledInAppropriateMannerForMissionCredit( RRParticipant enemyThatWasKilled )
	{
		return enemyThatWasKilled.HealthTracker.DidPlayerActorHaveCreditForOurDeath();
	}

	#region Timer Callbacks

	protected override void OutOfTime()
	{
		base.OutOfTime();

		//fail the mission if it hasn't already ended
		if ( currentMissionStatus == RRMission.Status.InProgress )
		{
			RestoreDefaultOverheadIndicators(RRParticipantsToKill);
			MissionOver_Fail();
		}
	}

	//Keeps our players apprised of how many kills they have left to win
	void UpdatePlayerHUDs( int enemiesRemaining )
	{
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for ( int i = 0; i < players.Count; i++ )
		{
			players[i].rrHUD.UpdateTakeDownKillsToWinDisplay(enemiesRemaining );
		}
	}
	#endregion //Timer Callbacks

	#endregion //Fail Conditions
}
