/*
 * One online player's statistics for the match, kept on the server and synced: damage done, kills of police, deaths,
 * close passes, kill streaks, melee and gun hits against attempts, and race finishes (best and average place, best
 * time). The player's own computer reports what it sees through commands; the results menu reads the synced values.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2, sendInterval = 0.5f)]
public partial class OnlineStats : NetworkBehaviour
{
    /// <summary>Shown when a player has no finish yet.</summary>
    public const int NoRacePosition = 99;

    [SyncVar]
    public int syncDamageDone;
    [SyncVar]
    public int syncNumberOfCopKills;
    [SyncVar]
    public int syncNumberOfDeaths;
    [SyncVar]
    public int syncCloseCarPasses;
    [SyncVar]
    public int syncBestKillStreak;
    [SyncVar]
    public int syncMeleeSwings;
    [SyncVar]
    public int syncMeleeHits;
    [SyncVar]
    public int syncGunShots;
    [SyncVar]
    public int syncGunHits;
    [SyncVar]
    public int syncRacesFinished;
    [SyncVar]
    public int syncSumOfRacePositions;
    [SyncVar]
    public int syncBestRacePosition = NoRacePosition;
    /// <summary>Seconds of the fastest finished race; 0 while there is none.</summary>
    [SyncVar]
    public int syncBestRaceTime;

    /// <summary>Kills since the last death, counted on the player's own computer.</summary>
    public int currentKillStreak;

    /// <summary>Percentage of melee swings that hit; -1 before the first swing.</summary>
    public float meleeAccuracy
    {
        get { return syncMeleeSwings == 0 ? -1f : 100f * Mathf.Min(syncMeleeHits, syncMeleeSwings) / syncMeleeSwings; }
    }

    /// <summary>Percentage of shots that hit; -1 before the first shot.</summary>
    public float gunAccuracy
    {
        get { return syncGunShots == 0 ? -1f : 100f * Mathf.Min(syncGunHits, syncGunShots) / syncGunShots; }
    }

    public int bestRacePosition
    {
        get { return syncBestRacePosition; }
    }

    public int averageRacePosition
    {
        get { return syncRacesFinished == 0 ? NoRacePosition : Mathf.RoundToInt((float)syncSumOfRacePositions / syncRacesFinished); }
    }

    /// <summary>On the server: adds damage this player did.</summary>
    public void UpdateDamageDone(int damage)
    {
        NetworksyncDamageDone = syncDamageDone + damage;
    }

    /// <summary>On the server: this player finished a race in this place and time.</summary>
    public void AddRaceFinish_server(int racePosition, float raceTime)
    {
        NetworksyncRacesFinished = syncRacesFinished + 1;
        NetworksyncSumOfRacePositions = syncSumOfRacePositions + racePosition;
        if (racePosition < syncBestRacePosition)
        {
            NetworksyncBestRacePosition = racePosition;
        }
        int seconds = Mathf.Max(1, Mathf.RoundToInt(raceTime));
        if (syncBestRaceTime == 0 || seconds < syncBestRaceTime)
        {
            NetworksyncBestRaceTime = seconds;
        }
    }

    [Command]
    public void CmdUpdateDamageDone(int damage)
    {
        UpdateDamageDone(damage);
    }

    [Command]
    public void CmdUpdateKillStreak(int bestKillStreak)
    {
        if (bestKillStreak > syncBestKillStreak)
        {
            NetworksyncBestKillStreak = bestKillStreak;
        }
    }

    [Command]
    public void CmdAddDeath()
    {
        NetworksyncNumberOfDeaths = syncNumberOfDeaths + 1;
    }

    [Command]
    public void CmdAddCopKill()
    {
        NetworksyncNumberOfCopKills = syncNumberOfCopKills + 1;
    }

    [Command]
    public void CmdAddCloseCarPass()
    {
        NetworksyncCloseCarPasses = syncCloseCarPasses + 1;
    }

    [Command]
    public void CmdAddMeleeSwing()
    {
        NetworksyncMeleeSwings = syncMeleeSwings + 1;
    }

    [Command]
    public void CmdAddMeleeHit()
    {
        NetworksyncMeleeHits = syncMeleeHits + 1;
    }

    [Command]
    public void CmdAddGunShot()
    {
        NetworksyncGunShots = syncGunShots + 1;
    }

    [Command]
    public void CmdAddGunHit()
    {
        NetworksyncGunHits = syncGunHits + 1;
    }
}
