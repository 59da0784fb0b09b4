/*
 * A pipe bomb dropped in an online game. The server spawns it with the dropper's velocity and the fuse time left;
 * for a while the server's copy sends its position and the other copies follow it. Each computer shows the bomb
 * leaving the dropper's hand. The bomb is removed some time after its fuse has run out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 1, sendInterval = 0.1f)]
public partial class PipeBombMultiplayer : NetworkBehaviour
{
    [SyncVar]
    public Vector3 syncPosition;

    public bool startUpdatingLocation;
    public float timeLocationStartedUpdating;
    public bool isServerPipebomb;

    [SerializeField]
    private float secondsOfLocationUpdates = 5f;
    [SerializeField]
    private float secondsBeforeDestroying = 15f;
    [SerializeField]
    private float lerpRate = 10f;

    private void Update()
    {
        if (!startUpdatingLocation)
        {
            return;
        }
        if (Time.time - timeLocationStartedUpdating > secondsOfLocationUpdates)
        {
            startUpdatingLocation = false;
            return;
        }
        if (isServerPipebomb)
        {
            NetworksyncPosition = transform.position;
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, syncPosition, Mathf.Clamp01(Time.deltaTime * lerpRate));
        }
    }

    /// <summary>On the server: removes the bomb from every computer once it has surely gone off.</summary>
    public void DestroyPipebombSoon()
    {
        StartCoroutine(DestroyAfterFuse());
    }

    IEnumerator DestroyAfterFuse()
    {
        yield return new WaitForSeconds(secondsBeforeDestroying);
        NetworkServer.Destroy(gameObject);
    }

    [ClientRpc]
    public void RpcDropPipebombOnClientComputers(Vector3 velocityOfBikerWhoDroppedBomb, NetworkInstanceId playerNetID, float timeLeftOnFuse)
    {
        if (!isServerPipebomb)
        {
            Rigidbody body = GetComponentInChildren<Rigidbody>();
            if (body != null)
            {
                body.isKinematic = false;
                body.velocity = velocityOfBikerWhoDroppedBomb;
            }
            PipebombAndC4CountDownAndFuse fuse = GetComponent<PipebombAndC4CountDownAndFuse>();
            if (fuse != null)
            {
                fuse.remainingTimeOnCountdown = timeLeftOnFuse;
            }
            syncPosition = transform.position;
            startUpdatingLocation = true;
            timeLocationStartedUpdating = Time.time;
        }

        RRActor dropper;
        if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.TryGetValue(playerNetID, out dropper) || dropper == null
            || dropper.myMultiplayerActorControllerScript.isLocalPlayer)
        {
            return;
        }
        WeaponBase weapon = dropper.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;
        PlayerPipeBombCombatController combat = weapon != null ? weapon.GetComponent<PlayerPipeBombCombatController>() : null;
        if (combat != null)
        {
            combat.Online_DropPipebombOnMultiplayerClients();
            combat.Online_NotifyCurrentCopyOfPhysicalWeaponInHandOfPipebombToFollow(gameObject);
        }
    }
}
