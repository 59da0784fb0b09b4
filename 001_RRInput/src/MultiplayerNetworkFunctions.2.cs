// The members UNET's weaver generates for MultiplayerNetworkFunctions that its callers use: the RPC ids, their
// registration, the handlers and the CallRpc senders (over the class's channel 2), and the Networksync setter.
using UnityEngine;
using UnityEngine.Networking;

public partial class MultiplayerNetworkFunctions : NetworkBehaviour
{
    private static int kRpcRpcGetClientsReadyToChangeScene = -206200285;
    private static int kRpcRpcRemoveClientFromListsOnDisconnect = 931294440;
    private static int kRpcRpcTurnOnFriendlyFire = -1847319160;
    private static int kRpcRpcTurnOffFriendlyFire = -131500428;
    private static int kRpcRpcChangeFinishLinePosition = -1545357881;

    static MultiplayerNetworkFunctions()
    {
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcGetClientsReadyToChangeScene, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcGetClientsReadyToChangeScene));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcRemoveClientFromListsOnDisconnect, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRemoveClientFromListsOnDisconnect));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcTurnOnFriendlyFire, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTurnOnFriendlyFire));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcTurnOffFriendlyFire, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTurnOffFriendlyFire));
        NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerNetworkFunctions), kRpcRpcChangeFinishLinePosition, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcChangeFinishLinePosition));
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
}
