// The members UNET's weaver generates for MultiplayerActorControllerAllCostDelivery that the game calls: the command
// ids, their registration, the handlers and the CallCmd senders. They are sent over the class's channel 2.
using UnityEngine;
using UnityEngine.Networking;

public partial class MultiplayerActorControllerAllCostDelivery : NetworkBehaviour
{
    private static int kCmdCmdTellServerToChangeMyWeaponOnClientComputers = 325634897;
    private static int kCmdCmdTellServerMyStartingWeapon = -6131742;

    static MultiplayerActorControllerAllCostDelivery()
    {
        NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorControllerAllCostDelivery), kCmdCmdTellServerToChangeMyWeaponOnClientComputers, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerToChangeMyWeaponOnClientComputers));
        NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorControllerAllCostDelivery), kCmdCmdTellServerMyStartingWeapon, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerMyStartingWeapon));
    }

    protected static void InvokeCmdCmdTellServerToChangeMyWeaponOnClientComputers(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdTellServerToChangeMyWeaponOnClientComputers called on client.");
        }
        else
        {
            ((MultiplayerActorControllerAllCostDelivery)obj).CmdTellServerToChangeMyWeaponOnClientComputers((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeCmdCmdTellServerMyStartingWeapon(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdTellServerMyStartingWeapon called on client.");
        }
        else
        {
            ((MultiplayerActorControllerAllCostDelivery)obj).CmdTellServerMyStartingWeapon((int)reader.ReadPackedUInt32());
        }
    }

    public void CallCmdTellServerToChangeMyWeaponOnClientComputers(int weaponIndex)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdTellServerToChangeMyWeaponOnClientComputers called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdTellServerToChangeMyWeaponOnClientComputers(weaponIndex);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerToChangeMyWeaponOnClientComputers);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)weaponIndex);
        SendCommandInternal(networkWriter, 2, "CmdTellServerToChangeMyWeaponOnClientComputers");
    }

    public void CallCmdTellServerMyStartingWeapon(int weaponIndex)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdTellServerMyStartingWeapon called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdTellServerMyStartingWeapon(weaponIndex);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerMyStartingWeapon);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)weaponIndex);
        SendCommandInternal(networkWriter, 2, "CmdTellServerMyStartingWeapon");
    }
}
