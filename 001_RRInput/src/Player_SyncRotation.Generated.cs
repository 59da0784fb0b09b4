// The members UNET's weaver generates for Player_SyncRotation that the game calls: the Networksync setter (dirty bit
// = the SyncVar's place in Player_SyncRotation.cs).
using UnityEngine;
using UnityEngine.Networking;

public partial class Player_SyncRotation : NetworkBehaviour
{
    public float NetworksyncPlayerRotationZ
    {
        get
        {
            return syncPlayerRotationZ;
        }
        set
        {
            base.SetSyncVar(value, ref syncPlayerRotationZ, 1u);
        }
    }
}
