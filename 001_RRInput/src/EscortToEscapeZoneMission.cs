/*
 * Runs an escort mission in which listed friendlies must reach the finish line's end zone, and the
 * mission fails once too few of them are still alive. Initialization links the finish line's end
 * zone to this mission, gives each non-null friendly an overhead texture and counts them, and adds
 * actor friendlies to an optional progress bar. Actuation starts a coroutine that checks for
 * deaths every 0.8 seconds while the mission is in progress. EndZoneReached counts arrivals and
 * runs the win check. The win and fail paths both call RestoreDefaultOverheadIndicators and set
 * the completion text before handing off to the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using XInputDotNetPure;

public class EscortToEscapeZoneMission : RRMission
{
	#region Serialized Member Variables

	[PDHeader("Escort Mission")]

	[Tooltip("The message that displays if the mission is completed successfully")]
	[SerializeField] private LocalizedString WinText;

	[Tooltip("The message that displays if the mission is failed")]
	[SerializeField] private LocalizedString LoseText;

	[Tooltip("The players must keep this number of friendlies alive to the escape zone, in order to win the mission.")]
	[SerializeField] private int MinNumberToKeepAlive = 1;

	[SerializeField]
	[Tooltip("The specific friendlies that the player can protect as they get to the escape zone. Depending on the other misison variables, the players may have to keep all or some alive.")]
	private List<RRParticipant> friendliesToProtect;

	[SerializeField]
	[Tooltip("The images that will serve as the number of friendlies to escort to the escape zone")]
	private Texture2D[] numberTextures;

	[SerializeField]
	[Tooltip("This texture will appear over the heads of all of the actors and cars that the player is assigned to protect.")]
	private Texture2D escort3DIndicatorTexture;

	#endregion

	#region Non-Serialized Member Variables

	/// <summary>
	/// Dead friendlies, with no duplicates, filled by TakeFriendliesDeathCount. Its Count is
	/// subtracted from the starting count to get how many are still alive.
	/// </summary>
	private List<RRParticipant> FriendliesKilledSoFar;
	/// <summary>
	/// Incremented once for each EndZoneReached call made by a listed friendly, and compared
	/// against MinNumberToKeepAlive to decide a win.
	/// </summary>
	private int friendliesMadeItToEscapeZone;
	/// <summary>
	/// Number of non-null entries counted during setup. This, rather than the raw list length, is
	/// the base for the alive count.
	/// </summary>
	private int numberOfActualFriendliesInFriendliesListAtMissionStart;
	private float DurationBetweenDeathChecks = 0.8f;
	private float WaitTimeTilDisplayFailMessage = 2.0f;

	#endregion 

	#region Give our parent class the goods


	public override RRMission.TypeOfMission MissionType
	{
		get { return RRMission.TypeOfMission.EscortToEscapePoint; }
	}

	#endregion //Give our parent class the goods

	/// <summary>
	/// Runs the finish-line wiring in the editor as well, so a missing finish line or end zone is
	/// reported while the mission is being edited.
	/// </summary>
	protected override void OnValidate()
	{
		base.OnValidate();
		InitializeFinishLine();
	}

	protected override bool AttemptRRInitializeMission()
	{
		// Base initialization must succeed first. The death list must also exist before actuation
		// starts the coroutine that reads it.
		if (!base.AttemptRRInitializeMission()) { return false; }

		InitializeFinishLine();
		FriendliesKilledSoFar = new List<RRParticipant>();
		SetupEscortTargetsWithIconsAndCheckArrayForNulls();

		MissionProgressBar missionProgressBar = GetComponent<MissionProgressBar>();
		if (missionProgressBar != null)
		{
			//Add the escorted friendlies to our progress bar
			for (int i = 0; i < friendliesToProtect.Count; i++)
			{
				// Only RRActor entries go on the progress bar. Other participant types, and null
				// entries (the `as` cast gives null), are skipped.
				if (friendliesToProtect[i] as RRActor != null)
				{
					missionProgressBar.AddParticipant(friendliesToProtect[i]);
				}
			}
			missionProgressBar.RRActuateProgressBar(startPoint.worldPlacement.position, endPoint.worldPlacement.position);
		}

		// This is only a warning. For example, with 3 friendlies and a minimum of 4, the first
		// death check finds 3 - 0 < 4, and the mission fails about 2 seconds later.
		if(MinNumberToKeepAlive > friendliesToProtect.Count)
		{
			PDLogger.LogWarning(this, "Your escort mission requires more people to be protected than there are in the friendliesToProtect array!");
		}

		return true;
	}

	#region Mission Specific Overrides

	protected override bool AttemptRRActuateMission()
	{
		// The base result is ignored, so death polling starts and true is returned either way.
		base.AttemptRRActuateMission();

		StartCoroutine(CheckForFriendlyDeaths());

		return true;
	}

	public override void EndZoneReached(RRParticipant actorThatReachedEndzone)
	{
		// Participants that are not in the escort list do not count toward the win.
		if (!friendliesToProtect.Contains(actorThatReachedEndzone)) { return; }

		friendliesMadeItToEscapeZone++;

		//Warn if we don't have a number image for the # of friendlies who escaped
		bool assignedANumberIndicator =
			friendliesMadeItToEscapeZone < numberTextures.Length && numberTextures[friendliesMadeItToEscapeZone];
		// Texture2D converts to false when null or destroyed. The length test short-circuits, so
		// the index is never out of range. For example, a second arrival needs
		// numberTextures.Length of at least 3 and a non-null numberTextures[2]. A missing image
		// only logs a warning, and the win check still runs.
		if ( !assignedANumberIndicator )
		{
			PDLogger.LogWarning("There aren't enough HUD number textures for the number of friendlies who escaped.");
		}

		//Check to see if the player has won yet
		CheckForMissionWin();
	}

	#endregion //Mission Specific Overrides

	/// <summary>
	/// Returns false, after a warning and ErrorPause, when either the finish line or its end zone
	/// is missing. On success, it points the end zone's CorrespondingMission at this mission.
	/// </summary>
	bool InitializeFinishLine()
	{
		//Clean up our finish line
		if (finishLine == null)
		{
			PDLogger.LogWarningFormat(this, "Mission '{0}' doesn't have a finish line assigned. {1}s require finish lines.", name, GetType() );
			RRUtility.ErrorPause();
			return false;
		}

		MissionEndZone finishLineEndZone = finishLine.endZone;
		if (finishLineEndZone == null)
		{
			PDLogger.LogWarningFormat(this, "The finish line on mission '{0}' doesn't have a {1} assigned. {2}s require end zones.", name, typeof(MissionEndZone), GetType());
			RRUtility.ErrorPause();
			return false;
		}
		finishLineEndZone.CorrespondingMission = this;

		return true;
	}

	/// <summary>
	/// If the indicator texture is missing, it warns and pauses but does not return. Each non-null
	/// friendly is still passed the texture, with MISSION_BASED priority.
	/// </summary>
	void SetupEscortTargetsWithIconsAndCheckArrayForNulls()
	{
		//fail the mission with a message if we forgot to set these textures in the inspector
		if (escort3DIndicatorTexture == null)
		{
			PDLogger.LogWarning(this, "You forgot to assign the 3d indicator texture to this escort mission!");
			RRUtility.ErrorPause();
		}

		for (int i = 0; i < friendliesToProtect.Count; i++)
		{
			if (friendliesToProtect[i] != null)
			{
				friendliesToProtect[i].AttemptToSetOverheadIndicatorTexture(escort3DIndicatorTexture, MultiIndicator.TexturePriority.MISSION_BASED, true, false);

				numberOfActualFriendliesInFriendliesListAtMissionStart++;
			}
		}

		//fail the mission with a message if we forgot to fill up our list of friendlies
		if (numberOfActualFriendliesInFriendliesListAtMissionStart == 0)
		{
			PDLogger.LogWarning(this, "You forgot to fill up your list of friendlies in the current escort mission that's playing!");
			RRUtility.ErrorPause();
		}
	}

	IEnumerator CheckForFriendlyDeaths()
	{
		// The loop continues only while the status is InProgress. For example, with 4 friendlies
		// and a minimum of 2, the third death gives 4 - 3 = 1 < 2, so the coroutine waits 2
		// seconds and then fails the mission.
		while (currentMissionStatus == RRMission.Status.InProgress)
		{
			TakeFriendliesDeathCount();;
			//if # of alive friendlies is less than our min number, fail the mission
			if (numberOfActualFriendliesInFriendliesListAtMissionStart - FriendliesKilledSoFar.Count < MinNumberToKeepAlive)
			{
				yield return new WaitForSeconds(WaitTimeTilDisplayFailMessage);
				MissionOver_Fail();
			}

			yield return new WaitForSeconds(DurationBetweenDeathChecks);
		}
	}

	/// <summary>
	/// Indicators are restored and the lose text is set before the base fail runs, which then works
	/// with this text.
	/// </summary>
	protected override void MissionOver_Fail()
	{
		RestoreDefaultOverheadIndicators(friendliesToProtect);
		MissionCompletedText = LoseText.Value;
		base.MissionOver_Fail();
	}

	#region Win Conditions

	/// <summary>
	/// A friendly counts as dead only while its GameObject is active and its health tracker reports
	/// it not alive. Inactive friendlies are never added. The Contains check stops repeat polls
	/// from counting the same friendly twice.
	/// </summary>
	void TakeFriendliesDeathCount()
	{
		for (int i = 0; i < friendliesToProtect.Count; i++)
		{
			//if we don't exist for this check, skip this check
			if (friendliesToProtect[i] == null) { continue; }

			if (friendliesToProtect[i].gameObject.activeSelf && !friendliesToProtect[i].HealthTracker.isAlive)
			{
				if (!FriendliesKilledSoFar.Contains(friendliesToProtect[i]))
				{
					FriendliesKilledSoFar.Add(friendliesToProtect[i]);
				}
			}
		}
	}

	void CheckForMissionWin()
	{
		// For example, with MinNumberToKeepAlive at 2, the second arrival wins.
		if (friendliesMadeItToEscapeZone >= MinNumberToKeepAlive)
		{
			RestoreDefaultOverheadIndicators(friendliesToProtect);
			MissionCompletedText = WinText.Value;
			MissionOver_Win();
		}
	}

	#endregion //Win Conditions
}
