// The members UNET's weaver generates for OnlineStats that the game calls: the command ids, their registration, the
// handlers and the CallCmd senders, and the Networksync setters (dirty bit = the SyncVar's place in OnlineStats.cs).
// They are sent over the class's channel 2.
using UnityEngine;
using UnityEngine.Networking;

public partial class OnlineStats : NetworkBehaviour
{
    private static int kCmdCmdUpdateDamageDone = -351474541;
    private static int kCmdCmdUpdateKillStreak = -1597789884;
    private static int kCmdCmdAddDeath = 946947596;
    private static int kCmdCmdAddCopKill = 511638232;
    private static int kCmdCmdAddCloseCarPass = 1521085021;
    private static int kCmdCmdAddMeleeSwing = 1620547040;
    private static int kCmdCmdAddMeleeHit = 227388759;
    private static int kCmdCmdAddGunShot = -1993132788;
    private static int kCmdCmdAddGunHit = -99231791;

    static OnlineStats()
    {
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdUpdateDamageDone, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdUpdateDamageDone));
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdUpdateKillStreak, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdUpdateKillStreak));
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdAddDeath, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAddDeath));
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdAddCopKill, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAddCopKill));
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdAddCloseCarPass, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAddCloseCarPass));
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdAddMeleeSwing, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAddMeleeSwing));
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdAddMeleeHit, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAddMeleeHit));
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdAddGunShot, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAddGunShot));
        NetworkBehaviour.RegisterCommandDelegate(typeof(OnlineStats), kCmdCmdAddGunHit, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAddGunHit));
    }

    public int NetworksyncDamageDone
    {
        get
        {
            return syncDamageDone;
        }
        set
        {
            base.SetSyncVar(value, ref syncDamageDone, 1u);
        }
    }

    public int NetworksyncNumberOfCopKills
    {
        get
        {
            return syncNumberOfCopKills;
        }
        set
        {
            base.SetSyncVar(value, ref syncNumberOfCopKills, 2u);
        }
    }

    public int NetworksyncNumberOfDeaths
    {
        get
        {
            return syncNumberOfDeaths;
        }
        set
        {
            base.SetSyncVar(value, ref syncNumberOfDeaths, 4u);
        }
    }

    public int NetworksyncCloseCarPasses
    {
        get
        {
            return syncCloseCarPasses;
        }
        set
        {
            base.SetSyncVar(value, ref syncCloseCarPasses, 8u);
        }
    }

    public int NetworksyncBestKillStreak
    {
        get
        {
            return syncBestKillStreak;
        }
        set
        {
            base.SetSyncVar(value, ref syncBestKillStreak, 16u);
        }
    }

    public int NetworksyncMeleeSwings
    {
        get
        {
            return syncMeleeSwings;
        }
        set
        {
            base.SetSyncVar(value, ref syncMeleeSwings, 32u);
        }
    }

    public int NetworksyncMeleeHits
    {
        get
        {
            return syncMeleeHits;
        }
        set
        {
            base.SetSyncVar(value, ref syncMeleeHits, 64u);
        }
    }

    public int NetworksyncGunShots
    {
        get
        {
            return syncGunShots;
        }
        set
        {
            base.SetSyncVar(value, ref syncGunShots, 128u);
        }
    }

    public int NetworksyncGunHits
    {
        get
        {
            return syncGunHits;
        }
        set
        {
            base.SetSyncVar(value, ref syncGunHits, 256u);
        }
    }

    public int NetworksyncRacesFinished
    {
        get
        {
            return syncRacesFinished;
        }
        set
        {
            base.SetSyncVar(value, ref syncRacesFinished, 512u);
        }
    }

    public int NetworksyncSumOfRacePositions
    {
        get
        {
            return syncSumOfRacePositions;
        }
        set
        {
            base.SetSyncVar(value, ref syncSumOfRacePositions, 1024u);
        }
    }

    public int NetworksyncBestRacePosition
    {
        get
        {
            return syncBestRacePosition;
        }
        set
        {
            base.SetSyncVar(value, ref syncBestRacePosition, 2048u);
        }
    }

    public int NetworksyncBestRaceTime
    {
        get
        {
            return syncBestRaceTime;
        }
        set
        {
            base.SetSyncVar(value, ref syncBestRaceTime, 4096u);
        }
    }

    protected static void InvokeCmdCmdUpdateDamageDone(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdUpdateDamageDone called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdUpdateDamageDone((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeCmdCmdUpdateKillStreak(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdUpdateKillStreak called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdUpdateKillStreak((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeCmdCmdAddDeath(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAddDeath called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdAddDeath();
        }
    }

    protected static void InvokeCmdCmdAddCopKill(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAddCopKill called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdAddCopKill();
        }
    }

    protected static void InvokeCmdCmdAddCloseCarPass(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAddCloseCarPass called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdAddCloseCarPass();
        }
    }

    protected static void InvokeCmdCmdAddMeleeSwing(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAddMeleeSwing called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdAddMeleeSwing();
        }
    }

    protected static void InvokeCmdCmdAddMeleeHit(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAddMeleeHit called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdAddMeleeHit();
        }
    }

    protected static void InvokeCmdCmdAddGunShot(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAddGunShot called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdAddGunShot();
        }
    }

    protected static void InvokeCmdCmdAddGunHit(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAddGunHit called on client.");
        }
        else
        {
            ((OnlineStats)obj).CmdAddGunHit();
        }
    }

    public void CallCmdUpdateDamageDone(int damage)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdUpdateDamageDone called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdUpdateDamageDone(damage);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateDamageDone);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)damage);
        SendCommandInternal(networkWriter, 2, "CmdUpdateDamageDone");
    }

    public void CallCmdUpdateKillStreak(int bestKillStreak)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdUpdateKillStreak called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdUpdateKillStreak(bestKillStreak);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateKillStreak);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)bestKillStreak);
        SendCommandInternal(networkWriter, 2, "CmdUpdateKillStreak");
    }

    public void CallCmdAddDeath()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAddDeath called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdAddDeath();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdAddDeath);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 2, "CmdAddDeath");
    }

    public void CallCmdAddCopKill()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAddCopKill called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdAddCopKill();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdAddCopKill);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 2, "CmdAddCopKill");
    }

    public void CallCmdAddCloseCarPass()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAddCloseCarPass called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdAddCloseCarPass();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdAddCloseCarPass);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 2, "CmdAddCloseCarPass");
    }

    public void CallCmdAddMeleeSwing()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAddMeleeSwing called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdAddMeleeSwing();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdAddMeleeSwing);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 2, "CmdAddMeleeSwing");
    }

    public void CallCmdAddMeleeHit()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAddMeleeHit called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdAddMeleeHit();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdAddMeleeHit);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 2, "CmdAddMeleeHit");
    }

    public void CallCmdAddGunShot()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAddGunShot called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdAddGunShot();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdAddGunShot);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 2, "CmdAddGunShot");
    }

    public void CallCmdAddGunHit()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAddGunHit called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdAddGunHit();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdAddGunHit);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 2, "CmdAddGunHit");
    }
}
