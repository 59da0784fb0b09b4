/*
 * Runs a timed escort. At actuation it marks each listed friendly with a mission overhead icon,
 * counts the non-null entries, and starts a coroutine that polls for deaths while the mission is
 * in progress. If the survivors drop below the required minimum, it waits briefly and then fails
 * the mission with its own text. If the clock runs out first, the inherited OutOfTime halts both
 * coroutines and the override declares a win. Both end paths restore the friendlies' default
 * overhead indicators.
 */
using BradaNo.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EscortWithTimerMission : TimedMission
{    
    [Tooltip("The players must keep this number of friendlies alive to the escape zone, in order to win the mission.")]
    [SerializeField]
    int MinNumberToKeepAlive = 1;
    [Tooltip("The specific friendlies that the player can protect as they get to the escape zone. Depending on the other misison variables, the players may have to keep all or some alive.")]
    [SerializeField]
    List<RRParticipant> friendliesToProtect;

    [Tooltip("The message that displays if enough friendlies die before time runs out.")]
    [SerializeField]
    LocalizedString FailText;

    [Tooltip("The images that will serve as the number of friendlies still alive or that need to stay alive")]
    [SerializeField]
    Texture2D[] numberTextures;

    [Tooltip("This texture will appear over the heads of all of the actors and cars that the player is assigned to protect.")]
    [SerializeField]
    Texture2D escort3DIndicatorTexture;

    /// <summary>
    /// Each dead friendly is added once; the size of this list is subtracted from the starting
    /// count to get the number of survivors.
    /// </summary>
    List<RRParticipant> FriendliesKilledSoFar;
    /// <summary>
    /// Counted during setup from non-null entries only, so it equals the list size after the null
    /// entries are removed.
    /// </summary>
    int numberOfActualFriendliesInFriendliesListAtMissionStart = 0;

    /// <summary>
    /// Seconds between polls of the friendlies' health.
    /// </summary>
    float DurationBetweenDeathChecks = 0.8f;
    /// <summary>
    /// Seconds between the losing death and the fail call, so the death can be seen before the fail
    /// text appears.
    /// </summary>
    float WaitTimeTilDisplayFailMessage = 2;

    #region Required Methods
    protected override bool AttemptRRActuateMission()
    {
        base.AttemptRRActuateMission();

        FriendliesKilledSoFar = new List<RRParticipant>();
        // Setup runs before the nulls are removed, which is why it skips null entries itself.
        SetupEscortTargetsWithIconsAndCheckArrayForNulls();
        StartCoroutine(CheckForFriendlyDeaths());

        //It's ok if there is a null object in the playerToProtect array, but we want to guarantee at startup that the minimum that the player
        //can protect is the minimum that the mission says they must.
        friendliesToProtect.RemoveAll(f => f == null);
        // This only warns and the mission still runs; survivors already fall short of the minimum,
        // so the first death check fails the mission.
        if (MinNumberToKeepAlive > friendliesToProtect.Count)
        {
            PDLogger.LogWarning(this, "Your escort mission requires more people to be protected than there are in the friendliesToProtect array!");
        }

        return true;
    }

	public override RRMission.TypeOfMission MissionType
	{
		get
		{
			return RRMission.TypeOfMission.TimedEscort;
		}
	}

    void SetupEscortTargetsWithIconsAndCheckArrayForNulls()
    {
        // A missing texture or an empty list triggers ErrorPause, but setup continues afterwards.
        if (escort3DIndicatorTexture == null)
        {
            PDLogger.LogWarning(this, "You forgot to assign the 3d indicator texture to this escort mission!");
            RRUtility.ErrorPause();
        }
        for (int i = 0; i < friendliesToProtect.Count; i++)
        {
            if (friendliesToProtect[i] == null)
            {
                continue;
            }
            friendliesToProtect[i].AttemptToSetOverheadIndicatorTexture(escort3DIndicatorTexture, MultiIndicator.TexturePriority.MISSION_BASED);
            numberOfActualFriendliesInFriendliesListAtMissionStart++;
        }
        if (numberOfActualFriendliesInFriendliesListAtMissionStart == 0)
        {
            PDLogger.LogWarning(this, "You forgot to fill up your list of friendlies in the current escort mission that's playing!");
            RRUtility.ErrorPause();
        }
    }

    IEnumerator CheckForFriendlyDeaths()
    {
        while (currentMissionStatus == RRMission.Status.InProgress)
        {
            TakeFriendliesDeathCount();
            // Example: with three friendlies and a minimum of 2, one death leaves 2 survivors,
            // which passes; a second death leaves 1 and triggers the fail after the wait.
            if (numberOfActualFriendliesInFriendliesListAtMissionStart - FriendliesKilledSoFar.Count < MinNumberToKeepAlive)
            {
                yield return new WaitForSeconds(WaitTimeTilDisplayFailMessage);
                MissionOver_Fail();
            }
            yield return new WaitForSeconds(DurationBetweenDeathChecks);
        }
    }

    protected override void MissionOver_Fail()
    {
        RestoreDefaultOverheadIndicators(friendliesToProtect);
        MissionCompletedText = FailText.Value;
        base.MissionOver_Fail();
    }

    protected override void OutOfTime()
    {
        // base.OutOfTime also stops the death-check coroutine, so no fail can follow; the status
        // check keeps a mission that has already ended from being won.
        base.OutOfTime();
        if (currentMissionStatus == RRMission.Status.InProgress)
        {
            RestoreDefaultOverheadIndicators(friendliesToProtect);
            MissionOver_Win();
        }
    }
    #endregion

    //Helper Methods
    void TakeFriendliesDeathCount()
    {
        for (int i = 0; i < friendliesToProtect.Count; i++)
        {
            // A friendly counts as killed only while its object is active and its health tracker
            // reports it not alive. Null or deactivated entries are skipped, and Contains stops
            // the same death from being counted twice.
            if (friendliesToProtect[i] != null && friendliesToProtect[i].gameObject.activeSelf == true && friendliesToProtect[i].HealthTracker.isAlive == false && !FriendliesKilledSoFar.Contains(friendliesToProtect[i]))
            {
                FriendliesKilledSoFar.Add(friendliesToProtect[i]);
            }
        }
    }
}
