// The members UNET's weaver generates for MultiplayerNetworkFunctions that the game calls: the RPC ids, their
// registration, the handlers and the CallRpc senders, and the Networksync setters (dirty bit = the SyncVar's place
// in MultiplayerNetworkFunctions.cs). They are sent over the class's channel 2.
using UnityEngine;
using UnityEngine.Networking;

public partial class MultiplayerNetworkFunctions : NetworkBehaviour
{
    private static int kRpcRpcGetClientsReadyToChangeScene = -206200285;
    private static int kRpcRpcRemoveClientFromListsOnDisconnect = 931294440;
    private static int kRpcRpcTurnOnFriendlyFire = -1847319160;
    private static int kRpcRpcTurnOffFriendlyFire = -131500428;
    private static int kRpcRpcStartRaceOnClientComputers = -549939794;
    private static int kRpcRpcShowAnimatedRoundResults = 1305234767;
    private static int kRpcRpcCloseResultsPopup = -1148768129;
    private static int kRpcRpcTellClientsPlayerCrossedTheFinishLine = 5460974;
    private static int kRpcRpcChangeFinishLinePosition = -1545357881;
    private static int kRpcRpcTellClientsAboutNewVote = 1535534603;
    private static int kRpcRpcTellClientsAboutVoteUpdate = -1826182630;
    private static int kRpcRpcTellClientsVoteEnded = -35791654;
    private static int kRpcRpcShowDefeatOrVictoryOnClients = -1384442161;
    private static int kRpcRpcCloseMatchResultsGUI = -83436415;

