/*
 * Server commands on channel 2 that pass a client's weapon choices to the linked
 * MultiplayerActorController, which relays changes or records the starting weapon.
 */
using UnityEngine;
using UnityEngine.Networking;
//similar to MultiplayerActorController, but used for checking that an RPC with ALL cost delivery got delivered to all clients.
[NetworkSettings(channel = 2, sendInterval = 0.1f)]
public partial class MultiplayerActorControllerAllCostDelivery : NetworkBehaviour
{
    //Cached references
    public MultiplayerActorController myMACScript;

    [Command]
    public void CmdTellServerToChangeMyWeaponOnClientComputers(int weaponIndex)
    {
        myMACScript.TellServerToChangeMyWeaponOnClientComputers(weaponIndex);   
    }

    [Command]
    public void CmdTellServerMyStartingWeapon(int weaponIndex)
    {
        // Appends with no check, so repeated calls add duplicates.
        myMACScript.currentWeaponsForThisActor.Add(weaponIndex);
    }
}
