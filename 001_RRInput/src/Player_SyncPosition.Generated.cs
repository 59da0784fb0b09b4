// The members UNET's weaver generates for Player_SyncPosition that the game calls: the command ids, their
// registration, the handlers and the CallCmd senders, and the Networksync setters (dirty bit = the SyncVar's place
// in Player_SyncPosition.cs). They are sent over the class's channel 1.
using UnityEngine;
using UnityEngine.Networking;

public partial class Player_SyncPosition : NetworkBehaviour
{
    private static int kCmdCmdProvidePositionToServer = 1540785337;
    private static int kCmdCmdTellServerNewPositionOfMyGun = 1051312231;

    static Player_SyncPosition()
    {
        NetworkBehaviour.RegisterCommandDelegate(typeof(Player_SyncPosition), kCmdCmdProvidePositionToServer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdProvidePositionToServer));
        NetworkBehaviour.RegisterCommandDelegate(typeof(Player_SyncPosition), kCmdCmdTellServerNewPositionOfMyGun, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerNewPositionOfMyGun));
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

    public Vector3 NetworksyncVelocity
    {
        get
        {
            return syncVelocity;
        }
        set
        {
            base.SetSyncVar(value, ref syncVelocity, 2u);
        }
    }

    public float NetworksyncLatencyOnThisComputer
    {
        get
        {
            return syncLatencyOnThisComputer;
        }
        set
        {
            base.SetSyncVar(value, ref syncLatencyOnThisComputer, 4u);
        }
    }

    public bool NetworksyncGunAimOnRightHemisphere
    {
        get
        {
            return syncGunAimOnRightHemisphere;
        }
        set
        {
            base.SetSyncVar(value, ref syncGunAimOnRightHemisphere, 8u);
        }
    }

    public float NetworksyncGunAimX
    {
        get
        {
            return syncGunAimX;
        }
        set
        {
            base.SetSyncVar(value, ref syncGunAimX, 16u);
        }
    }

    public float NetworksyncGunAimY
    {
        get
        {
            return syncGunAimY;
        }
        set
        {
            base.SetSyncVar(value, ref syncGunAimY, 32u);
        }
    }

    protected static void InvokeCmdCmdProvidePositionToServer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdProvidePositionToServer called on client.");
        }
        else
        {
            ((Player_SyncPosition)obj).CmdProvidePositionToServer(reader.ReadVector3(), reader.ReadVector3());
        }
    }

    protected static void InvokeCmdCmdTellServerNewPositionOfMyGun(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdTellServerNewPositionOfMyGun called on client.");
        }
        else
        {
            ((Player_SyncPosition)obj).CmdTellServerNewPositionOfMyGun(reader.ReadBoolean(), reader.ReadSingle(), reader.ReadSingle());
        }
    }

    public void CallCmdProvidePositionToServer(Vector3 position, Vector3 velocity)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdProvidePositionToServer called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdProvidePositionToServer(position, velocity);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdProvidePositionToServer);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(position);
        networkWriter.Write(velocity);
        SendCommandInternal(networkWriter, 1, "CmdProvidePositionToServer");
    }

    public void CallCmdTellServerNewPositionOfMyGun(bool aimingOnRightHemisphere, float xAim, float yAim)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdTellServerNewPositionOfMyGun called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdTellServerNewPositionOfMyGun(aimingOnRightHemisphere, xAim, yAim);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerNewPositionOfMyGun);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(aimingOnRightHemisphere);
        networkWriter.Write(xAim);
        networkWriter.Write(yAim);
        SendCommandInternal(networkWriter, 1, "CmdTellServerNewPositionOfMyGun");
    }
}
