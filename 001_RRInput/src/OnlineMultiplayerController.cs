/*
 * Hub of online play. Holds the online flags that outlive a scene (online mode, kick and disconnect reasons), and, in
 * an online scene, the state menus and actors read: the local actor, every player by network id, the race mode, teams,
 * scores, kick votes, cheating reports and the scene's online references. The server runs the race loop (get ready,
 * countdown, race, results, next round); clients follow it through MultiplayerNetworkFunctions.
 */
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Networking;

public class OnlineMultiplayerController : MonoBehaviour
{
    public enum CurrentMode
    {
        PRE_RACE, GET_READY, START_OF_RACE, DURING_RACE, END_OF_RACE, GENERAL_GAMEPLAY, CLIENT_JOINING_MID_RACE
    }

    /// <summary>In the join menu's order: its team slider sends 0 for red, 1 for blue.</summary>
    public enum MultiplayerTeam
    {
        RED_TEAM, BLUE_TEAM, NO_TEAM
    }

    public enum ReasonsForKickByServer
    {
        KICKED_AT_THE_REQUEST_OF_YOUR_TEAM, SERVER_FOUND_YOU_CHEATING, YOUR_COMPUTER_FOUND_YOU_CHEATING, SERVER_COMMAND_LINE, FROM_VOTE, SERVER_FOUND_CHEATING
    }

    public enum TypeOfCheating
    {
        CHANGING_TO_WEAPON_HE_SHOULD_NOT_HAVE, HIT_FAR_AWAY_RESOURCE_PICKUP, HIT_FAR_AWAY_WEAPON_PICKUP
    }

    /// <summary>The side and enemy trigger boxes made for one online player.</summary>
    public class PlayerTriggerBoxes
    {
        public RRActor playerActorScript;
        public GameObject leftTriggerBox;
        public GameObject rightTriggerBox;
        public GameObject enemyTriggerBox;
    }

    /// <summary>Weapon kinds an online rider class starts with.</summary>
    [System.Serializable]
    public class OnlineStartingWeapons
    {
        public bool axe, longAxe, blunt, longBlunt, sharp, longSharp, pistol;
    }

    /// <summary>Multipliers (1 = no change) and perks of an online rider class.</summary>
    [System.Serializable]
    public class OnlineClassBonuses
    {
        public float health = 1f, healthGain = 1f, maxNitro = 1f, nitroGain = 1f, meleeDamage = 1f, gunDamage = 1f, ammo = 1f;
        public bool helmet, comebackArmor;
    }

    /// <summary>A running vote, on one team, to kick one of its players.</summary>
    public class KickPlayerVoteInfo
    {
        public int numberOfYesVotes;
        public int numberOfNoVotes;
        public int totalVotesPossible;
        public int votesNeededToBeKicked;
        public MultiplayerActorController playerToBeKicked;
    }

    class HitReport
    {
        public NetworkInstanceId hitter, hit, reportedBy;
        public bool killed, knockOff;
        public float time;
    }

    #region Static state (kept between scenes)
    public static bool onlineModeOn;
    public static OnlineMultiplayerController Instance { get; private set; }
    public static int currentVersionNumber = 42;
    public static bool disableGraphicsForServer;
    public static bool comingFromOnlineGame;
    public static bool wasJustKickedFromOnlineGame;
    public static bool justIdledOutOfOnlineGame;
    public static bool justPingedOutOfOnlineGame;
    public static bool playerWasDisconnectedIntentionally;
    public static bool thisComputerCannotBeServer;
    public static ReasonsForKickByServer reasonForLastKickFromServer;
    static bool hasJoinedRace;
    #endregion

    #region Scene references
    public string ipAddress = "127.0.0.1";
    public int port = 7777;
    public bool enableServerConsole;
    public OnlineRaceStartPositions raceStartPositions;
    public Transform flagworldStartingPositionForRestart;
    public RRCamera cameraPrefabFromScene;
    public AudioSource onlineSoundEffectsAudioSource;
    public AudioClip hitByBullet;
    public AudioClip countdownHit;
    public LineRenderer multiplayerBulletTracerPrefab;
    public WeaponBase pipeBomb;
    public WeaponBase grenadeLauncher;
    public GameObject pipeBombObject;
    public WeaponBase shotgunPickupWeapon;
    public WeaponBase automaticGunPickupWeapon;
    public NetworkManager_Custom myCustomNetworkManagerScript;
    public OnlineChat myOnlineChatScript;
    public OnlineExperienceGain myOnlineExperienceGainScript;
    public LayerMask shootableLayers;
    public LayerMask terrainLayer;
    public Sprite progressBarIconAlive;
    public float progressBarLeftEdge;
    public float progressBarWidth = 1f;
    public Color redTeamColor = Color.red;
    public Color blueTeamColor = Color.blue;
    public float maxBikeSpeed = 50f;
    public bool sceneHasInfiniteNitro;
    public int numberOfPlayersPerTeam = 5;
    public int numberOfRoundsToWinBeforeRaceRestarts = 3;
    [SerializeField] private int secondsToGetReady = 10;
    [SerializeField] private int secondsOfCountdown = 3;
    [SerializeField] private int secondsOfRace = 300;
    [SerializeField] private int secondsOfResults = 10;
    #endregion

