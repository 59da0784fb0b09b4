/*
 * Adds a friendly-fire rule to the timed takedown mission. At actuation it snapshots every
 * actuated actor on the player's primary or secondary team, then polls them on a short interval.
 * Each friendly whose recorded killer is a player is counted once. When the count reaches the
 * configured limit, the mission fails with its own text after restoring the targets' default
 * overhead indicators. Only the kill targets count as mission participants.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// This type of mission requires players to destroy a certain number of targets before time runs out,
/// but forbids them from killing certain friendlies in the process.
/// </summary>
public class KillEnemiesBeforeTimeWithFriendliesMission : KillEnemiesBeforeTimeMission
{    
    [Tooltip("If the player(s) kill this many friendly actors, the mission ends")]
    [SerializeField]
    int FriendliesKilledByPlayerForFail = 1;
    [Tooltip("The message that appears on screen if the player kills too many friendlies in the mission")]
    [FormerlySerializedAs("AllyKillFailText")]
    [SerializeField]
    LocalizedString FriendliesKillFailText;

    /// <summary>
    /// Filled once at actuation, so actors actuated later are never checked.
    /// </summary>
    List<RRActor> friendliesInMission;
    List<RRActor> FriendliesKilledByPlayer;
    /// <summary>
    /// Always equals FriendliesKilledByPlayer.Count, because the check grows both together.
    /// </summary>
    int friendliesKilledByPlayer;

    float DurationBetweenFriendliesKilledChecks = 0.4f;

    #region Reqired Methods
    protected override bool AttemptRRActuateMission()
    {
        // The base actuation runs first, so the timer and the kill targets are set up before the
        // friendly checks start.
        if (!base.AttemptRRActuateMission()) { return false; }
        friendliesInMission = new List<RRActor>();
        FriendliesKilledByPlayer = new List<RRActor>();
        FillListOfFriendliesInMission();
        StartCoroutine(CheckForFriendliesKilledByPlayers());
        return true;
    }

    public override RRMission.TypeOfMission MissionType
    {
        get
        {
            return RRMission.TypeOfMission.TimedTakedown;
        }
    }
    #endregion
    /// <summary>
    /// Friendlies are never mission participants here; only actors in the inherited kill list are.
    /// </summary>
    public override bool IsMissionParticipant(RRParticipant participant)
    {
        return (RRParticipantsToKill.Contains(participant));
    }

    //Helpers
    void FillListOfFriendliesInMission()
    {
        foreach (RRActor actor in RRActor.AllActuated)
        {
            RRParticipant.Allegiance allegiance = actor.allegiance;
            if (allegiance == RRParticipant.Allegiance.PlayerTeam || allegiance == RRParticipant.Allegiance.PlayerTeamSecondary)
            {
                friendliesInMission.Add(actor);
            }
        }
    }

    IEnumerator CheckForFriendliesKilledByPlayers()
    {
        while (currentMissionStatus == RRMission.Status.InProgress)
        {
            TakeFriendlyKilledByPlayerCount();
            // With the default limit of 1, the first friendly a player kills fails the mission.
            if (friendliesKilledByPlayer >= FriendliesKilledByPlayerForFail)
            {
                RestoreDefaultOverheadIndicators(RRParticipantsToKill);
                MissionCompletedText = FriendliesKillFailText.Value;
                MissionOver_Fail();
            }
            yield return new WaitForSeconds(DurationBetweenFriendliesKilledChecks);
        }
    }

    void TakeFriendlyKilledByPlayerCount()
    {
        for (int i = 0; i < friendliesInMission.Count; i++)
        {
            if (friendliesInMission[i] != null && friendliesInMission[i].gameObject.activeSelf == true)
            {
                // Kills made by non-players, or with no recorded killer, never count.
                RRActor actorWhoKilledUs = friendliesInMission[i].HealthTracker.ActorWhoKilledUs;
                if (actorWhoKilledUs != null && actorWhoKilledUs.IsPlayer)
                {
                    if (!FriendliesKilledByPlayer.Contains(friendliesInMission[i]))
                    {
                        FriendliesKilledByPlayer.Add(friendliesInMission[i]);
                        friendliesKilledByPlayer++;
                    }
                }
            }
        }
    }
}
