/*
 * Sets up and keeps in step one networked racer: it turns loadout choices, team, weapon, race
 * position and kill counts into synced values and rebuilds the actor from them on every computer.
 * A joining client sends its choices to the server through CmdSendServerMyLoadoutChoices. The
 * server stores them, picks a starting slot and relays it to clients. StartupActor_both then
 * places the bike on the terrain, faces it toward the race start node and removes the player from
 * the list of players not yet in the race. SyncVar hooks apply later changes on remote copies, and
 * commands carry pings, damage, votes, crashes and disconnects back to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using BradaNo.Tools;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;

public partial class MultiplayerActorController : RRNetworkBehaviour
{
    /// <summary>
    /// Set once StartupActor_both finishes; until then FixedUpdate skips the road-node search and
    /// SyncWeapon_client stores the index without applying it.
    /// </summary>
    public bool actorHasBeenSetup;
    public Transform myTransform;
    public RRActor associatedActor;
    public Player_SyncPosition myPlayer_SyncPositionScript;
    public Player_SyncRotation myPlayer_SyncRotationScript;
    [SyncVar]
    public string syncSteamUsername;
    public OnlineMultiplayerController.MultiplayerTeam myTeam;
    /// <summary>
    /// The hook SyncTeam_client turns this int into myTeam on clients; the int is cast directly to
    /// OnlineMultiplayerController.MultiplayerTeam.
    /// </summary>
    [SyncVar(hook = "SyncTeam_client")]
    public int syncMyTeamInt;
    /// <summary>
    /// Weapon index; the hook forwards it to the weapon select script only on remote copies that
    /// are already set up.
    /// </summary>
    [SyncVar(hook = "SyncWeapon_client")]
    public int syncMyWeapon;
    public const int onlineRubberBandingMaxSpeedDecreaseAmount = 10;
    public const float onlineRubberBandingAccelerationDecreaseAmount = 0.1f;
    [SyncVar]
    public bool syncFinishedRace;
    [Tooltip("We'll attach this to a motorcycle that's hit by our explosion, so it will seem as though the car is on fire when it lands.")]
    [SerializeField]
    private GameObject SmokeForBikePrefab;
    /// <summary>
    /// The hook SyncRacePosition_client runs on change and is also called by hand in Start and
    /// StartupActor_both for remote copies.
    /// </summary>
    [SyncVar(hook = "SyncRacePosition_client")]
    public int syncRacePosition;
    [SyncVar]
    public int syncRacePositionPoints;
    [SyncVar]
    public int syncNumberOfSuicides;
    [SyncVar]
    public int syncCurrentNode;
    [SyncVar]
    public int syncCumulativeNumberOfKills;
    [SyncVar]
    public int syncCumulativePoints;
    [SyncVar]
    public int syncCumulativeSuicides;
    [SyncVar]
    public int syncCumulativeRacePositionPoints;
    /// <summary>
    /// The hook SyncNumberOfKills is also called by hand for remote copies once the actor exists.
    /// </summary>
    [SyncVar(hook = "SyncNumberOfKills")]
    public int syncNumberOfKills;
    [SyncVar]
    public int syncRider;
    [SyncVar]
    public int syncBike;

    public OnlineStats localPlayerOnlineStats;
    [Tooltip("If true, this player has already joined the game, and should be set up on a new player's computer when he joins the game")]
    [SyncVar]
    public bool syncPlayerHasJoinedGame;
    /// <summary>
    /// The hook SyncIsInvincible copies the value into isInvincible as well.
    /// </summary>
    [SyncVar(hook = "SyncIsInvincible")]
    [Tooltip("Players are invincible when they respawn for a short amount of time.")]
    public bool syncIsInvincible;
    /// <summary>
    /// Local copy of syncIsInvincible as an ObscuredBool, written only by the SyncIsInvincible
    /// hook.
    /// </summary>
    [NonSerialized]
    public ObscuredBool isInvincible;
    [NonSerialized]
    public ObscuredFloat startingJumpjetFuel = .33f; //We can change this to upgrade jump power
    [NonSerialized]
    public ObscuredInt startingNitroFuel = 17;           //We can change this to upgrade nitro power
    /// <summary>
    /// Holds the last five one-way latencies, oldest at index 0 and newest at index 4;
    /// CmdRespondToPingRequest hard-codes index 4 and a divisor of 5, so the length must stay 5.
    /// </summary>
    private float[] pastLatenciesForMovingAverage = new float[5]; 
    //we'll use this to calculate network latency using a moving average
    //with a window of 5 (so that high latency spikes don't drastically affect the calculations)
    public MultiplayerActorControllerAllCostDelivery myMACAllCostDeliveryScript;
    /// <summary>
    /// Countdown that FixedUpdate uses to run the road-node search only on some physics steps.
    /// </summary>
    private byte numFramesUntilUpdate;
    private const byte NumFramesBetweenUpdates = 11;
    private bool searchAllNodesNextTime;
    public PlayerChoices thisPlayersChoices = new PlayerChoices();
    private bool stopBikeCoroutineIsRunning;
    /// <summary>
    /// Weapon index kept for RetryWeaponSync when the actor is missing at sync time.
    /// </summary>
    private int savedWeaponNameForMissedSync;
    /// <summary>
    /// True while a RetryWeaponSync is pending; a newer SyncWeapon_client clears it, so the older
    /// retry exits without applying a stale weapon.
    /// </summary>
    private bool aboutToSyncWeaponAgain;
    private MeleeCombatScript.AttackSide savedAttackSideForKick;
    public float howMuchLongerKicksTake = .4f;
    private List<MeleeCombatScript.AttackSide> savedAttackSides = new List<MeleeCombatScript.AttackSide>();
    private int lastPositionSentByServer;
    private List<MultiplayerActorController> listOfPlayersIKilledRecentlyOnTheServer = new List<MultiplayerActorController>();
    private Dictionary<NetworkInstanceId, List<float>> dictionaryOfPlayersIHitRecently = new Dictionary<NetworkInstanceId, List<float>>();
    public List<MultiplayerActorController> listOfPlayersIKilledRecentlyOnMyComputer = new List<MultiplayerActorController>();
    public List<Online_PopupMessageCanvas> listOfPopUpMessagesTellingPeopleSomeoneWasKilled = new List<Online_PopupMessageCanvas>();
    private const float howLongToRemainInvicibleAfterRespawn = 2.0f;
    public List<int> currentWeaponsForThisActor = new List<int>();
    public bool changeTeamAtEndOfRace;
    public int roadNodeBehindBikeIndex;
    public int roadNodeInFrontOfBikeIndex;
    public RRBike bikeScript;
    [Tooltip("How big our explosion is. The farther a rigidbody is from the center, the less force it'll have applied to it.")]
    [SerializeField]
    private float ExplosionRadius = 2f;
    [Tooltip("The maximum force of our explosion (when a rigidbody is at the center of the explosion)")]
    [SerializeField]
    private float MaxExplosionForce = 20f;
    private const float ExplosionUpwardsModifier = 4.5f; //Applied as an upwards torque when our bike is hit by an explosion, so that he is knocked off the bike and doesn't just slide away

    /// <summary>
    /// Does nothing when online mode is off. It registers the local player globally and applies
    /// synced state to remote copies, then queues this player as not yet in the race.
    /// </summary>
    private void Start()
    {
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            return;
        }
        // Keeps later string concatenation and string.Format on the username from receiving null.
        if (syncSteamUsername == null)
        {
            NetworksyncSteamUsername = string.Empty;
        }

        associatedActor = gameObject.GetComponent<RRActor>();

        // The owning client sends its Steam persona name to the server and starts the GUI setup
        // that follows the online scene change.
        if (isLocalPlayer)
        {
            OnlineMultiplayerController.Instance.localActorOnThisComputer = gameObject.GetComponent<RRActor>();
            OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript = this;
            CallCmdTellServerMySteamUsername(SteamFriends.GetPersonaName());
            Manager<RROverseer>.Instance.StartSetupGUIAfterOnlineSceneChangeCoroutine();
        }
        else
        {
            // Remote copies apply the synced values that came with the object by running each hook
            // with the current value. SyncWeapon_client returns early here because
            // actorHasBeenSetup is still false.
            SyncWeapon_client(syncMyWeapon);
            SyncTeam_client(syncMyTeamInt);
            SyncRacePosition_client(syncRacePosition);
            SyncNumberOfKills(syncNumberOfKills);
        }
        gameObject.GetComponent<RRActor>().enabled = true;
        // Added on every computer; StartupActor_both removes this entry once the actor is placed.
        OnlineMultiplayerController.Instance.listOfPlayersWhoHaveNotEnteredRaceYet.Add(this);
        if (NetworkServer.active)
            OnlineMultiplayerController.Instance.StartRaceCountdownIfNeeded();

        // A player who had already joined when this copy spawned is set up at once, in starting
        // slot 0, because the loadout RPC for them was sent earlier.
        if (!isLocalPlayer && !actorHasBeenSetup && syncPlayerHasJoinedGame)
        {
            StartupActor_both(syncMyTeamInt, syncRider, syncBike, 0);
        }
    }

    private void Update()
    {
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            return;
        }
        // On the server, the "o" key fires CallRpcSendPlayersToFlagWorld, but only if the chat is
        // closed and either the local player is set up or the server is not also a host.
        if (Input.GetKeyDown("o") && isServer)
        {
            if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp || !OnlineMultiplayerController.Instance.serverComputerIsHost)
            {
                if (!OnlineMultiplayerController.Instance.myOnlineChatScript.chatIsShowing)
                {
                    CallRpcSendPlayersToFlagWorld();
                }
            }
        }

        // Registers this player again if the global reference to the local actor has been cleared.
        if (OnlineMultiplayerController.Instance.localActorOnThisComputer == null && isLocalPlayer)
        {
            OnlineMultiplayerController.Instance.localActorOnThisComputer = gameObject.GetComponent<RRActor>();
            OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript = this;
        }
    }

    /// <summary>
    /// Throttles DetermineRoadNodesInFrontAndBehindActor_both. numFramesUntilUpdate is a byte
    /// starting at 0, so the first decrement wraps it to 255 and the first search runs on the 256th
    /// fixed step after setup. After each search the counter is reset to 11, giving one search
    /// every 11 fixed steps.
    /// </summary>
    private void FixedUpdate()
    {
        if (!actorHasBeenSetup)
        {
            return;
        }
        if (--numFramesUntilUpdate > 0)
        {
            return;
        }
        if (numFramesUntilUpdate == 0)
        {
            numFramesUntilUpdate = NumFramesBetweenUpdates;
        }
        DetermineRoadNodesInFrontAndBehindActor_both();
    }

    [Command]
    private void CmdTellServerMySteamUsername(string steamUsername)
    {
        NetworksyncSteamUsername = steamUsername;
    }

    /// <summary>
    /// Runs on the server when a client has picked team, rider and bike. It stores the choices in
    /// synced fields and marks the player as joined so later arrivals set them up from Start. It
    /// then chooses a starting slot for the team and sends everything to clients.
    /// </summary>
    [Command]
    public void CmdSendServerMyLoadoutChoices(int teamChoice, int riderChoice, int bikeChoice, string username)
    {
        NetworksyncMyTeamInt = teamChoice;
        NetworksyncRider = riderChoice;
        NetworksyncBike = bikeChoice;
        NetworksyncSteamUsername = username;
        NetworksyncPlayerHasJoinedGame = true;
        var localPlayerTeam = (OnlineMultiplayerController.MultiplayerTeam) teamChoice;
        int startingPositionToUse = OnlineMultiplayerController.Instance.GetStartingPositionForNewPlayer_server(localPlayerTeam);

        CallRpcTellClientsThisPlayersLoadoutChoices(teamChoice, riderChoice, bikeChoice, startingPositionToUse, username);
        // A server that is not also a host gets no client-side copy of the RPC, so it builds and
        // places the actor itself. The placement repeats the terrain raycast done in
        // StartupActor_both.
        if (!OnlineMultiplayerController.Instance.serverComputerIsHost)
        {
            StartupActor_both(teamChoice, riderChoice, bikeChoice, startingPositionToUse);

            // rotate bike towards correct starting rotation
            Vector3 position;
            if (localPlayerTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
            {
                position = OnlineMultiplayerController.Instance.raceStartPositions.blueTeamStartPositions[startingPositionToUse].position;
            }
            else
            {
                position = OnlineMultiplayerController.Instance.raceStartPositions.redTeamStartPositions[startingPositionToUse].position;
            }

            RaycastHit hit;
            // Casts 30 units straight down onto the terrain layer and puts the bike 0.6 above the
            // hit point; if nothing is hit, the raw start transform position is used.
            if (Physics.Raycast(position, Vector3.down, out hit, 30f, OnlineMultiplayerController.Instance.terrainLayer))
            {
                position = hit.point + .6f * Vector3.up;
            }

            GiveRacerStartingPositionAndRotation_both(position);
        }

        // Counts only non-null entries, because NetworkServer.connections can hold empty slots.
        // The total is used only for the log line.
        int numConnections = 0;
        foreach (NetworkConnection conn in NetworkServer.connections)
        {
            if (conn == null) continue;
            numConnections++;
        }
        Debug.Log(syncSteamUsername + " with player net id " + gameObject.GetComponent<NetworkIdentity>().netId + " and connection id " + connectionToClient.connectionId + " has chosen his loadout choices and joined the game. There are now " + numConnections + " players in.");
    }

    [ClientRpc]
    public void RpcTellClientsThisPlayersLoadoutChoices(int teamChoice, int riderChoice, int bikeChoice, int startingPositionForNewPlayer, string username)
    {
        // Skips copies that are already set up, such as one Start set up through the joined-game
        // path, so the actor is not set up twice.
        if (actorHasBeenSetup)
        {
            return;
        }
        NetworksyncSteamUsername = username;
        StartupActor_both(teamChoice, riderChoice, bikeChoice, startingPositionForNewPlayer);
    }

    /// <summary>
    /// Online AI actors always end up on NO_TEAM, whatever int arrives; the raw int is still stored
    /// in the synced field.
    /// </summary>
    void SyncTeam_client(int team)
    {
        NetworksyncMyTeamInt = team;
        if (associatedActor == null)
        {
            associatedActor = gameObject.GetComponent<RRActor>();
        }
        if (associatedActor.IsOnlineAI)
        {
            myTeam = OnlineMultiplayerController.MultiplayerTeam.NO_TEAM;
        }
        else
        {
            myTeam = (OnlineMultiplayerController.MultiplayerTeam)team;
        }
    }

    /// <summary>
    /// Builds the actor from the loadout on any computer. It announces the arrival, stores choices
    /// and team, asks OnlineMultiplayerController to set up the RRActor, and places it at the
    /// team's starting slot. startingPositionForNewPlayer must be a valid index into that team's
    /// start array.
    /// </summary>
    private void StartupActor_both(int teamChoice, int riderChoice, int bikeChoice, int startingPositionForNewPlayer)
    {
        var messageToUse = string.Format(ScriptLocalization.HUD_Multiplayer.PlayerArrived, syncSteamUsername);
        OnlineMultiplayerController.Instance.AddGUITextMessage_client(messageToUse, Color.white);
        NetworksyncBike = bikeChoice;
        NetworksyncRider = riderChoice;
        thisPlayersChoices.bikeChoice = bikeChoice;
        thisPlayersChoices.riderChoice = riderChoice;
        myTeam = (OnlineMultiplayerController.MultiplayerTeam)teamChoice;
        NetworksyncMyTeamInt = teamChoice;

        if (associatedActor == null)
        {
            associatedActor = gameObject.GetComponent<RRActor>();
            gameObject.GetComponent<RRActor>().enabled = true;
        }

        OnlineMultiplayerController.Instance.SetUpOnlineActor_both(gameObject.GetComponent<RRActor>());

        Animator anim = associatedActor.RiderAnim.Animator;

        // Remote copies and the local player get different animator bools: the online attack bool
        // versus the online kick bool.
        if (!isLocalPlayer)
        {
            anim.SetBool(AnimHash.OnlineAttackBool, true);
        }
        else
        {
            anim.SetBool(AnimHash.OnlineKickBool, true);
        }

        Vector3 position;
        // Any team other than BLUE_TEAM, including NO_TEAM, takes its slot from the red team
        // array.
        if (myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
        {
            position = OnlineMultiplayerController.Instance.raceStartPositions.blueTeamStartPositions[startingPositionForNewPlayer].position;
        }
        else
        {
            position = OnlineMultiplayerController.Instance.raceStartPositions.redTeamStartPositions[startingPositionForNewPlayer].position;
        }

        RaycastHit hit;
        if (Physics.Raycast(position, Vector3.down, out hit, 30f, OnlineMultiplayerController.Instance.terrainLayer))
        {
            position = hit.point + .6f * Vector3.up;
        }

        if (isLocalPlayer)
        {
            GiveRacerStartingPositionAndRotation_both(position);
            if (OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript != null)
            {
                //This is a player joining a game in progress - pop up a message that tells them that the game is still getting setup.
                if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.CLIENT_JOINING_MID_RACE
                    && OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncServerTimer != 0)
                {
                    string messageToPass = string.Format(ScriptLocalization.Online.RaceStartingMessage, 0);
                    OnlineMultiplayerController.Instance.waitingForRaceStartMessageCanvas = Online_PopupMessageCanvas.CreateNewPopup(Vector3.up, null, messageToPass,
                                                                                            Color.white, 9999f, false, false, false);
                }
                else if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE) //freeze player
                {
                    associatedActor.ActorController.AllowInput = false;
                }
            }

        }
        else
        {
            // Remote copies move the trigger-box rigidbody used by the position sync rather than
            // the transform, and get the same starting road nodes.
            myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.position = position;
            myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.velocity = new Vector3(0, 0, 0);
            associatedActor.RoadPosition.SetNodes(OnlineMultiplayerController.Instance.missionStartRoadNodeIndexForProgressBar + 1, OnlineMultiplayerController.Instance.missionStartRoadNodeIndexForProgressBar);
        }
        actorHasBeenSetup = true;
        OnlineMultiplayerController.Instance.listOfPlayersWhoHaveNotEnteredRaceYet.Remove(this);
        // Now that actorHasBeenSetup is true, the hooks are run again so that weapon, race
        // position and kills reach the freshly built remote actor.
        if (!isLocalPlayer)
        {
            SyncWeapon_client(syncMyWeapon);
            SyncRacePosition_client(syncRacePosition);
            SyncNumberOfKills(syncNumberOfKills);
        }
    }

    /// <summary>
    /// Server side of a ping: half the time since the last ping request is taken as one-way
    /// latency. It is capped at 0.5 and averaged over the last five samples, and the result is
    /// written to the position sync script. For example, a 0.4 s round trip gives 0.2. With five
    /// past values of 0.1, the oldest drops out: (0.2 + 4 × 0.1) / 5 = 0.12. The array starts at
    /// zeros, so the first 0.2 only yields 0.04.
    /// </summary>
    [Command]
    public void CmdRespondToPingRequest()
    {
        float latency = (Time.time - OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.timeOfLastPingRequest) / 2;
        if (latency > .5f)
        {
            //If the player lags out on his computer, the time of ping request update may not happen for a long time, and this player's network latency will be way too big in comparison to his real network latency
            latency = .5f;
        }


        //Put this latency into the pastLatenciesForMovingAverage
        float totalLatencyForMovingAverage = latency;
        // Shifts samples 1 to 4 down one slot while summing them; the oldest sample at index 0 is
        // overwritten and left out of the total.
        for (int i = 1; i < pastLatenciesForMovingAverage.Length; i++)
        {
            pastLatenciesForMovingAverage[i - 1] = pastLatenciesForMovingAverage[i];
            totalLatencyForMovingAverage += pastLatenciesForMovingAverage[i];
        }
        pastLatenciesForMovingAverage[4] = latency;

        totalLatencyForMovingAverage /= 5;
        myPlayer_SyncPositionScript.NetworksyncLatencyOnThisComputer = totalLatencyForMovingAverage;
    }
    
    /// <summary>
    /// Credits damage to the attacker's stats, not to this player's. Unknown network IDs are
    /// ignored.
    /// </summary>
    [Command]
    public void CmdUpdateDamageDone(NetworkInstanceId netIDOfPlayerWhoHurtMe, int damageDone)
    {
        if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(netIDOfPlayerWhoHurtMe))
        {
            return;
        }
        RRActor enemyActor = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[netIDOfPlayerWhoHurtMe];
        enemyActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.UpdateDamageDone(damageDone);
    }

    /// <summary>
    /// Places the racer at newPosition and points it horizontally at the race start node.
    /// Velocities are zeroed and the road nodes are reset. For example, from (0,0,0) with the node
    /// at (3,5,4), the vector (3,5,4) loses its y and becomes the forward (0.6,0,0.8).
    /// </summary>
    public void GiveRacerStartingPositionAndRotation_both(Vector3 newPosition)
    {
        myTransform.position = newPosition;

        if (myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody != null)
        {
            myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.transform.position = newPosition;
            myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.velocity = new Vector3(0, 0, 0);
        }
        associatedActor.Bike.Rigidbody.velocity = new Vector3(0, 0, 0);
        GameObject raceStartRoadNode = OnlineMultiplayerController.Instance.raceStartPositions.raceStartPosition.gameObject;
        Vector3 vectorNodeToBikeTarget = raceStartRoadNode.transform.position - newPosition;

        
        Vector3 behindBikeLookTarget = new Vector3(vectorNodeToBikeTarget.x, 0, vectorNodeToBikeTarget.z);
        behindBikeLookTarget = behindBikeLookTarget.normalized;

        // Sets up first so the bike is level; forward is then set from the flattened direction.
        myTransform.up = Vector3.up;
        myTransform.forward = behindBikeLookTarget;


        if (isLocalPlayer)
        {
            startingRotation = behindBikeLookTarget;
            // At the start of the race the local player is frozen, and StopBike_client is started
            // unless one is already running.
            if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE)
            {
                associatedActor.ActorController.AllowInput = false;
                if (!stopBikeCoroutineIsRunning)
                {
                    StartCoroutine(StopBike_client());
                }
            }
        }
        // Puts the previous node at the mission start index and the next node one ahead of it.
        associatedActor.RoadPosition.SetNodes(OnlineMultiplayerController.Instance.missionStartRoadNodeIndexForProgressBar + 1, OnlineMultiplayerController.Instance.missionStartRoadNodeIndexForProgressBar);

    }

    /// <summary>
    /// Holds the bike still for two seconds. Remote copies are pinned to their synced pose each
    /// frame. On the local player, sphere spin is cancelled while the user controls the bike.
    /// Afterwards input goes back to the local player only.
    /// </summary>
    private IEnumerator StopBike_client() //We want to stop all bikes just long enough for latencies to even out
    {
        float startTimeOfStopBike = Time.time;
        if (!isLocalPlayer)
        {
            myPlayer_SyncPositionScript.SetPositionAndRotationOnlyOnce(myTransform.position, myTransform.forward, myTransform.up, associatedActor.RoadPosition.PrevNodeIndex);

            associatedActor.Bike.DontLetPhysicsMoveBikeThisFrame = true;
        }

        //Freeze the bike for 2 seconds so that network latency can even out.
        while ((Time.time - startTimeOfStopBike) < 2)
        {
            // Set inside the loop, which always runs on its first frame because the elapsed time
            // starts at 0. This flag blocks a second coroutine from
            // GiveRacerStartingPositionAndRotation_both.
            stopBikeCoroutineIsRunning = true;

            //Don't let physics processes move the bike out of place. We only let SyncPosition and Rotation do this.
            if (!isLocalPlayer)
            {
                associatedActor.Bike.Rigidbody.velocity = Vector3.zero;
                associatedActor.Bike.Rigidbody.angularVelocity =  Vector3.zero;
                myPlayer_SyncPositionScript.SetPositionAndRotationOnlyOnce(myTransform.position, myTransform.forward, myTransform.up, associatedActor.RoadPosition.PrevNodeIndex);
                

                // Keeps only the direction of the trigger box's horizontal velocity, scaled to
                // 0.001. Velocity (3,-1,4) becomes (0.0006,0,0.0008); the y component -1 is passed
                // on separately.
                var bikeDirection = new Vector3(myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.velocity.x, 0, myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.velocity.z);

                //We don't want collisions to have any immediate effect, so we multiply by a small number - just small enough so that there is no visible movement.
                bikeDirection = bikeDirection.normalized * .001f;
                (associatedActor.ActorController as OnlineMultiplayerDrivingController).SetLatestYVelocity(myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.velocity.y);
                associatedActor.ActorController.SetVelocity(bikeDirection);
            }

            if (isLocalPlayer)
            {
                RRPlayer player = associatedActor.AssociatedPlayer;
                if (player.userIsControllingBike)
                {
                    Rigidbody obRigidbody = associatedActor.ActorController.sphere;
                    obRigidbody.angularVelocity = Vector3.zero;
                }

            }

            yield return null;
        }

        // The local rider's rotation is applied once more and the countdown text is hidden. Remote
        // copies keep input off, since their motion comes from the sync scripts, and physics may
        // move them again.
        if (isLocalPlayer)
        {
            RRPlayer player = associatedActor.AssociatedPlayer;
            if (player != null && player.userIsControllingBike)
            {
                player.SetRotationOnlyOnce(myTransform.position, myTransform.forward, myTransform.rotation);
            }

            BradaNo.Tools.Manager<RROverseer>.Instance.myMultiplayerGUI.countdownMessageAndTimerText.gameObject.SetActive(false);
            associatedActor.ActorController.AllowInput = true;
        }
        else
        {
            if (myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody != null)
            {
                myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.velocity = Vector3.zero;
                myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.angularVelocity = Vector3.zero;
            }
            associatedActor.ActorController.AllowInput = false;
            associatedActor.Bike.DontLetPhysicsMoveBikeThisFrame = false;
        }
        
        // Cleared only at the very end, so a call during the two seconds does not start an
        // overlapping freeze.
        stopBikeCoroutineIsRunning = false;
	}

    private void SyncIsInvincible(bool newIsInvincible)
    {
        isInvincible = newIsInvincible;
        NetworksyncIsInvincible = newIsInvincible;
    }

    /// <summary>
    /// Hook for syncMyWeapon; it always stores the index, but applies it only to remote copies that
    /// are set up. Clearing aboutToSyncWeaponAgain first cancels any pending retry, so only the
    /// newest index is used.
    /// </summary>
    public void SyncWeapon_client(int weaponIndex)
    {
        //We have 2 sequential Syncweapons if both players start off in the same weapon index. In this case, we only need the second one
        if (aboutToSyncWeaponAgain)
        {
            aboutToSyncWeaponAgain = false;
        }

        NetworksyncMyWeapon = weaponIndex;

        if (!actorHasBeenSetup)
        {
            return;
        }

        if (isLocalPlayer)
        {
            return;
        }
        
        // Without an actor yet, the index is saved and RetryWeaponSync is scheduled 0.3 seconds
        // later through SmartInvoke.
        if (associatedActor == null)
        {
            savedWeaponNameForMissedSync = weaponIndex;
            SmartInvoke(RetryWeaponSync, .3f);
            aboutToSyncWeaponAgain = true;
            return;
        }
        else
        {
            if (associatedActor.UnchangingElements == null)
            {
                Debug.Log("unchanging elements is null");
                RRUtility.ErrorPause();
                return;
            }
            if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
            {
                Debug.Log("weapon select is null");
                RRUtility.ErrorPause();
                return;
            }
            else
            {
                associatedActor.UnchangingElements.myWeaponSelectScript.MultiplayerChangeWeaponOnClientComputers(weaponIndex);
            }
        }

    }

    /// <summary>
    /// Applies the saved weapon index only if no newer sync has cleared the flag since this retry
    /// was scheduled.
    /// </summary>
    void RetryWeaponSync()
    {
        if (aboutToSyncWeaponAgain)
        {
            aboutToSyncWeaponAgain = false;
        }
        else
        {
            return;
        }

        if (associatedActor == null)
        {
            Debug.Log("asociated actor is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements == null)
        {
            Debug.Log("unchanging elements is null");
            RRUtility.ErrorPause();
            return;
        }
        if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
        {
            Debug.Log("weapon select is null");
            RRUtility.ErrorPause();
            return;
        }

        associatedActor.UnchangingElements.myWeaponSelectScript.MultiplayerChangeWeaponOnClientComputers(savedWeaponNameForMissedSync);
    }


    public void CallTransmitUsername(string myUsername)
    {
        TransmitUsername(myUsername);
    }

    [Command]
    private void CmdProvideUsernameToServer(string myUsername)
    {
        NetworksyncSteamUsername = myUsername;
    }

    /// <summary>
    /// Client-only entry point; it sends the username to the server only while a network client is
    /// active.
    /// </summary>
    [ClientCallback]
    private void TransmitUsername(string myUsername)
    {
        if (!NetworkClient.active)
        {
            return;
        }
        CallCmdProvideUsernameToServer(myUsername);
    }

    /// <summary>
    /// Ends the Steam game-server auth session for the given Steam ID, which arrives as a ulong.
    /// </summary>
    [Command]
    public void CmdTellServerIAmDisconnecting(ulong userSteamIdULong)
    {
        UnityEngine.Debug.Log(syncSteamUsername + " with playernetid: " + gameObject.GetComponent<NetworkIdentity>().netId + " manually disconnected from server. Ending his steam session.");

        SteamGameServer.EndAuthSession(new CSteamID(userSteamIdULong));
    }

    /// <summary>
    /// Passes the vote to the kick-vote tally together with this player's team.
    /// </summary>
    [Command]
    public void CmdTellServerMyVote(bool votedYes)
    {
        OnlineMultiplayerController.Instance.HandleNewVoteForPlayerKick_server(votedYes, myTeam);
    }

    /// <summary>
    /// Relays the crash to all clients. A server that is not also a host has no client-side copy to
    /// receive the RPC, so it starts the crash sequence and cancels the combat action itself.
    /// Missing actor parts stop it with a logged error pause.
    /// </summary>
    [Command]
    public void CmdTellServerICrashed(float crashSpeed)
    {
        CallRpcTellClientsICrashed(crashSpeed);
        if (OnlineMultiplayerController.Instance.thisComputerIsServer && !(OnlineMultiplayerController.Instance.serverComputerIsHost))
        {
            if (associatedActor == null)
            {
                Debug.Log("actor is null");
                RRUtility.ErrorPause();
                return;
            }
            if (associatedActor.UnchangingElements == null)
            {
                Debug.Log("unchaing elements is null");
                RRUtility.ErrorPause();
                return;
            }
            if (associatedActor.Bike == null)
            {
                Debug.Log("bike is null");
                RRUtility.ErrorPause();
                return;
            }
            associatedActor.Bike.MultiplayerStartCrashBikeIntoObstaclesSequence(crashSpeed);
            associatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
        }  

    }

    [ClientRpc]
    public void RpcTellClientsICrashed(float crashSpeed)
    {
        // The owning client's copy is skipped; only remote copies of this player replay the crash
        // at the given speed.
        if (!isLocalPlayer)
        {
            if (associatedActor == null)
            {
                Debug.Log("actor is null");
                RRUtility.ErrorPause();
                return;
            }
            if (associatedActor.UnchangingElements == null)
            {
                Debug.Log("unchaing elements is null");
                RRUtility.ErrorPause();
                return;
            }
            if (associatedActor.Bike == null)
            {
                Debug.Log("bike is null");
                RRUtility.ErrorPause();
                return;
            }
            associatedActor.Bike.MultiplayerStartCrashBikeIntoObstaclesSequence(crashSpeed);
            associatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
        }
    }
}