    #region Online state
    public MultiplayerNetworkFunctions myMultiplayerNetworkFunctionsScript;
    public RRActor localActorOnThisComputer;
    public MultiplayerActorController localActorOnThisComputerMultiplayerActorControllerScript;
    public Dictionary<NetworkInstanceId, RRActor> dictionaryOfPlayersAndTheirNetworkInstanceIDs = new Dictionary<NetworkInstanceId, RRActor>();
    public List<RRPlayer> players = new List<RRPlayer>();
    public List<RRParticipant> ParticipantsInTheRace = new List<RRParticipant>();
    public List<MultiplayerActorController> listOfPlayersWhoHaveNotEnteredRaceYet = new List<MultiplayerActorController>();
    public List<Helmet> listOfHelmetsThatHaveBeenHitOff = new List<Helmet>();
    public List<OnlinePositionIndicator> listOfOnlinePositionIndicators = new List<OnlinePositionIndicator>();
    public List<PlayerTriggerBoxes> listOfPlayerTriggerBoxes = new List<PlayerTriggerBoxes>();
    public List<Transform> multiplayerBikeTransforms = new List<Transform>();
    public List<WeaponPickup> weaponPickups = new List<WeaponPickup>();
    public List<ResourcePickup> resourcePickups = new List<ResourcePickup>();
    public CurrentMode currentMode = CurrentMode.PRE_RACE;
    public bool thisComputerIsServer;
    public bool serverComputerIsHost;
    public bool localPlayerHasBeenSetUp;
    public bool clientHasNotBeenSetUpYetInThisScene = true;
    public bool teamsAreOn;
    public bool friendlyFireOn;
    public bool aboutToChangeScene;
    public bool limitCrashCamMinY;
    public bool hasJoinedRaceNonStatic;
    public bool showServerRebalancedTeamsPopup;
    public RoadData roadData;
    public PlayerBikeProfile customBikeProfile;
    public KickPlayerVoteInfo MyTeamKickPlayerVoteInfo = new KickPlayerVoteInfo();
    public int missionStartRoadNodeIndexForProgressBar;
    public int numberOfRoadNodesInProgressBar = 1;
    public Online_PopupMessageCanvas waitingForRaceStartMessageCanvas;
    public float timeOfSetupCheck;
    #endregion

    private const int MaxGUITextMessages = 6;
    private const float GUITextMessageDuration = 5f;
    private const float HitMatchWindow = 1f;
    private const float FarthestPossibleHit = 60f;
    private readonly List<Online_PopupMessageCanvas> guiTextMessages = new List<Online_PopupMessageCanvas>();
    private readonly Dictionary<MultiplayerTeam, KickPlayerVoteInfo> kickVotesOnServer = new Dictionary<MultiplayerTeam, KickPlayerVoteInfo>();
    private readonly Dictionary<MultiplayerActorController, List<TypeOfCheating>> cheatingInfo = new Dictionary<MultiplayerActorController, List<TypeOfCheating>>();
    private readonly List<HitReport> hitReports = new List<HitReport>();
    private int finishLineNodeIndex;
    private int numberOfPlayersWhoFinished;
    private float timeRaceStarted;
    private Coroutine raceLoop;