    static MultiplayerNetworkFunctions()
    {
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcGetClientsReadyToChangeScene, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcGetClientsReadyToChangeScene));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcRemoveClientFromListsOnDisconnect, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRemoveClientFromListsOnDisconnect));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcTurnOnFriendlyFire, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTurnOnFriendlyFire));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcTurnOffFriendlyFire, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTurnOffFriendlyFire));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcStartRaceOnClientComputers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcStartRaceOnClientComputers));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcShowAnimatedRoundResults, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcShowAnimatedRoundResults));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcCloseResultsPopup, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcCloseResultsPopup));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcTellClientsPlayerCrossedTheFinishLine, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsPlayerCrossedTheFinishLine));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcChangeFinishLinePosition, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcChangeFinishLinePosition));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcTellClientsAboutNewVote, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsAboutNewVote));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcTellClientsAboutVoteUpdate, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsAboutVoteUpdate));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcTellClientsVoteEnded, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsVoteEnded));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcShowDefeatOrVictoryOnClients, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcShowDefeatOrVictoryOnClients));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcCloseMatchResultsGUI, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcCloseMatchResultsGUI));
    }

    public bool NetworksyncKickPlayersForCheatingIsOn
    {
        get
        {
            return syncKickPlayersForCheatingIsOn;
        }
        set
        {
            base.SetSyncVar(value, ref syncKickPlayersForCheatingIsOn, 1u);
        }
    }

    public int NetworksyncRedTeamEarnedPoints
    {
        get
        {
            return syncRedTeamEarnedPoints;
        }
        set
        {
            uint dirtyBit = 2u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SyncRedTeamEarnedPoints(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar(value, ref syncRedTeamEarnedPoints, dirtyBit);
        }
    }

    public int NetworksyncBlueTeamEarnedPoints
    {
        get
        {
            return syncBlueTeamEarnedPoints;
        }
        set
        {
            uint dirtyBit = 4u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SyncBlueTeamEarnedPoints(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar(value, ref syncBlueTeamEarnedPoints, dirtyBit);
        }
    }

    public int NetworksyncRedTeamPotentialPointsFromRacePositions
    {
        get
        {
            return syncRedTeamPotentialPointsFromRacePositions;
        }
        set
        {
            uint dirtyBit = 8u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SyncRedTeamPotentialPointsFromRacePositions(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar(value, ref syncRedTeamPotentialPointsFromRacePositions, dirtyBit);
        }
    }

    public int NetworksyncBlueTeamPotentialPointsFromRacePositions
    {
        get
        {
            return syncBlueTeamPotentialPointsFromRacePositions;
        }
        set
        {
            uint dirtyBit = 16u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SyncBlueTeamPotentialPointsFromRacePositions(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar(value, ref syncBlueTeamPotentialPointsFromRacePositions, dirtyBit);
        }
    }

    public int NetworksyncRedTeamRacePositionPoints
    {
        get
        {
            return syncRedTeamRacePositionPoints;
        }
        set
        {
            base.SetSyncVar(value, ref syncRedTeamRacePositionPoints, 32u);
        }
    }

    public int NetworksyncBlueTeamRacePositionPoints
    {
        get
        {
            return syncBlueTeamRacePositionPoints;
        }
        set
        {
            base.SetSyncVar(value, ref syncBlueTeamRacePositionPoints, 64u);
        }
    }

    public int NetworksyncRedTeamKillPoints
    {
        get
        {
            return syncRedTeamKillPoints;
        }
        set
        {
            base.SetSyncVar(value, ref syncRedTeamKillPoints, 128u);
        }
    }

    public int NetworksyncBlueTeamKillPoints
    {
        get
        {
            return syncBlueTeamKillPoints;
        }
        set
        {
            base.SetSyncVar(value, ref syncBlueTeamKillPoints, 256u);
        }
    }

    public int NetworksyncRedTeamRoundsWon
    {
        get
        {
            return syncRedTeamRoundsWon;
        }
        set
        {
            base.SetSyncVar(value, ref syncRedTeamRoundsWon, 512u);
        }
    }

    public int NetworksyncBlueTeamRoundsWon
    {
        get
        {
            return syncBlueTeamRoundsWon;
        }
        set
        {
            base.SetSyncVar(value, ref syncBlueTeamRoundsWon, 1024u);
        }
    }

    public int NetworksyncCurrentRaceMode
    {
        get
        {
            return syncCurrentRaceMode;
        }
        set
        {
            uint dirtyBit = 4096u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SyncRaceMode_client(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar(value, ref syncCurrentRaceMode, dirtyBit);
        }
    }

    public int NetworksyncServerTimer
    {
        get
        {
            return syncServerTimer;
        }
        set
        {
            uint dirtyBit = 8192u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SyncServerTimer(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar(value, ref syncServerTimer, dirtyBit);
        }
    }

    public int NetworksyncMatchTime
    {
        get
        {
            return syncMatchTime;
        }
        set
        {
            base.SetSyncVar(value, ref syncMatchTime, 32768u);
        }
    }

    public int NetworksyncLastRaceWinner
    {
        get
        {
            return syncLastRaceWinner;
        }
        set
        {
            base.SetSyncVar(value, ref syncLastRaceWinner, 65536u);
        }
    }

    protected static void InvokeRpcRpcGetClientsReadyToChangeScene(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcGetClientsReadyToChangeScene called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcGetClientsReadyToChangeScene();
        }
    }

    protected static void InvokeRpcRpcRemoveClientFromListsOnDisconnect(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcRemoveClientFromListsOnDisconnect called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcRemoveClientFromListsOnDisconnect(reader.ReadNetworkId());
        }
    }

    protected static void InvokeRpcRpcTurnOnFriendlyFire(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcTurnOnFriendlyFire called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcTurnOnFriendlyFire();
        }
    }

    protected static void InvokeRpcRpcTurnOffFriendlyFire(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcTurnOffFriendlyFire called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcTurnOffFriendlyFire();
        }
    }

    protected static void InvokeRpcRpcStartRaceOnClientComputers(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcStartRaceOnClientComputers called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcStartRaceOnClientComputers();
        }
    }

    protected static void InvokeRpcRpcShowAnimatedRoundResults(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcShowAnimatedRoundResults called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcShowAnimatedRoundResults((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcCloseResultsPopup(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcCloseResultsPopup called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcCloseResultsPopup();
        }
    }

    protected static void InvokeRpcRpcTellClientsPlayerCrossedTheFinishLine(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcTellClientsPlayerCrossedTheFinishLine called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcTellClientsPlayerCrossedTheFinishLine(reader.ReadString(), (int)reader.ReadPackedUInt32(), reader.ReadNetworkId(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadSingle());
        }
    }

    protected static void InvokeRpcRpcChangeFinishLinePosition(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcChangeFinishLinePosition called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcChangeFinishLinePosition((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcTellClientsAboutNewVote(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcTellClientsAboutNewVote called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcTellClientsAboutNewVote(reader.ReadNetworkId(), reader.ReadNetworkId());
        }
    }

    protected static void InvokeRpcRpcTellClientsAboutVoteUpdate(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcTellClientsAboutVoteUpdate called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcTellClientsAboutVoteUpdate(reader.ReadBoolean(), (int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcTellClientsVoteEnded(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcTellClientsVoteEnded called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcTellClientsVoteEnded();
        }
    }

    protected static void InvokeRpcRpcShowDefeatOrVictoryOnClients(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcShowDefeatOrVictoryOnClients called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcShowDefeatOrVictoryOnClients((int)reader.ReadPackedUInt32(), reader.ReadBoolean());
        }
    }

    protected static void InvokeRpcRpcCloseMatchResultsGUI(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcCloseMatchResultsGUI called on server.");
        }
        else
        {
            ((MultiplayerNetworkFunctions)obj).RpcCloseMatchResultsGUI();
        }
    }

    public void CallRpcGetClientsReadyToChangeScene()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcGetClientsReadyToChangeScene called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcGetClientsReadyToChangeScene);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 2, "RpcGetClientsReadyToChangeScene");
    }

    public void CallRpcRemoveClientFromListsOnDisconnect(NetworkInstanceId playerNetID)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcRemoveClientFromListsOnDisconnect called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcRemoveClientFromListsOnDisconnect);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(playerNetID);
        SendRPCInternal(networkWriter, 2, "RpcRemoveClientFromListsOnDisconnect");
    }

    public void CallRpcTurnOnFriendlyFire()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcTurnOnFriendlyFire called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcTurnOnFriendlyFire);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 2, "RpcTurnOnFriendlyFire");
    }

    public void CallRpcTurnOffFriendlyFire()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcTurnOffFriendlyFire called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcTurnOffFriendlyFire);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 2, "RpcTurnOffFriendlyFire");
    }

    public void CallRpcStartRaceOnClientComputers()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcStartRaceOnClientComputers called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcStartRaceOnClientComputers);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 2, "RpcStartRaceOnClientComputers");
    }

    public void CallRpcShowAnimatedRoundResults(int teamThatWon)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcShowAnimatedRoundResults called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcShowAnimatedRoundResults);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)teamThatWon);
        SendRPCInternal(networkWriter, 2, "RpcShowAnimatedRoundResults");
    }

    public void CallRpcCloseResultsPopup()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcCloseResultsPopup called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcCloseResultsPopup);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 2, "RpcCloseResultsPopup");
    }

    public void CallRpcTellClientsPlayerCrossedTheFinishLine(string playerThatCrossed, int playerTeam, NetworkInstanceId playerNetID, int racePositionPoints, int racePosition, float playerLapTime)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcTellClientsPlayerCrossedTheFinishLine called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsPlayerCrossedTheFinishLine);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(playerThatCrossed);
        networkWriter.WritePackedUInt32((uint)playerTeam);
        networkWriter.Write(playerNetID);
        networkWriter.WritePackedUInt32((uint)racePositionPoints);
        networkWriter.WritePackedUInt32((uint)racePosition);
        networkWriter.Write(playerLapTime);
        SendRPCInternal(networkWriter, 2, "RpcTellClientsPlayerCrossedTheFinishLine");
    }

    public void CallRpcChangeFinishLinePosition(int position)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcChangeFinishLinePosition called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcChangeFinishLinePosition);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)position);
        SendRPCInternal(networkWriter, 2, "RpcChangeFinishLinePosition");
    }

    public void CallRpcTellClientsAboutNewVote(NetworkInstanceId playerToKickNetId, NetworkInstanceId playerCallingForKickNetID)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcTellClientsAboutNewVote called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsAboutNewVote);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(playerToKickNetId);
        networkWriter.Write(playerCallingForKickNetID);
        SendRPCInternal(networkWriter, 2, "RpcTellClientsAboutNewVote");
    }

    public void CallRpcTellClientsAboutVoteUpdate(bool yesVote, int teamOfPlayer)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcTellClientsAboutVoteUpdate called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsAboutVoteUpdate);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(yesVote);
        networkWriter.WritePackedUInt32((uint)teamOfPlayer);
        SendRPCInternal(networkWriter, 2, "RpcTellClientsAboutVoteUpdate");
    }

    public void CallRpcTellClientsVoteEnded()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcTellClientsVoteEnded called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsVoteEnded);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 2, "RpcTellClientsVoteEnded");
    }

    public void CallRpcShowDefeatOrVictoryOnClients(int teamThatWon, bool roundIsOver)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcShowDefeatOrVictoryOnClients called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcShowDefeatOrVictoryOnClients);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)teamThatWon);
        networkWriter.Write(roundIsOver);
        SendRPCInternal(networkWriter, 2, "RpcShowDefeatOrVictoryOnClients");
    }

    public void CallRpcCloseMatchResultsGUI()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcCloseMatchResultsGUI called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcCloseMatchResultsGUI);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 2, "RpcCloseMatchResultsGUI");
    }
}
