// The members UNET's weaver generates for PipeBombMultiplayer that the game calls: the RPC ids, their registration,
// the handlers and the CallRpc senders, and the Networksync setter (dirty bit = the SyncVar's place in
// PipeBombMultiplayer.cs). They are sent over the class's channel 1.
using UnityEngine;
using UnityEngine.Networking;

public partial class PipeBombMultiplayer : NetworkBehaviour
{
    private static int kRpcRpcDropPipebombOnClientComputers = -1352236103;

    static PipeBombMultiplayer()
    {
        NetworkBehaviour.RegisterRpcDelegate(typeof(PipeBombMultiplayer), kRpcRpcDropPipebombOnClientComputers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcDropPipebombOnClientComputers));
    }

    public Vector3 NetworksyncPosition
    {
        get
        {
            return syncPosition;
        }
        set
        {
            base.SetSyncVar(value, ref syncPosition, 1u);
        }
    }

    protected static void InvokeRpcRpcDropPipebombOnClientComputers(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcDropPipebombOnClientComputers called on server.");
        }
        else
        {
            ((PipeBombMultiplayer)obj).RpcDropPipebombOnClientComputers(reader.ReadVector3(), reader.ReadNetworkId(), reader.ReadSingle());
        }
    }

    public void CallRpcDropPipebombOnClientComputers(Vector3 velocityOfBikerWhoDroppedBomb, NetworkInstanceId playerNetID, float timeLeftOnFuse)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcDropPipebombOnClientComputers called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcDropPipebombOnClientComputers);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(velocityOfBikerWhoDroppedBomb);
        networkWriter.Write(playerNetID);
        networkWriter.Write(timeLeftOnFuse);
        SendRPCInternal(networkWriter, 1, "RpcDropPipebombOnClientComputers");
    }
}