    #region MonoBehaviour
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            PDLogger.LogWarning(this, "A second OnlineMultiplayerController was ignored; there is one already.");
            Destroy(this);
            return;
        }
        Instance = this;
        onlineModeOn = true;
        hasJoinedRaceNonStatic = hasJoinedRace;
        foreach (string argument in System.Environment.GetCommandLineArgs())
        {
            if (argument == "-batchmode" || argument == "-nographics")
            {
                disableGraphicsForServer = true;
            }
        }
        if (NetworkServer.active)
        {
            // This computer runs the server of the scene (NetworkManager_Custom.Start says so only in the scene it starts
            // in); with a client of its own connected, it is the host.
            thisComputerIsServer = true;
            serverComputerIsHost = NetworkServer.localClientActive;
        }
        if (myCustomNetworkManagerScript == null)
        {
            myCustomNetworkManagerScript = FindObjectOfType<NetworkManager_Custom>();
        }
        if (myOnlineExperienceGainScript == null)
        {
            myOnlineExperienceGainScript = GetComponent<OnlineExperienceGain>();
        }
        if (myOnlineChatScript == null)
        {
            myOnlineChatScript = GetComponent<OnlineChat>();
        }
    }

    private void Update()
    {
        if (!onlineModeOn || !thisComputerIsServer)
        {
            return;
        }
        ExpireHitReports_server();
        if (currentMode == CurrentMode.DURING_RACE)
        {
            CheckForPlayersCrossingTheFinishLine_server();
        }
    }
    #endregion

    #region Static
    /// <summary>Leaves online mode: clears the flags of the last online session (the disconnect reasons stay for the main menu).</summary>
    public static void ResetOnlineMode()
    {
        onlineModeOn = false;
        hasJoinedRace = false;
        if (Instance != null)
        {
            Instance.currentMode = CurrentMode.PRE_RACE;
            Instance.localPlayerHasBeenSetUp = false;
            Instance.thisComputerIsServer = false;
            Instance.serverComputerIsHost = false;
            Instance.hasJoinedRaceNonStatic = false;
            Instance.ClearPlayerLists();
        }
    }

    /// <summary>Tears down every online actor on this computer before the scene changes.</summary>
    public static void TeardownActors_client()
    {
        if (Instance == null)
        {
            return;
        }
        foreach (RRActor actor in new List<RRActor>(Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.Values))
        {
            if (actor != null)
            {
                actor.RRTeardownParticipant();
            }
        }
        Instance.localPlayerHasBeenSetUp = false;
        Instance.ClearPlayerLists();
    }
    #endregion

    #region Players
    void ClearPlayerLists()
    {
        dictionaryOfPlayersAndTheirNetworkInstanceIDs.Clear();
        players.Clear();
        ParticipantsInTheRace.Clear();
        multiplayerBikeTransforms.Clear();
        listOfPlayersWhoHaveNotEnteredRaceYet.Clear();
        foreach (PlayerTriggerBoxes boxes in listOfPlayerTriggerBoxes)
        {
            if (boxes.leftTriggerBox != null) Destroy(boxes.leftTriggerBox);
            if (boxes.rightTriggerBox != null) Destroy(boxes.rightTriggerBox);
            if (boxes.enemyTriggerBox != null) Destroy(boxes.enemyTriggerBox);
        }
        listOfPlayerTriggerBoxes.Clear();
    }

    /// <summary>Registers an online actor (the local one or one driven over the network) on this computer, set up first on the bike and rider of its player's choices.</summary>
    public void SetUpOnlineActor_both(RRActor actor)
    {
        MultiplayerActorController controller = actor.GetComponent<MultiplayerActorController>();
        actor.myMultiplayerActorControllerScript = controller;
        NetworkInstanceId id = controller.netId;
        dictionaryOfPlayersAndTheirNetworkInstanceIDs[id] = actor;

        bool local = controller.isLocalPlayer;
        actor.multiplayerActorControl = local ? RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER : RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK;
        if (!actor.IsParticipantRRInitialized)
        {
            // Each online rider is a player; the one of this computer reads this computer's input, the others are driven over the network.
            var player = new RRPlayer { actor = actor, inputSource = local ? Manager<RROverseer>.Instance.persistentOnlineData.playerInputSource : InputSource.Writeable };
            SetupRiderForTeam(actor, controller.thisPlayersChoices.riderChoice, controller.myTeam, player);
            actor.motorcycleVariantsPrefabs = new RRBikeAttributes[] { Manager<RROverseer>.Instance.GarageData.MultiplayerBikes[Mathf.Clamp(controller.thisPlayersChoices.bikeChoice, 0, Manager<RROverseer>.Instance.GarageData.MultiplayerBikes.Count - 1)].BikePrefab };
            actor.ActorController.SetInputSource(player.inputSource);
            actor.RRInitializeParticipant(player);
            SetUpOnlinePlayer_both(player);
            controller.bikeScript = actor.Bike;
        }
        if (actor.AssociatedPlayer != null && !players.Contains(actor.AssociatedPlayer))
        {
            players.Add(actor.AssociatedPlayer);
        }
        if (!ParticipantsInTheRace.Contains(actor))
        {
            ParticipantsInTheRace.Add(actor);
        }
        if (actor.UnchangingElements != null && !multiplayerBikeTransforms.Contains(actor.UnchangingElements.transform))
        {
            multiplayerBikeTransforms.Add(actor.UnchangingElements.transform);
        }
        if (local)
        {
            localActorOnThisComputer = actor;
            localActorOnThisComputerMultiplayerActorControllerScript = controller;
            localPlayerHasBeenSetUp = true;
            clientHasNotBeenSetUpYetInThisScene = false;
            hasJoinedRace = hasJoinedRaceNonStatic = true;
            ToggleGUIPoints_client(teamsAreOn);
        }
        if (localPlayerHasBeenSetUp)
        {
            RecreateProgressBarIcons_client();
        }
    }

    /// <summary>
    /// Sets up the player of an online actor as RRPlayer.RRInitializePlayer does offline for the actor it makes: his health,
    /// stats, HUD and jump jets, the weapons chosen in the lobby; then, for the scene, his camera and listener (this computer's player alone).
    /// </summary>
    void SetUpOnlinePlayer_both(RRPlayer player)
    {
        RRActor actor = player.actor;
        player.health = (PlayerHealthTracker)actor.HealthTracker;
        player.health.RRInitializeHealthTracker(actor);
        player.stats = (PlayerStats)actor.actorStats;
        player.stats.RRInitialize(player);
        Canvas hudCanvas = Instantiate(actor.UnchangingElements.HUDcanvasPrefab);
        hudCanvas.transform.SetParent(actor.transform);
        player.rrHUD = hudCanvas.GetComponent<RRHUD>();
        player.rrHUD.RRInitializeHUD(player);
        player.hudCamera = new GameObject("HUDCamera").AddComponent<Camera>();
        player.hudCamera.transform.parent = actor.transform;
        hudCanvas.worldCamera = player.hudCamera;
        player.health.SetCurrentHealth(player.stats.currentMaxHealth);
        player.stats.CurrentNitro = player.stats.actualMaxNitro;
        player.cameraPivot = actor.UnchangingElements.myCameraPivot;
        if (actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
        {
            player.audioListener = actor.RiderAttributes.gameObject.AddComponent<AudioListener>();
            player.audioListener.enabled = false;
        }
        // Every online player has jump jets.
        actor.jumpJets = Instantiate(Manager<RROverseer>.Instance.GeneralData.JumpJetsPrefab);
        actor.jumpJets.SetupJumpJets(actor);
        actor.jumpJets.RRActuate();
        actor.UnchangingElements.myWeaponSelectScript.SetupStartingWeaponsForPlayerActor();
        player.RRInitializeForScene(cameraPrefabFromScene);
    }

    /// <summary>Gives the actor the rider of its chosen class in its team's colours, and that rider's helmet.</summary>
    public void SetupRiderForTeam(RRActor actor, int riderChoice, MultiplayerTeam team, RRPlayer player)
    {
        var riders = Manager<RROverseer>.Instance.GarageData.MultiplayerRiders;
        if (riders.Count == 0)
        {
            return;
        }
        GarageDataContainer.OnlineRiderAllTeams riderTeams = riders[Mathf.Clamp(riderChoice, 0, riders.Count - 1)];
        OnlineRider rider = team == MultiplayerTeam.BLUE_TEAM ? riderTeams.BlueRider : riderTeams.RedRider;
        actor.riderVariantsPrefabs = new RRRiderAttributes[] { rider.RiderPrefab };
        actor.helmetVariantsPrefabs = new Helmet[] { rider.HelmetPrefab };
        if (player != null)
        {
            player.riderPrefab = rider.RiderPrefab;
        }
    }

    public void CalculateNumberOfPlayersOnEachTeam(out int redTeamCount, out int blueTeamCount)
    {
        redTeamCount = 0;
        blueTeamCount = 0;
        foreach (MultiplayerActorController controller in PlayerControllers())
        {
            if (controller.myTeam == MultiplayerTeam.RED_TEAM) redTeamCount++;
            else if (controller.myTeam == MultiplayerTeam.BLUE_TEAM) blueTeamCount++;
        }
    }

    /// <summary>The start slot of a new player: the first slot of his team that no set-up team mate holds.</summary>
    public int GetStartingPositionForNewPlayer_server(MultiplayerTeam team)
    {
        Transform[] slots = team == MultiplayerTeam.BLUE_TEAM ? raceStartPositions.blueTeamStartPositions : raceStartPositions.redTeamStartPositions;
        int taken = 0;
        foreach (MultiplayerActorController controller in PlayerControllers())
        {
            if (controller.myTeam == team && controller.actorHasBeenSetup) taken++;
        }
        return slots.Length == 0 ? 0 : taken % slots.Length;
    }

    List<MultiplayerActorController> PlayerControllers()
    {
        var controllers = new List<MultiplayerActorController>();
        foreach (RRActor actor in dictionaryOfPlayersAndTheirNetworkInstanceIDs.Values)
        {
            if (actor != null && !actor.IsOnlineAI && actor.myMultiplayerActorControllerScript != null)
            {
                controllers.Add(actor.myMultiplayerActorControllerScript);
            }
        }
        return controllers;
    }

    public int GetRandomCamera()
    {
        int count = RRCameraManager.SceneCameraEntries.Count;
        return count == 0 ? 0 : Random.Range(0, count);
    }

    /// <summary>The index of the named weapon in the overseer's list of all weapons, which clients share.</summary>
    public ObscuredInt GetIndexOfWeaponForOnline(string weaponName)
    {
        var allWeapons = Manager<RROverseer>.Instance.GeneralData.AllWeapons;
        for (int i = 0; i < allWeapons.Count; i++)
        {
            if (allWeapons[i].WeaponName == weaponName)
            {
                return i;
            }
        }
        Debug.Log("couldn't find multiplayer weapon: " + weaponName);
        return 0;
    }
    #endregion

    #region Road and race
    /// <summary>Finds the race's start node on the scene's road and puts the finish line at the far end.</summary>
    public void SetUpOnlineRoad()
    {
        if (roadData == null || roadData.nodes == null || roadData.nodes.Length < 2)
        {
            return;
        }
        int startIndex = 0;
        if (raceStartPositions != null && raceStartPositions.raceStartPosition != null)
        {
            Vector3 start = raceStartPositions.raceStartPosition.position;
            float closest = float.MaxValue;
            for (int i = 0; i < roadData.nodes.Length; i++)
            {
                float distance = (roadData.nodes[i].position - start).sqrMagnitude;
                if (distance < closest)
                {
                    closest = distance;
                    startIndex = i;
                }
            }
        }
        missionStartRoadNodeIndexForProgressBar = startIndex;
        SetFinishLinePosition_server(4);
    }

    /// <summary>Moves the finish line to a quarter (1) up to all (4) of the road after the start.</summary>
    public void SetFinishLinePosition_server(int position)
    {
        if (roadData == null || roadData.nodes == null)
        {
            return;
        }
        int lastNode = roadData.nodes.Length - 2;
        int length = Mathf.Max(1, lastNode - missionStartRoadNodeIndexForProgressBar);
        numberOfRoadNodesInProgressBar = Mathf.Max(1, Mathf.RoundToInt(length * Mathf.Clamp(position, 1, 4) / 4f));
        finishLineNodeIndex = missionStartRoadNodeIndexForProgressBar + numberOfRoadNodesInProgressBar;
    }

    /// <summary>On the server: starts the race loop once the first player has entered an idle scene.</summary>
    public void StartRaceCountdownIfNeeded()
    {
        if (!thisComputerIsServer || raceLoop != null)
        {
            return;
        }
        if (currentMode == CurrentMode.PRE_RACE || currentMode == CurrentMode.GENERAL_GAMEPLAY)
        {
            raceLoop = StartCoroutine(RaceLoop_server());
        }
    }

    /// <summary>From the server console: sends everyone back to the start now.</summary>
    public void RestartRaceCoroutine()
    {
        if (raceLoop != null)
        {
            StopCoroutine(raceLoop);
        }
        raceLoop = StartCoroutine(RaceLoop_server());
    }

    /// <summary>The last player left the server: the round stops and waits for the next player.</summary>
    public void ResetRoundBecauseEveryoneLeft()
    {
        if (raceLoop != null)
        {
            StopCoroutine(raceLoop);
            raceLoop = null;
        }
        SetMode_server(CurrentMode.PRE_RACE);
        SetTimer_server(0);
        kickVotesOnServer.Clear();
        hitReports.Clear();
        if (myMultiplayerNetworkFunctionsScript != null)
        {
            myMultiplayerNetworkFunctionsScript.NetworksyncRedTeamRoundsWon = 0;
            myMultiplayerNetworkFunctionsScript.NetworksyncBlueTeamRoundsWon = 0;
        }
    }

    IEnumerator RaceLoop_server()
    {
        SetMode_server(CurrentMode.GET_READY);
        for (int second = secondsToGetReady; second > 0; second--)
        {
            SetTimer_server(second);
            yield return new WaitForSeconds(1f);
        }
        while (true)
        {
            SendEveryoneToTheStart_server();
            for (int second = secondsOfCountdown; second > 0; second--)
            {
                SetTimer_server(second);
                yield return new WaitForSeconds(1f);
            }
            SetTimer_server(0);
            SetMode_server(CurrentMode.DURING_RACE);
            timeRaceStarted = Time.time;
            numberOfPlayersWhoFinished = 0;
            myMultiplayerNetworkFunctionsScript.CallRpcStartRaceOnClientComputers();
            for (int second = secondsOfRace; second > 0 && currentMode == CurrentMode.DURING_RACE; second--)
            {
                SetTimer_server(second);
                yield return new WaitForSeconds(1f);
            }
            SetMode_server(CurrentMode.END_OF_RACE);
            MultiplayerTeam winner = CalculateTeamScores_server(true);
            myMultiplayerNetworkFunctionsScript.NetworksyncMatchTime = Mathf.RoundToInt(Time.time - timeRaceStarted);
            myMultiplayerNetworkFunctionsScript.CallRpcShowAnimatedRoundResults((int)winner);
            bool matchIsOver = myMultiplayerNetworkFunctionsScript.syncRedTeamRoundsWon >= numberOfRoundsToWinBeforeRaceRestarts
                || myMultiplayerNetworkFunctionsScript.syncBlueTeamRoundsWon >= numberOfRoundsToWinBeforeRaceRestarts;
            myMultiplayerNetworkFunctionsScript.CallRpcShowDefeatOrVictoryOnClients((int)winner, matchIsOver);
            for (int second = secondsOfResults; second > 0; second--)
            {
                SetTimer_server(second);
                yield return new WaitForSeconds(1f);
            }
            myMultiplayerNetworkFunctionsScript.CallRpcCloseResultsPopup();
            if (matchIsOver)
            {
                myMultiplayerNetworkFunctionsScript.CallRpcCloseMatchResultsGUI();
                raceLoop = null;
                myCustomNetworkManagerScript.ChangeScene();
                yield break;
            }
        }
    }

    void SetMode_server(CurrentMode mode)
    {
        currentMode = mode;
        if (myMultiplayerNetworkFunctionsScript != null)
        {
            myMultiplayerNetworkFunctionsScript.NetworksyncCurrentRaceMode = (int)mode;
        }
    }

    void SetTimer_server(int seconds)
    {
        if (myMultiplayerNetworkFunctionsScript != null)
        {
            myMultiplayerNetworkFunctionsScript.NetworksyncServerTimer = seconds;
        }
    }

    void SendEveryoneToTheStart_server()
    {
        SetMode_server(CurrentMode.START_OF_RACE);
        var slotsTaken = new Dictionary<MultiplayerTeam, int>();
        foreach (MultiplayerActorController controller in PlayerControllers())
        {
            if (controller.changeTeamAtEndOfRace)
            {
                controller.changeTeamAtEndOfRace = false;
                MultiplayerTeam newTeam = controller.myTeam == MultiplayerTeam.BLUE_TEAM ? MultiplayerTeam.RED_TEAM : MultiplayerTeam.BLUE_TEAM;
                controller.NetworksyncMyTeamInt = (int)newTeam;
                controller.CallRpcChangePlayerTeam((int)newTeam);
            }
            int slot;
            slotsTaken.TryGetValue(controller.myTeam, out slot);
            slotsTaken[controller.myTeam] = slot + 1;
            controller.NetworksyncFinishedRace = false;
            controller.NetworksyncRacePositionPoints = 0;
            controller.NetworksyncNumberOfKills = 0;
            controller.NetworksyncNumberOfSuicides = 0;
            controller.CallRpcSendPlayerToRaceStartPosition(slot);
        }
        CalculateTeamScores_server(false);
    }

    void CheckForPlayersCrossingTheFinishLine_server()
    {
        List<MultiplayerActorController> racers = PlayerControllers();
        bool everyoneFinished = racers.Count > 0;
        foreach (MultiplayerActorController controller in racers)
        {
            if (controller.syncFinishedRace)
            {
                continue;
            }
            if (controller.syncCurrentNode < finishLineNodeIndex)
            {
                everyoneFinished = false;
                continue;
            }
            numberOfPlayersWhoFinished++;
            float raceTime = Time.time - timeRaceStarted;
            int points = Mathf.Max(0, racers.Count - numberOfPlayersWhoFinished + 1);
            controller.NetworksyncFinishedRace = true;
            controller.NetworksyncRacePosition = numberOfPlayersWhoFinished - 1; // counted from 0, as the HUD and the place rewards read it
            controller.NetworksyncRacePositionPoints = points;
            controller.NetworksyncCumulativeRacePositionPoints = controller.syncCumulativeRacePositionPoints + points;
            controller.NetworksyncCumulativePoints = controller.syncCumulativePoints + points;
            if (controller.localPlayerOnlineStats != null)
            {
                controller.localPlayerOnlineStats.AddRaceFinish_server(numberOfPlayersWhoFinished, raceTime);
            }
            myMultiplayerNetworkFunctionsScript.CallRpcTellClientsPlayerCrossedTheFinishLine(controller.syncSteamUsername, (int)controller.myTeam,
                controller.netId, points, numberOfPlayersWhoFinished, raceTime);
            CalculateTeamScores_server(false);
        }
        if (everyoneFinished)
        {
            SetMode_server(CurrentMode.END_OF_RACE);
        }
    }

    /// <summary>Adds up the teams' points (kills and finishing places); at the end of a race the team ahead wins the round.</summary>
    public MultiplayerTeam CalculateTeamScores_server(bool raceIsOver)
    {
        int redKills = 0, blueKills = 0, redRace = 0, blueRace = 0, redPotential = 0, bluePotential = 0;
        List<MultiplayerActorController> racers = PlayerControllers();
        foreach (MultiplayerActorController controller in racers)
        {
            int kills = controller.syncNumberOfKills - controller.syncNumberOfSuicides;
            int potential = controller.syncFinishedRace ? 0 : Mathf.Max(0, racers.Count - controller.syncRacePosition);
            if (controller.myTeam == MultiplayerTeam.RED_TEAM)
            {
                redKills += kills;
                redRace += controller.syncRacePositionPoints;
                redPotential += potential;
            }
            else if (controller.myTeam == MultiplayerTeam.BLUE_TEAM)
            {
                blueKills += kills;
                blueRace += controller.syncRacePositionPoints;
                bluePotential += potential;
            }
        }
        MultiplayerNetworkFunctions functions = myMultiplayerNetworkFunctionsScript;
        if (functions == null)
        {
            return MultiplayerTeam.NO_TEAM;
        }
        functions.NetworksyncRedTeamKillPoints = redKills;
        functions.NetworksyncBlueTeamKillPoints = blueKills;
        functions.NetworksyncRedTeamRacePositionPoints = redRace;
        functions.NetworksyncBlueTeamRacePositionPoints = blueRace;
        functions.NetworksyncRedTeamEarnedPoints = redKills + redRace;
        functions.NetworksyncBlueTeamEarnedPoints = blueKills + blueRace;
        functions.NetworksyncRedTeamPotentialPointsFromRacePositions = redPotential;
        functions.NetworksyncBlueTeamPotentialPointsFromRacePositions = bluePotential;
        if (!raceIsOver)
        {
            return MultiplayerTeam.NO_TEAM;
        }
        MultiplayerTeam winner = MultiplayerTeam.NO_TEAM;
        if (redKills + redRace > blueKills + blueRace)
        {
            winner = MultiplayerTeam.RED_TEAM;
            functions.NetworksyncRedTeamRoundsWon = functions.syncRedTeamRoundsWon + 1;
        }
        else if (blueKills + blueRace > redKills + redRace)
        {
            winner = MultiplayerTeam.BLUE_TEAM;
            functions.NetworksyncBlueTeamRoundsWon = functions.syncBlueTeamRoundsWon + 1;
        }
        functions.NetworksyncLastRaceWinner = (int)winner;
        return winner;
    }

    /// <summary>A kill for this player: his and his team's score go up.</summary>
    public void AddToPlayerScore(MultiplayerActorController scorer)
    {
        scorer.NetworksyncNumberOfKills = scorer.syncNumberOfKills + 1;
        scorer.NetworksyncCumulativeNumberOfKills = scorer.syncCumulativeNumberOfKills + 1;
        scorer.NetworksyncCumulativePoints = scorer.syncCumulativePoints + 1;
        CalculateTeamScores_server(false);
    }
    #endregion

    #region Race on clients
    /// <summary>This computer's player was sent to the start: hold him there until the countdown ends.</summary>
    public void RestartRaceOnClientComputers_client()
    {
        currentMode = CurrentMode.START_OF_RACE;
        if (localActorOnThisComputer != null)
        {
            localActorOnThisComputer.ActorController.AllowInput = false;
        }
        if (GUIManager.MultiplayerMatchResultsMenu.isShowing)
        {
            GUIManager.MultiplayerMatchResultsMenu.HideMatchResultsMenu();
        }
        ToggleGUIPoints_client(teamsAreOn);
        UpdateTeamPointsOnHUD_client();
    }

    public void StartRace_client()
    {
        currentMode = CurrentMode.DURING_RACE;
        if (waitingForRaceStartMessageCanvas != null)
        {
            Destroy(waitingForRaceStartMessageCanvas.gameObject);
            waitingForRaceStartMessageCanvas = null;
        }
        if (localActorOnThisComputer != null)
        {
            localActorOnThisComputer.ActorController.AllowInput = true;
        }
    }

    public void TellClientsPlayerCrossedTheFinishLine_client(string playerThatCrossed, int playerTeam, NetworkInstanceId playerNetID, int racePositionPoints, int racePosition, float playerLapTime)
    {
        Color color = !teamsAreOn ? Color.white : (MultiplayerTeam)playerTeam == MultiplayerTeam.BLUE_TEAM ? blueTeamColor : redTeamColor;
        int seconds = Mathf.FloorToInt(playerLapTime);
        AddGUITextMessage_client(string.Format("{0} finished #{1} ({2}:{3:00}) +{4}", playerThatCrossed, racePosition, seconds / 60, seconds % 60, racePositionPoints), color);
        if (localPlayerHasBeenSetUp && localActorOnThisComputer.AssociatedPlayer != null)
        {
            localActorOnThisComputer.AssociatedPlayer.rrHUD.UpdateFinishedRacersNames();
        }
    }

    public void ShowRaceResults_client(bool animated)
    {
        if (!localPlayerHasBeenSetUp)
        {
            return;
        }
        CallBlurAndFreezeImageCoroutine();
        ShowDefeatOrVictory((MultiplayerTeam)myMultiplayerNetworkFunctionsScript.syncLastRaceWinner, animated);
    }

    public void ShowAnimatedRaceResults_client()
    {
        ShowRaceResults_client(true);
    }

    public void ShowAnimatedRoundResults_client(int teamThatWon)
    {
        if (!localPlayerHasBeenSetUp)
        {
            return;
        }
        UpdateTeamPointsOnHUD_client();
        string winner = (MultiplayerTeam)teamThatWon == MultiplayerTeam.NO_TEAM ? "Nobody" : (MultiplayerTeam)teamThatWon == MultiplayerTeam.BLUE_TEAM ? "Blue team" : "Red team";
        AddGUITextMessage_client(winner + " won the round", Color.white);
    }

    /// <summary>At the end of a match, the results menu shows victory or defeat for this computer's team.</summary>
    public void ShowDefeatOrVictory(MultiplayerTeam teamThatWon, bool roundIsOver)
    {
        if (!localPlayerHasBeenSetUp)
        {
            return;
        }
        bool won = teamThatWon != MultiplayerTeam.NO_TEAM && teamThatWon == localActorOnThisComputerMultiplayerActorControllerScript.myTeam;
        AddGUITextMessage_client(won ? "VICTORY" : "DEFEAT", won ? Color.green : Color.red);
        if (roundIsOver && !GUIManager.MultiplayerMatchResultsMenu.isShowing)
        {
            Manager<RROverseer>.Instance.SwitchFromGameplayModeToGuiMode();
            GUIManager.MultiplayerMatchResultsMenu.Show(null, teamThatWon);
        }
    }

    public void CallBlurAndFreezeImageCoroutine()
    {
        StartCoroutine(BlurAndFreezeImage());
    }

    IEnumerator BlurAndFreezeImage()
    {
        const float blurTime = 0.5f;
        GUIManager.GUICamera.StartBlurringGameView(blurTime);
        yield return new WaitForSeconds(blurTime);
        GUIManager.GUICamera.FreezeBlurredImage();
    }
    #endregion

    #region HUD
    /// <summary>Shows a line in the message list of this computer (arrivals, departures, kills); the oldest goes when it is full.</summary>
    public void AddGUITextMessage_client(string message, Color color)
    {
        Debug.Log(message);
        guiTextMessages.RemoveAll(m => m == null);
        if (guiTextMessages.Count >= MaxGUITextMessages)
        {
            Destroy(guiTextMessages[0].gameObject);
            guiTextMessages.RemoveAt(0);
        }
        for (int i = 0; i < guiTextMessages.Count; i++)
        {
            guiTextMessages[i].SetText(null, Vector3.up * (2 + guiTextMessages.Count - i));
        }
        guiTextMessages.Add(Online_PopupMessageCanvas.CreateNewPopup(Vector3.up * 2, null, message, color, GUITextMessageDuration, false, false, false));
    }

    public void ToggleGUIPoints_client(bool teamsOn)
    {
        RRHUD hud = LocalHUD();
        if (hud == null)
        {
            return;
        }
        hud.blueTeamPointsText.gameObject.SetActive(teamsOn);
        hud.redTeamPointsText.gameObject.SetActive(teamsOn);
        hud.blueTeamPointsBar.gameObject.SetActive(teamsOn);
        hud.redTeamPointsBar.gameObject.SetActive(teamsOn);
        hud.blueTeamPotentialPointsBar.gameObject.SetActive(teamsOn);
        hud.redTeamPotentialPointsBar.gameObject.SetActive(teamsOn);
        hud.blueTeamRoundsWonText.gameObject.SetActive(teamsOn);
        hud.redTeamRoundsWonText.gameObject.SetActive(teamsOn);
        if (teamsOn)
        {
            UpdateTeamPointsOnHUD_client();
        }
    }

    /// <summary>Writes the synced team scores, bars and rounds won onto this computer's HUD.</summary>
    public void UpdateTeamPointsOnHUD_client()
    {
        RRHUD hud = LocalHUD();
        MultiplayerNetworkFunctions functions = myMultiplayerNetworkFunctionsScript;
        if (hud == null || functions == null)
        {
            return;
        }
        int red = functions.syncRedTeamEarnedPoints, blue = functions.syncBlueTeamEarnedPoints;
        float most = Mathf.Max(1, Mathf.Max(red + functions.syncRedTeamPotentialPointsFromRacePositions, blue + functions.syncBlueTeamPotentialPointsFromRacePositions));
        hud.redTeamPointsText.text = red.ToString();
        hud.blueTeamPointsText.text = blue.ToString();
        hud.redTeamPointsBar.fillAmount = red / most;
        hud.blueTeamPointsBar.fillAmount = blue / most;
        hud.redTeamPotentialPointsBar.fillAmount = (red + functions.syncRedTeamPotentialPointsFromRacePositions) / most;
        hud.blueTeamPotentialPointsBar.fillAmount = (blue + functions.syncBlueTeamPotentialPointsFromRacePositions) / most;
        hud.redTeamRoundsWonText.text = functions.syncRedTeamRoundsWon.ToString();
        hud.blueTeamRoundsWonText.text = functions.syncBlueTeamRoundsWon.ToString();
        for (int i = 0; i < hud.RedTeamDots.Length; i++)
        {
            hud.RedTeamDots[i].enabled = i < functions.syncRedTeamRoundsWon;
        }
        for (int i = 0; i < hud.BlueTeamDots.Length; i++)
        {
            hud.BlueTeamDots[i].enabled = i < functions.syncBlueTeamRoundsWon;
        }
    }

    /// <summary>Rebuilds the progress bar icons of the other players (teams or colours changed).</summary>
    public void RecreateProgressBarIcons_client()
    {
        RRHUD hud = LocalHUD();
        if (hud == null)
        {
            return;
        }
        hud.DestroyExistingEnemyIconsOnProgressBarAndClearList();
        foreach (RRParticipant participant in ParticipantsInTheRace)
        {
            if (participant != null && participant.AssociatedPlayer != null && participant.AssociatedPlayer.actor != null)
            {
                hud.CreateNewMultiplayerEnemyIconForProgressBar(participant);
            }
        }
    }

    RRHUD LocalHUD()
    {
        if (!localPlayerHasBeenSetUp || localActorOnThisComputer == null || localActorOnThisComputer.AssociatedPlayer == null)
        {
            return null;
        }
        return localActorOnThisComputer.AssociatedPlayer.rrHUD;
    }
    #endregion

    #region Kick votes
    /// <summary>On the server: a player asked his team to kick a team mate; the team is asked to vote.</summary>
    public void StartKickPlayerVote_server(NetworkInstanceId playerToKickNetID, NetworkInstanceId playerCallingForKickNetID)
    {
        RRActor toKick, caller;
        if (!dictionaryOfPlayersAndTheirNetworkInstanceIDs.TryGetValue(playerToKickNetID, out toKick)
            || !dictionaryOfPlayersAndTheirNetworkInstanceIDs.TryGetValue(playerCallingForKickNetID, out caller))
        {
            return;
        }
        MultiplayerTeam team = toKick.myMultiplayerActorControllerScript.myTeam;
        if (caller.myMultiplayerActorControllerScript.myTeam != team || kickVotesOnServer.ContainsKey(team))
        {
            return;
        }
        int red, blue;
        CalculateNumberOfPlayersOnEachTeam(out red, out blue);
        int voters = (team == MultiplayerTeam.BLUE_TEAM ? blue : red) - 1;
        var vote = new KickPlayerVoteInfo
        {
            numberOfYesVotes = 1,
            totalVotesPossible = voters,
            votesNeededToBeKicked = voters / 2 + 1,
            playerToBeKicked = toKick.myMultiplayerActorControllerScript
        };
        kickVotesOnServer[team] = vote;
        myMultiplayerNetworkFunctionsScript.CallRpcTellClientsAboutNewVote(playerToKickNetID, playerCallingForKickNetID);
        CheckKickVote_server(team, vote);
    }

    /// <summary>On the server: counts a vote of a player on his team's running kick vote.</summary>
    public void HandleNewVoteForPlayerKick_server(bool votedYes, MultiplayerTeam team)
    {
        KickPlayerVoteInfo vote;
        if (!kickVotesOnServer.TryGetValue(team, out vote))
        {
            return;
        }
        if (votedYes) vote.numberOfYesVotes++;
        else vote.numberOfNoVotes++;
        myMultiplayerNetworkFunctionsScript.CallRpcTellClientsAboutVoteUpdate(votedYes, (int)team);
        CheckKickVote_server(team, vote);
    }

    void CheckKickVote_server(MultiplayerTeam team, KickPlayerVoteInfo vote)
    {
        bool kicked = vote.numberOfYesVotes >= vote.votesNeededToBeKicked;
        bool failed = vote.totalVotesPossible - vote.numberOfNoVotes < vote.votesNeededToBeKicked;
        if (!kicked && !failed && vote.numberOfYesVotes + vote.numberOfNoVotes < vote.totalVotesPossible)
        {
            return;
        }
        kickVotesOnServer.Remove(team);
        myMultiplayerNetworkFunctionsScript.CallRpcTellClientsVoteEnded();
        if (kicked && vote.playerToBeKicked != null)
        {
            Debug.Log("kicking " + vote.playerToBeKicked.syncSteamUsername + " because his team voted for it");
            vote.playerToBeKicked.CallRpcKickPlayer((int)ReasonsForKickByServer.FROM_VOTE);
        }
    }

    /// <summary>Shows this computer's player the vote on kicking a team mate.</summary>
    public void DisplayKickVoteGui()
    {
        MyTeamKickPlayerVoteInfo.votesNeededToBeKicked = MyTeamKickPlayerVoteInfo.totalVotesPossible / 2 + 1;
        RRHUD hud = LocalHUD();
        if (hud != null)
        {
            hud.ShowKickPlayerVote();
        }
    }
    #endregion

    #region Cheating and hits
    /// <summary>On the server: notes a sign of cheating by a player; while kicking for cheating is on, the player is told he was found cheating.</summary>
    public void AddCheatingInfo(MultiplayerActorController cheater, TypeOfCheating typeOfCheating)
    {
        List<TypeOfCheating> record;
        if (!cheatingInfo.TryGetValue(cheater, out record))
        {
            cheatingInfo[cheater] = record = new List<TypeOfCheating>();
        }
        record.Add(typeOfCheating);
        Debug.Log(cheater.syncSteamUsername + " cheating report #" + record.Count + ": " + typeOfCheating);
        if (myMultiplayerNetworkFunctionsScript != null && myMultiplayerNetworkFunctionsScript.syncKickPlayersForCheatingIsOn)
        {
            cheater.CallRpcKickPlayer((int)ReasonsForKickByServer.SERVER_FOUND_YOU_CHEATING);
        }
    }

    /// <summary>On the server: a hit from farther than any weapon reaches is logged as suspicious.</summary>
    public bool EnsurePlayerIsCloseEnoughToHitTheOtherPlayerAndIsNotCheating(MultiplayerActorController hitter, MultiplayerActorController playerWhoWasHit)
    {
        if (hitter == null || playerWhoWasHit == null)
        {
            return false;
        }
        float distance = Vector3.Distance(ServerPosition(hitter), ServerPosition(playerWhoWasHit));
        if (distance > FarthestPossibleHit)
        {
            Debug.Log(hitter.syncSteamUsername + " hit " + playerWhoWasHit.syncSteamUsername + " from " + distance + "m away");
            return false;
        }
        return true;
    }

    Vector3 ServerPosition(MultiplayerActorController controller)
    {
        Player_SyncPosition sync = controller.myPlayer_SyncPositionScript;
        if (controller.isLocalPlayer || sync == null || sync.enemyBikePositionTriggerBoxRigidbody == null)
        {
            return controller.transform.position;
        }
        return sync.enemyBikePositionTriggerBoxRigidbody.position;
    }

    /// <summary>
    /// On the server: a hit is reported by the hitter's computer and by the hit player's computer. When both reports
    /// come, a hit that knocks off is carried out; when only the hitter's comes, the hit player's computer is told it
    /// missed a hit.
    /// </summary>
    public void CheckForMatchesFromPlayerHits_server(NetworkInstanceId playerWhoHit, NetworkInstanceId playerWhoWasHit, NetworkInstanceId playerWhosComputerThisHappenedOn,
        bool didThisHitKillThePlayer, bool wouldThisHitKnockThePlayerOffIfMatch, string weaponName)
    {
        for (int i = 0; i < hitReports.Count; i++)
        {
            HitReport report = hitReports[i];
            if (!report.hitter.Equals(playerWhoHit) || !report.hit.Equals(playerWhoWasHit) || report.reportedBy.Equals(playerWhosComputerThisHappenedOn))
            {
                continue;
            }
            hitReports.RemoveAt(i);
            bool knockOff = playerWhosComputerThisHappenedOn.Equals(playerWhoWasHit) ? wouldThisHitKnockThePlayerOffIfMatch : report.knockOff;
            bool killed = didThisHitKillThePlayer || report.killed;
            RRActor hitActor;
            if (knockOff && !killed && dictionaryOfPlayersAndTheirNetworkInstanceIDs.TryGetValue(playerWhoWasHit, out hitActor))
            {
                hitActor.myMultiplayerActorControllerScript.CallRpcKnockThisPlayerOffBikeAfterHit(playerWhoHit);
            }
            return;
        }
        hitReports.Add(new HitReport
        {
            hitter = playerWhoHit, hit = playerWhoWasHit, reportedBy = playerWhosComputerThisHappenedOn,
            killed = didThisHitKillThePlayer, knockOff = wouldThisHitKnockThePlayerOffIfMatch, time = Time.time
        });
    }

    void ExpireHitReports_server()
    {
        for (int i = hitReports.Count - 1; i >= 0; i--)
        {
            HitReport report = hitReports[i];
            if (Time.time - report.time < HitMatchWindow)
            {
                continue;
            }
            hitReports.RemoveAt(i);
            RRActor hitActor;
            if (report.reportedBy.Equals(report.hitter) && dictionaryOfPlayersAndTheirNetworkInstanceIDs.TryGetValue(report.hit, out hitActor) && hitActor != null)
            {
                hitActor.myMultiplayerActorControllerScript.CallRpcInformClientOfHitMismatch();
            }
        }
    }
    #endregion

    #region Leaving
    /// <summary>Leaves the online game on purpose: stops this computer's host or client.</summary>
    public void DisconnectFromServer()
    {
        if (localActorOnThisComputerMultiplayerActorControllerScript != null && !thisComputerIsServer)
        {
            localActorOnThisComputerMultiplayerActorControllerScript.CallCmdTellServerIAmDisconnecting(Steamworks.SteamUser.GetSteamID().m_SteamID);
        }
        if (myCustomNetworkManagerScript == null)
        {
            ShutdownMultiplayer_client();
            return;
        }
        if (thisComputerIsServer && serverComputerIsHost)
        {
            myCustomNetworkManagerScript.StopHost();
            thisComputerIsServer = false; // its server stopped: the main menu's scene starts as on any client
            ShutdownMultiplayer_client();
        }
        else if (thisComputerIsServer)
        {
            myCustomNetworkManagerScript.StopServer();
        }
        else
        {
            myCustomNetworkManagerScript.StopClient();
            ShutdownMultiplayer_client();
        }
    }

    /// <summary>This computer left the online game (on purpose or not): tears it down and returns to the main menu.</summary>
    public void ShutdownMultiplayer_client()
    {
        if (!playerWasDisconnectedIntentionally && !wasJustKickedFromOnlineGame)
        {
            justPingedOutOfOnlineGame = true;
        }
        comingFromOnlineGame = true;
        aboutToChangeScene = true;
        TeardownActors_client();
        OnlineAiBikeController.ClearAllInstancesOfOnlineAiBikeController();
        RROverseer overseer = Manager<RROverseer>.Instance;
        overseer.AttemptRRTeardownForSceneMultiplayer();
        Manager<RRSpawnPool>.Instance.RRTeardownForPlaythrough();
        if (!RROverseer.IsGUIModeActive)
        {
            overseer.SwitchFromGameplayModeToGuiMode();
        }
        overseer.persistentOnlineData.playerChoseInputSource = false;
        overseer.GoToSceneSync(RRScene.MainMenu, LoadingScreen.HintType.Random, false, () => ResetOnlineMode());
    }
    #endregion
}
