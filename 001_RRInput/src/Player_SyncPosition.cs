/*
 * Syncs an online bike's position. The owning computer sends its position and velocity to the server a few times a
 * second; the server keeps them in synced fields and the latency it measured. On the other computers the bike is
 * represented by a trigger-box rigidbody that is steered toward where the bike is now (last position plus velocity
 * over the latency). After a collision or a kick the bike moves by itself for a moment; a player who is beside this
 * computer's player on his own computer is drawn to the matching side box.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 1, sendInterval = 0.05f)]
public partial class Player_SyncPosition : NetworkBehaviour
{
    [SyncVar]
    public Vector3 syncPosition;
    [SyncVar]
    public Vector3 syncVelocity;
    [SyncVar]
    public float syncLatencyOnThisComputer;
    [SyncVar]
    public bool syncGunAimOnRightHemisphere;
    [SyncVar]
    public float syncGunAimX;
    [SyncVar]
    public float syncGunAimY;

    public Transform myTransform;
    public Rigidbody myRigidbody;
    public Rigidbody enemyBikePositionTriggerBoxRigidbody;

    public bool bikeWasKickedRecently;
    public bool bringToCenterOfLeftTriggerBoxBecauseHeIsNextToMeOnHisComputer;
    public bool bringToCenterOfRightTriggerBoxBecauseHeIsNextToMeOnHisComputer;

    [SerializeField]
    private float timeBetweenUpdates = 0.05f;
    [SerializeField]
    private float lerpRate = 15f;
    [SerializeField]
    private float timeWithoutSyncAfterCollision = 0.5f;
    [SerializeField]
    private float timeKickCounts = 1f;

    private float timeOfLastUpdate;
    private float timeSyncingResumes;
    private float timeKickEnds;

    public RRActor AssociatedActor
    {
        get { return GetComponent<RRActor>(); }
    }

    private void FixedUpdate()
    {
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            return;
        }
        if (bikeWasKickedRecently && Time.time > timeKickEnds)
        {
            bikeWasKickedRecently = false;
        }
        if (isLocalPlayer)
        {
            if (Time.time - timeOfLastUpdate >= timeBetweenUpdates && myRigidbody != null)
            {
                timeOfLastUpdate = Time.time;
                CallCmdProvidePositionToServer(myTransform.position, myRigidbody.velocity);
            }
            return;
        }
        MoveTowardSyncedPosition();
        AssociatedActor.RiderAnim.SetGunAimDirectionForAIControlledActors(!syncGunAimOnRightHemisphere, syncGunAimX, syncGunAimY);
    }

    void MoveTowardSyncedPosition()
    {
        if (enemyBikePositionTriggerBoxRigidbody == null || Time.time < timeSyncingResumes || bikeWasKickedRecently)
        {
            return;
        }
        Vector3 target = syncPosition + syncVelocity * syncLatencyOnThisComputer;
        GameObject sideBox = SideBoxOfMyPlayer();
        if (sideBox != null)
        {
            target = sideBox.transform.position;
        }
        Rigidbody box = enemyBikePositionTriggerBoxRigidbody;
        box.velocity = syncVelocity;
        box.position = Vector3.Lerp(box.position, target, Mathf.Clamp01(Time.fixedDeltaTime * lerpRate));
    }

    /// <summary>The side box of this computer's player that this bike is beside on its own computer, if it is.</summary>
    GameObject SideBoxOfMyPlayer()
    {
        if (!bringToCenterOfLeftTriggerBoxBecauseHeIsNextToMeOnHisComputer && !bringToCenterOfRightTriggerBoxBecauseHeIsNextToMeOnHisComputer)
        {
            return null;
        }
        OnlineMultiplayerController online = OnlineMultiplayerController.Instance;
        foreach (OnlineMultiplayerController.PlayerTriggerBoxes boxes in online.listOfPlayerTriggerBoxes)
        {
            if (boxes.playerActorScript == online.localActorOnThisComputer)
            {
                return bringToCenterOfLeftTriggerBoxBecauseHeIsNextToMeOnHisComputer ? boxes.leftTriggerBox : boxes.rightTriggerBox;
            }
        }
        return null;
    }

    [Command]
    void CmdProvidePositionToServer(Vector3 position, Vector3 velocity)
    {
        NetworksyncPosition = position;
        NetworksyncVelocity = velocity;
    }

    [Command]
    public void CmdTellServerNewPositionOfMyGun(bool aimingOnRightHemisphere, float xAim, float yAim)
    {
        NetworksyncGunAimOnRightHemisphere = aimingOnRightHemisphere;
        NetworksyncGunAimX = xAim;
        NetworksyncGunAimY = yAim;
    }

    /// <summary>A collision moves the bike for a moment; the synced position doesn't pull it back meanwhile.</summary>
    public void TurnOffSyncingPositionAfterCollision()
    {
        timeSyncingResumes = Time.time + timeWithoutSyncAfterCollision;
    }

    public void BikeWasKicked()
    {
        bikeWasKickedRecently = true;
        timeKickEnds = Time.time + timeKickCounts;
        TurnOffSyncingPositionAfterCollision();
    }

    /// <summary>Puts the bike (and its stand-in box) at a place at once, with no velocity, for a start or restart.</summary>
    public void SetPositionAndRotationOnlyOnce(Vector3 position, Vector3 forward, Vector3 up, int nodeBehindIndex)
    {
        myTransform.position = position;
        myTransform.rotation = Quaternion.LookRotation(forward, up);
        if (enemyBikePositionTriggerBoxRigidbody != null)
        {
            enemyBikePositionTriggerBoxRigidbody.position = position;
            enemyBikePositionTriggerBoxRigidbody.rotation = myTransform.rotation;
            enemyBikePositionTriggerBoxRigidbody.velocity = Vector3.zero;
        }
        syncPosition = position;
        syncVelocity = Vector3.zero;
        AssociatedActor.RoadPosition.SetNodes(nodeBehindIndex + 1, nodeBehindIndex);
    }
}
