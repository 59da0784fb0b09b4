// The members UNET's weaver generates for OnlineRRTrafficManager that the game calls: the RPC ids, their
// registration, the handlers and the CallRpc senders, and the Networksync setter (dirty bit = the SyncVar's place in
// OnlineRRTrafficManager.cs). They are sent over the class's channel 1.
using UnityEngine;
using UnityEngine.Networking;

public partial class OnlineRRTrafficManager : NetworkBehaviour
{
    private static int kRpcRpcSetCarNode = -1776293727;

    static OnlineRRTrafficManager()
    {
        NetworkBehaviour.RegisterRpcDelegate(typeof(OnlineRRTrafficManager), kRpcRpcSetCarNode, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetCarNode));
    }

    public int NetworksyncMetersBetweenCars
    {
        get
        {
            return syncMetersBetweenCars;
        }
        set
        {
            base.SetSyncVar(value, ref syncMetersBetweenCars, 1u);
        }
    }

    protected static void InvokeRpcRpcSetCarNode(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetCarNode called on server.");
        }
        else
        {
            ((OnlineRRTrafficManager)obj).RpcSetCarNode((int)reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }
    }

    public void CallRpcSetCarNode(int carIndex, uint node)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetCarNode called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcSetCarNode);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)carIndex);
        networkWriter.WritePackedUInt32(node);
        SendRPCInternal(networkWriter, 1, "RpcSetCarNode");
    }
}
