/*
 * Runs the game's UNet networking as a dedicated server, host or client, and ties it to Steam game
 * servers and Steam lobbies. On a server, Start reads ports and a server name from the command
 * line or fixed defaults, registers a Steam game server, starts UNet, seeds the scene rotation and
 * can attach a console that turns typed commands into server actions. On a client, Start or Update
 * connects to an address from a lobby invite, from the online controller or from debug fields, and
 * Update keeps retrying Ready and AddPlayer until a local actor exists. Static fields carry state
 * across scene changes: ports, the played-scene list and whether the server has already changed
 * scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Steamworks;
using System;
using Windows;
using Newtonsoft.Json;
using System.IO;
using BradaNo.Tools;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Runtime;

public class NetworkManager_Custom : NetworkManager {

	/// <summary>
	/// Becomes true only after InitializeSteamworksServer succeeds; Update sends the player count
	/// to Steam only while it is set.
	/// </summary>
	public static bool usingSteamServer = false;
	/// <summary>
	/// Static, so the game port parsed at first start is still known after ServerChangeScene, when
	/// Start runs with serverHasChangedScenes set and skips the parsing.
	/// </summary>
	public static string portNumber;

	public string steamPort;
	public string queryPort;
	public string serverName;
	/// <summary>
	/// Holds the result of the last GetCurrentNumberOfPlayers call; the status output and the
	/// periodic log print this cached value.
	/// </summary>
	int count;

	ConsoleWindow console;
	ConsoleInput input;

	string strInput;
	/// <summary>
	/// Latched: once copied as true from the controller it stays true for the rest of the process.
	/// </summary>
	private static bool enableServerConsole = false;

	public static bool serverHasChangedScenes = false;

	public static bool haveWarmedUpAllScenes = false;
	/// <summary>
	/// Indices into the list from GetListOfScenesWithoutRainbowRoad, not scene names, so they stay
	/// valid only while that list keeps the same order.
	/// </summary>
	private static List<int> scenesAlreadyPlayed = new List<int>();

	bool comingFromInvite = false;

	public static string ipToUse;
	public static int portToUse;

	public string debug_ipForTesting;
	public int debug_portForTesting;
	[SerializeField]private bool thisComputerIsServer;
	public bool thisComputerIsHost;
	public bool serverComputerIsHost;
	private CSteamID lobbyFromCmd;

	public bool debugComingFromTestScene = false;

	bool haveSuccessfullyEnteredLobby = false;

	/// <summary>
	/// Set by OnClientConnect; CallAddPlayer_client, CallSetClientReady_client and GiveHostPlayer
	/// all act on it, so they need a connection to exist first.
	/// </summary>
	public static NetworkConnection clientConnection;

	/// <summary>
	/// Seconds between player-count updates sent to Steam.
	/// </summary>
	private float howOftenWeUpdateSteamworksPlayerCount = 5f;

	private Lobby m_CurrentLobby;
	private EChatRoomEnterResponse m_LobbyEnterResponse;
	private CallResult<LobbyEnter_t> m_LobbyEnterCallResult;
	private Callback<LobbyEnter_t> m_LobbyEnter;
	private Callback<LobbyInvite_t> m_LobbyInvite;
	/// <summary>
	/// Time.time of the last player-count update; 0 at start, so the first update can go out about
	/// five seconds in.
	/// </summary>
	private float lastSteamworksUpdate;
	private CallResult<LobbyEnter_t> OnLobbyEnterCallResult;
	private static Action cbr;


	void Start()
	{
		// Both console objects are created on every start, but input is only pumped in Update when
		// the server is active and the console is enabled.
		console = new ConsoleWindow();
		input = new ConsoleInput();

		// In the editor, warm-up is treated as done, so the player-count report is gated only by
		// usingSteamServer.
		if (Application.isEditor) {
			haveWarmedUpAllScenes = true;
		}

		if (NetworkServer.active ) {
			OnlineMultiplayerController.Instance.thisComputerIsServer = true;
			Debug.Log ("NetworkServer is active and " + networkPort);
		}

		string[] arguments = Environment.GetCommandLineArgs ();

		if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.thisComputerIsServer) {

			// Command-line layout expected here: index 3 game port, 4 Steam port, 5 query port, 6
			// server name; at least seven arguments are needed to read index 6.
			if (arguments.Length >= 7 && OnlineMultiplayerController.disableGraphicsForServer && !serverHasChangedScenes) {
				portNumber = arguments [3];
				steamPort = arguments [4];
				queryPort = arguments [5];
				serverName = arguments [6];

				InitializeSteamworksServer (portNumber, steamPort, queryPort, serverName);
				Debug.Log ("hit arguments part");
			}
			else if (OnlineMultiplayerController.disableGraphicsForServer && !serverHasChangedScenes) {
				portNumber = "7777";
				steamPort = "8790";
				queryPort = "27071";
				serverName = "Hard-Coded Server Name 5";
				Debug.Log ("hit this part");

				InitializeSteamworksServer (portNumber, steamPort, queryPort, serverName);
			} 
			else if (!serverHasChangedScenes) {
				// A server that is not headless gets a fixed game port here, used for the console
				// title; it registers no Steam server.
				portNumber = "1111";
			}
				
			thisComputerIsServer = true;

			// Seeds the rotation once with the active scene's index so ChangeScene does not pick
			// the scene already running; if the name is not found, index 0 is recorded.
			if (scenesAlreadyPlayed.Count == 0) {
				List<RRScene> scenes = GetListOfScenesWithoutRainbowRoad ();

				int indexOfSceneToAdd = 0;

				for (int i = 0; i < scenes.Count; i++) {
					if (SceneManager.GetActiveScene ().name == scenes [i].GetName ()) {
						indexOfSceneToAdd = i;
						break;
					}
				}

				scenesAlreadyPlayed.Add (indexOfSceneToAdd);
			}

			if (!enableServerConsole) {
				enableServerConsole = OnlineMultiplayerController.Instance.enableServerConsole;
			}

			if (enableServerConsole) {
				// Keeps this object alive across scene loads so the console and its input hook
				// survive ServerChangeScene.
				DontDestroyOnLoad(gameObject);

				if (!serverHasChangedScenes) {
					console.Initialize();
				}
				console.SetTitle("Road Redemption Server Console " + portNumber + " " + serverName);
				input.OnInputText += OnInputText;
				Application.logMessageReceived += HandleLog;

				// After a scene change the log handler just added is removed again and
				// serverHasChangedScenes is cleared through RemoveHandleLog.
				if (serverHasChangedScenes) {
					RemoveHandleLog ();
				}
				Debug.Log("Console Started");
				Debug.Log(portNumber);
				Debug.Log("Ports=  " + steamPort + " " + queryPort);
			}
		}

		if (!thisComputerIsServer && !NetworkClient.active) {
			//coming from the steam invite
			if (arguments.Length > 2 && arguments [1].Contains ("+connect_lobby")) {

				comingFromInvite = true;
			}

			if (comingFromInvite|| MainMenuFindServerPopup.recievedSteamInvite) {
				MainMenuFindServerPopup.recievedSteamInvite = false;
				if (comingFromInvite) {
				Debug.Log ("Steam Invite accepted from outside game " + arguments [2]);
				Debug.Log ("In a lobby");


				// ulong.Parse throws if index 2 is not a plain unsigned number.
				ulong lobbyValue = ulong.Parse (arguments [2]);

				lobbyFromCmd = new CSteamID (lobbyValue);
				SteamAPICall_t joinLobbyCall = SteamMatchmaking.JoinLobby (lobbyFromCmd);

				Debug.Log ("Testing Lobby Data Retrieval2 ipAddress: " + SteamMatchmaking.GetLobbyData (lobbyFromCmd, "port"));

				// OnLobbyEnterCallResult was created in OnEnable, which Unity runs before Start,
				// so the call result exists here.
				OnLobbyEnterCallResult.Set(joinLobbyCall);

				Debug.Log ("Testing Lobby Data Retrieval3 ipAddress: " + SteamMatchmaking.GetLobbyData (lobbyFromCmd, "ipAddress"));
				}
			}

			else if(OnlineMultiplayerController.onlineModeOn){
				//coming from online game
				networkPort = OnlineMultiplayerController.Instance.port;
				Debug.Log("Connecting to port " + networkPort);

				networkAddress = OnlineMultiplayerController.Instance.ipAddress;

				ConnectionConfig config = SetUpNetworkConfig ();

				StartClient(null, config);
			}
			else if (debugComingFromTestScene) {
				networkPort = debug_portForTesting;
				Debug.Log("Connecting to port " + networkPort);

				networkAddress = debug_ipForTesting;

				ConnectionConfig config = SetUpNetworkConfig ();

				StartClient(null, config);
			}
		}

	}

	void Update()
	{

		if(!OnlineMultiplayerController.onlineModeOn){
			// Lobby data can be empty right after JoinLobby; this polls each frame until the
			// "ipAddress" key has a value, then connects once. The "port" value must parse as an
			// int or int.Parse throws.
			if (!haveSuccessfullyEnteredLobby &&  comingFromInvite && SteamMatchmaking.GetLobbyData(lobbyFromCmd, "ipAddress") != string.Empty) {
				Debug.Log ("Testing Lobby Data Retrieval ipAddress: " + SteamMatchmaking.GetLobbyData(lobbyFromCmd, "ipAddress"));
				networkAddress = SteamMatchmaking.GetLobbyData(lobbyFromCmd, "ipAddress");
				networkPort = int.Parse(SteamMatchmaking.GetLobbyData(lobbyFromCmd, "port"));
				ConnectionConfig config = SetUpNetworkConfig();
				StartClient(null, config);
				haveSuccessfullyEnteredLobby = true;
			}

			// Everything below applies only in online mode.
			return;
		}

		// Runs on pure clients and on the host's own client until the local player is fully set up
		// in this scene.
		if (OnlineMultiplayerController.onlineModeOn &&
		    OnlineMultiplayerController.Instance.clientHasNotBeenSetUpYetInThisScene &&
		    (!OnlineMultiplayerController.Instance.thisComputerIsServer || OnlineMultiplayerController.Instance.serverComputerIsHost)) {
			
			if (!ClientScene.ready) {
				// Retries at most once every 2 seconds: both Call* methods reset timeOfSetupCheck,
				// so a retry at time 10 means the next cannot happen before time 12.
				if (Time.time - OnlineMultiplayerController.Instance.timeOfSetupCheck > 2) {
					CallSetClientReady_client ();

					Debug.Log ("client is not ready!!");
				}
			} 
			else if (OnlineMultiplayerController.Instance.localActorOnThisComputer == null) {
				if (Time.time - OnlineMultiplayerController.Instance.timeOfSetupCheck > 2) {
					CallAddPlayer_client ();

					Debug.Log ("client is ready but no player!!");
				}
			} else { //the situation is perfect set up hasn't been hung up for some reason. stop trying to set stuff up
				OnlineMultiplayerController.Instance.clientHasNotBeenSetUpYetInThisScene = false;
			}
		}

		// Forced back to normal speed every frame while online.
		Time.timeScale = 1;

		//testment of player count
		if (Time.time - howOftenWeUpdateSteamworksPlayerCount > lastSteamworksUpdate
		    && haveWarmedUpAllScenes
		    && usingSteamServer) {

			int playerCount = GetCurrentNumberOfPlayers ();
			Debug.Log ("telling steam number of players is " + playerCount);
			// The player count is published as the game description text, the same field that
			// starts at "-1".
			SteamGameServer.SetGameDescription (playerCount.ToString());

			lastSteamworksUpdate = Time.time;
		}

		if (NetworkServer.active && enableServerConsole)
			input.Update();

		// Prints a status block once every million frames.
		if (Time.frameCount % 1000000 == 0)
		{
			Debug.Log(Network.TestConnection());
			Debug.Log("Frames " + Time.frameCount + " Players "
				+ count + " Server Name " + serverName + " GamePort " + portNumber);
			Debug.Log("You can enter any command.");
		}
	}

	/// <summary>
	/// Prepares garage and spawn pool for online play before connecting, and stores the address in
	/// the static ipToUse/portToUse as well as on the manager.
	/// </summary>
	public void ConnectToServerFromMainMenu(string ip, int port){

		BradaNo.Tools.Manager<RROverseer>.Instance.GarageData.ReconcileOnlineBikeList ();
		BradaNo.Tools.Manager<RRSpawnPool>.Instance.RRInitializeForPlaythrough ();

		MainMenuFindServerPopup.recievedSteamInvite = false;

		networkAddress = ip;
		Debug.Log ("Connecting to ip " + ip);

		networkPort = port;
		Debug.Log ("Connecting to port " + port);

		ipToUse = ip;
		Debug.Log (ipToUse);

		portToUse = port;
		Debug.Log (portToUse);

		ConnectionConfig config = SetUpNetworkConfig ();

		StartClient (null, config);
	}

	void OnDestroy()
	{
		try {
			
		}
		catch (ArgumentNullException ex) {
			Debug.Log (ex.ToString () + " However, this is probably okay because this user just disconnected from the game.");
		}
	}

	public override void OnClientConnect(NetworkConnection conn)
	{
		// Kept so later Ready and AddPlayer calls target this connection.
		clientConnection = conn;
	}

	public override void OnClientDisconnect(NetworkConnection conn)
	{
		// Only a pure client reacts; on a host the server side is still running and nothing below
		// happens. The base call runs in both cases.
		if (!NetworkServer.active) {

			if (OnlineMultiplayerController.onlineModeOn) {
				OnlineMultiplayerController.Instance.ShutdownMultiplayer_client();
			}

			else {
				BradaNo.Tools.Manager<RROverseer>.Instance.AttemptRRTeardownForSceneMultiplayer();
				BradaNo.Tools.Manager<RRSpawnPool>.Instance.RRTeardownForPlaythrough();

				if (!RROverseer.IsGUIModeActive) {
					BradaNo.Tools.Manager<RROverseer>.Instance.SwitchFromGameplayModeToGuiMode ();
				}

				OnlineMultiplayerController.comingFromOnlineGame = true;

				//clean up before going to the main menu, should help with input switching showing
				BradaNo.Tools.Manager<RROverseer>.Instance.persistentOnlineData.playerChoseInputSource = false;

				// The online-mode reset runs in the callback, after the main menu has loaded.
				BradaNo.Tools.Manager<RROverseer>.Instance.GoToSceneSync (RRScene.MainMenu, LoadingScreen.HintType.Random, false, () => 
					{
						OnlineMultiplayerController.ResetOnlineMode();
					});
			}


		}

		base.OnClientDisconnect (conn);
	}

	public override void OnClientNotReady (NetworkConnection conn)
	{
		base.OnClientNotReady (conn);

		// On a pure client, drops AI bike controllers and the local actor references, and marks
		// the local player as not set up.
		if (!NetworkServer.active) {
			OnlineAiBikeController.ClearAllInstancesOfOnlineAiBikeController ();
			OnlineMultiplayerController.Instance.localActorOnThisComputer = null;
			OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript = null;
			OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp = false;
		}
	}

	public void CallAddPlayer_client(){
		OnlineMultiplayerController.Instance.timeOfSetupCheck = Time.time;
		// Player controller id 0 is the single local player on this connection.
		ClientScene.AddPlayer (clientConnection, 0); //the short is the player id thaat gets passed to the server
	}

	public void CallSetClientReady_client(){
		OnlineMultiplayerController.Instance.timeOfSetupCheck = Time.time;
		ClientScene.Ready(clientConnection);
	}

	public override void OnStartClient(NetworkClient client)
	{
		base.OnStartClient (client);

		// Routes message type 34 to OnError, which logs its contents.
		client.RegisterHandler (34 /*NetworkManagerHUD.MsgKicked*/, OnError);
	}

	public void OnError(NetworkMessage netMsg){
		NetworkReader reader = netMsg.reader;

		byte[] bytes = reader.ReadBytes (2);
		// Reads a little-endian 16-bit value: bytes 0x22, 0x00 give 0x0022 = 34.
		short firstMessageType = (short) ((bytes [1] << 8) + bytes [0]);

		Debug.Log (firstMessageType);

		byte[] bytes2 = reader.ReadBytes (2);
		short secondMessageType = (short) ((bytes2 [1] << 8) + bytes2 [0]);

		Debug.Log (secondMessageType);

		// Every remaining field is read as a string until the reader is exhausted.
		while (reader.Position < reader.Length) {
			Debug.Log (reader.ReadString ());
		}
	}

	public void SetClientConnectionToNotReady(NetworkConnection conn){
		NetworkServer.SetClientNotReady (conn);
	}



	/// <summary>
	/// Unsubscribes the console log sink and clears serverHasChangedScenes, so the next Start takes
	/// the first-start branches again.
	/// </summary>
	public void RemoveHandleLog(){
		try{
		Application.logMessageReceived -= HandleLog;

		serverHasChangedScenes = false;
		}catch (System.IO.IOException exception) {
			Debug.Log ("Gotcha! HandleLog was caught!" + exception);
		}
	}

	/// <summary>
	/// Returns gameplay scenes minus FullSpectrumHighway, in the same order on every call;
	/// scenesAlreadyPlayed relies on this stable order.
	/// </summary>
	List<RRScene> GetListOfScenesWithoutRainbowRoad(){
		ReadOnlyCollection<RRScene> scenes = RRSceneExtensions.GameplayScenes;

		List<RRScene> tempListOfScenesWithoutRainbowRoad = new List<RRScene> ();

		for (int i = 0; i < scenes.Count; i++) {
			if (scenes [i] == RRScene.FullSpectrumHighway) {
				continue;
			}

			tempListOfScenesWithoutRainbowRoad.Add (scenes [i]);
		}

		return tempListOfScenesWithoutRainbowRoad;
	}

	public void ChangeScene()
	{
		List<RRScene> scenes = GetListOfScenesWithoutRainbowRoad ();
			
		int randomScene = -1;

		// Once every scene has been played, the oldest half (rounded down) is forgotten: with 7
		// scenes, 3 entries are removed, 4 stay excluded and the pick is among the other 3.
		if (scenesAlreadyPlayed.Count == scenes.Count) {
			haveWarmedUpAllScenes = true;
			Debug.Log ("have warmed up all the scenes!");
			scenesAlreadyPlayed.RemoveRange (0, scenesAlreadyPlayed.Count / 2);
		}

		bool lookingForNewScene = true;

		// Draws random indices until one is not in the recent list; it needs at least one scene
		// outside that list.
		while (lookingForNewScene) {
			randomScene = UnityEngine.Random.Range (0, scenes.Count);

			if (!scenesAlreadyPlayed.Contains (randomScene)) {
				lookingForNewScene = false;
			}
		}


		string myScene = scenes [randomScene].GetName ();
			
		scenesAlreadyPlayed.Add (randomScene);

		//network destroy traffic manager before switching

		if (OnlineRRTrafficManager.Instance != null) {
			
			// The traffic manager is destroyed through the network so clients drop it too before
			// the scene switch.
			NetworkServer.Destroy (OnlineRRTrafficManager.Instance.gameObject);
		}

		// Clients are told to prepare first; the switch itself waits 2 seconds in the coroutine.
		OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.CallRpcGetClientsReadyToChangeScene ();

		StartCoroutine (ChangeSceneAfterEnoughTimeHasPassed (myScene));
		// Makes the next Start skip port parsing, Steam registration and console initialization.
		serverHasChangedScenes = true;
	}

	IEnumerator ChangeSceneAfterEnoughTimeHasPassed(string sceneToChangeTo){
		yield return new WaitForSeconds (2f);

		Debug.Log ("changing scene to: " + sceneToChangeTo);

		// The network functions object is unspawned before ServerChangeScene.
		NetworkServer.UnSpawn (OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.gameObject);
		ServerChangeScene (sceneToChangeTo);
	}

	public override void OnServerSceneChanged(string sceneName)
	{
		// Once the new scene has loaded on the server, its scene network objects are spawned.
		base.OnServerSceneChanged (sceneName);

		//put spawn objects here, not in the on start server unity function
		NetworkServer.SpawnObjects();
	}

	public override void OnStartHost()
	{
		base.OnStartHost ();

		// The host's player is added a short moment later, using clientConnection set by
		// OnClientConnect.
		StartCoroutine(GiveHostPlayer());
	}

	IEnumerator GiveHostPlayer(){
		yield return new WaitForSeconds (0.04f);

		ClientScene.AddPlayer (clientConnection, 0);

		BradaNo.Tools.Manager<RROverseer>.Instance.StartSetupGUIAfterOnlineSceneChangeCoroutine ();
	}

	public override void OnStartServer()
	{
		base.OnStartServer ();
	}

	public override void OnServerDisconnect(NetworkConnection conn)
	{
		//delete info thats stored for player
		//use network instance id to figure out who just left
		if (conn.playerControllers.Count > 0) {
			// Players are identified by the netId of the connection's first player controller;
			// connections with no player skip straight to the count check.
			NetworkInstanceId netId = conn.playerControllers [0].unetView.netId;

			if (OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey (netId)) {
				RRActor playerActor = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs [netId];

				// The actor can already be destroyed; then only the dictionary entry is removed,
				// the empty-server reset is checked and the method returns early.
				if (playerActor == null) {
					OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.Remove (netId);
					if (GetCurrentNumberOfPlayers () == 0) {
						OnlineMultiplayerController.Instance.ResetRoundBecauseEveryoneLeft ();
					}
					base.OnServerDisconnect(conn);
					return;
				}

				//remove from dictionary
				OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.Remove (netId);

				//remove from participant lists
				OnlineMultiplayerController.Instance.ParticipantsInTheRace.Remove (playerActor);
				OnlineMultiplayerController.Instance.players.Remove (playerActor.AssociatedPlayer);

				if (OnlineMultiplayerController.Instance.multiplayerBikeTransforms.Contains (playerActor.UnchangingElements.transform)) {
					OnlineMultiplayerController.Instance.multiplayerBikeTransforms.Remove (playerActor.UnchangingElements.transform);
				}

				//delete in-game objects for player
				for (int i = 0; i < OnlineMultiplayerController.Instance.listOfPlayerTriggerBoxes.Count; i++) {
					OnlineMultiplayerController.PlayerTriggerBoxes playersBoxes = OnlineMultiplayerController.Instance.listOfPlayerTriggerBoxes [i];

					if (playersBoxes.playerActorScript == playerActor) {
						if (playersBoxes.leftTriggerBox != null) {
							Destroy (playersBoxes.leftTriggerBox);
						}

						if (playersBoxes.rightTriggerBox != null) {
							Destroy (playersBoxes.rightTriggerBox);
						}

						if (playersBoxes.enemyTriggerBox != null) {
							Destroy (playersBoxes.enemyTriggerBox);
						}

						OnlineMultiplayerController.Instance.listOfPlayerTriggerBoxes.RemoveAt (i);

						break;
					}
				}


				// Every position indicator whose actor matches is destroyed.
				for (int i = 0; i < OnlineMultiplayerController.Instance.listOfOnlinePositionIndicators.Count; i++) {
					if (OnlineMultiplayerController.Instance.listOfOnlinePositionIndicators [i].thisIndicatorsActor == playerActor) {
						Destroy (OnlineMultiplayerController.Instance.listOfOnlinePositionIndicators [i].gameObject);
					}
				}

				// Clients are told by netId to drop the leaving player from their own lists.
				OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.CallRpcRemoveClientFromListsOnDisconnect (netId);

				Debug.Log (playerActor.myMultiplayerActorControllerScript.syncSteamUsername + ", net id: " + netId + " has left the game.");
			}




	}

		// If no connections remain, the round is reset.
		int playerCount = GetCurrentNumberOfPlayers ();
		if (playerCount == 0) {
			OnlineMultiplayerController.Instance.ResetRoundBecauseEveryoneLeft ();
		}

		base.OnServerDisconnect(conn);
	}

	public override void OnClientSceneChanged(NetworkConnection conn) 	{
	}

	/// <summary>
	/// Counts non-null entries in NetworkServer.connections, which can hold null slots, and caches
	/// the result in count.
	/// </summary>
	public int GetCurrentNumberOfPlayers(){
		count = 0;

		foreach (NetworkConnection localConnection in UnityEngine.Networking.NetworkServer.connections)
		{
			if (localConnection != null) {
				count++;
			}
		}

		return count;
	}

	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
	{
		base.OnServerAddPlayer(conn, playerControllerId);

		int playerCount = GetCurrentNumberOfPlayers ();

		Debug.Log (conn.connectionId + " network connection just joined. " + playerCount + " players in game.");

		// The player is added by the base call first; if that makes more than 10, this connection
		// is dropped again.
		if (playerCount > 10) {
			Debug.Log ("too many people in serveralready. there are " + playerCount + " in, including the new person");
			conn.Disconnect ();

			return;
		}

		if (usingSteamServer) {
			Debug.Log ("SteamGameServerID " + SteamGameServer.GetSteamID ());
		}
	}

	public override void OnStopClient()
	{
		base.OnStopClient ();
	}

	/// <summary>
	/// Marks this machine as host on both this manager and the controller, then starts server and
	/// local client together.
	/// </summary>
	public void StartupHost()
	{
		OnlineMultiplayerController.Instance.serverComputerIsHost = true;
		serverComputerIsHost = true;

		networkPort = OnlineMultiplayerController.Instance.port;

		ConnectionConfig config = SetUpNetworkConfig ();

		// SetUpNetworkConfig must run first: it sets maxConnections to 10, which is then passed
		// here.
		StartHost (config, maxConnections);
		// Records the current scene as the networked scene.
		networkSceneName = SceneManager.GetActiveScene ().name;
	}

	public void StartupServer(){
		OnlineMultiplayerController.Instance.serverComputerIsHost = false;

		networkPort = OnlineMultiplayerController.Instance.port;

		ConnectionConfig config = SetUpNetworkConfig ();

		StartServer (config, maxConnections);
		networkSceneName = SceneManager.GetActiveScene ().name;
	}

	ConnectionConfig SetUpNetworkConfig (){
		// Changes the manager's maxConnections as a side effect of building the config.
		maxConnections = 10;

		ConnectionConfig config = new ConnectionConfig ();

		// Channel ids follow the order of AddChannel calls: 0 Reliable, 1 Unreliable, 2
		// AllCostDelivery, 3 UnreliableFragmented.
		config.AddChannel (QosType.Reliable); //0
		config.AddChannel (QosType.Unreliable); //1
		config.AddChannel (QosType.AllCostDelivery); //2
		config.AddChannel (QosType.UnreliableFragmented); //3

		config.NetworkDropThreshold = 90;
		// Timeouts are in milliseconds: 10 seconds without traffic disconnects; pings every 2.5
		// seconds.
		config.DisconnectTimeout = 10000;

		config.PingTimeout = 2500;

    		return config;
	}

	public void BackToLobby(){
		// Plain local scene load by name, not a networked scene change.
		SceneManager.LoadScene ("Multiplayer Lobby");
	}

	public void StartupServerFromSteamworks(ushort gamePortUShort)
	{

		OnlineMultiplayerController.Instance.serverComputerIsHost = false;

		// The listening port comes from the static portNumber string; int.Parse throws if it is
		// not numeric.
		int gamePort = int.Parse (portNumber);

		Debug.Log ("GamePort in StartupServer() = " + portNumber);
		networkPort = gamePort;
		ConnectionConfig config = SetUpNetworkConfig ();

		StartServer (config, maxConnections);

		// An AudioListener is added to the controller's object.
		OnlineMultiplayerController.Instance.gameObject.AddComponent<AudioListener> ();

        Console.WriteLine("Finished Initializing UNetServer");

		networkSceneName = SceneManager.GetActiveScene ().name;
	}

	void InitializeSteamworksServer(string gamePort, string steamPort, string queryPort, string serverName)
	{
		uint ip = (uint)0;
		int convertedSteamPort = int.Parse(steamPort);
		int convertedGamePort = int.Parse(gamePort);
		int convertedQueryPort = int.Parse(queryPort);

		// Convert.ToUInt16 throws OverflowException for values outside 0 to 65535.
		ushort steamPortToUse = System.Convert.ToUInt16(convertedSteamPort);
		ushort gamePortToUse = System.Convert.ToUInt16(convertedGamePort);
		ushort queryPortToUse = System.Convert.ToUInt16(convertedQueryPort);
		uint appID = 300380;
		// The advertised version string is "0.0.0." followed by the controller's version number.
		string version = "0.0.0." + OnlineMultiplayerController.currentVersionNumber.ToString();
		string moddirPath = "roadredemption";

		Debug.Log("Attempting to create server with ports:");
		Debug.Log("Steam = " + steamPortToUse);
		Debug.Log("Game = " + gamePortToUse);
		Debug.Log("Query = " + queryPortToUse);
		bool server = GameServer.InitSafe(ip, steamPortToUse, gamePortToUse, queryPortToUse, EServerMode.eServerModeNoAuthentication, version);

		// If InitSafe fails nothing else happens: no Steam settings, no UNet server.
		if (server) {
			Debug.Log("successfully made server!!!!");
			Debug.Log("Successfully created a server with ports " + steamPortToUse + gamePortToUse + queryPortToUse);
			SteamGameServer.InitGameServer(ip, gamePortToUse, queryPortToUse, 0, new AppId_t(appID), version);
			SteamGameServer.SetModDir(moddirPath);
			SteamGameServer.SetServerName(serverName);
			SteamGameServer.SetDedicatedServer(true);
			SteamGameServer.EnableHeartbeats(true);
			SteamGameServer.SetGameDescription ("-1"); //players connected

			SteamGameServer.SetMaxPlayerCount (10); //max players
			SteamGameServer.SetPasswordProtected (false); // no password
			SteamGameServer.SetMapName ("beta_world1"); //first level to spawn up to
			SteamGameServer.SetProduct (moddirPath); //mod directory
			SteamGameServer.LogOnAnonymous();
			SteamGameServer.SetHeartbeatInterval(-1);
			SteamGameServer.ForceHeartbeat();

			// Set before starting UNet so Update's player-count reports begin once warm-up is
			// done.
			usingSteamServer = true;
			StartupServerFromSteamworks(gamePortToUse);

		}
	}

	private void OnEnable()
	{
		// Creates the Steam callbacks; OnLobbyEnterCallResult is the one that JoinLobby calls are
		// bound to.
		m_LobbyEnterCallResult = CallResult<LobbyEnter_t>.Create(OnLobbyEnter);
		m_LobbyInvite = Callback<LobbyInvite_t>.Create(OnLobbyInvite);
		OnLobbyEnterCallResult = CallResult<LobbyEnter_t>.Create(OnLobbyEnter);
	}

	private void OnLobbyInvite(LobbyInvite_t pCallback)
	{
		Debug.Log ("OnLobbyInvite");
		Debug.Log("[" + LobbyInvite_t.k_iCallback + " - LobbyInvite] - " + pCallback.m_ulSteamIDUser + " -- " + pCallback.m_ulSteamIDLobby + " -- " + pCallback.m_ulGameID + "ipAddress= " + SteamMatchmaking.GetLobbyData((CSteamID)pCallback.m_ulSteamIDLobby, "ipAddress") + " port " + SteamMatchmaking.GetLobbyData((CSteamID)pCallback.m_ulSteamIDLobby, "port"));
		// Receiving an invite joins the lobby at once; OnLobbyEnter handles the result.
		SteamAPICall_t hSteamAPICall = SteamMatchmaking.JoinLobby((CSteamID)pCallback.m_ulSteamIDLobby);
		OnLobbyEnterCallResult.Set(hSteamAPICall);
		print("SteamMatchmaking.JoinLobby(" + (CSteamID)pCallback.m_ulSteamIDLobby + ") : " + hSteamAPICall);

		m_LobbyEnterCallResult = CallResult<LobbyEnter_t>.Create(OnLobbyEnter);
	}

	private void OnLobbyEnter(LobbyEnter_t pCallback, bool bIOFailure)
	{
		Debug.Log ("OnLobbyEnter");
		if (bIOFailure)
		{
		}

		Debug.Log("[" + LobbyEnter_t.k_iCallback + " - LobbyEnter] - " + pCallback.m_ulSteamIDLobby + " -- " + pCallback.m_rgfChatPermissions + " -- " + pCallback.m_bLocked + " -- " + (EChatRoomEnterResponse)pCallback.m_EChatRoomEnterResponse);

		m_LobbyEnterResponse = (EChatRoomEnterResponse)pCallback.m_EChatRoomEnterResponse;

		// Any response other than success leaves the stored lobby and ipToUse/portToUse unchanged.
		if (m_LobbyEnterResponse != EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
		{
			return;
		}

		m_CurrentLobby.m_SteamID = (CSteamID)pCallback.m_ulSteamIDLobby;

		m_CurrentLobby.m_MemberCount = SteamMatchmaking.GetNumLobbyMembers(m_CurrentLobby.m_SteamID);
		m_CurrentLobby.m_MemberLimit = SteamMatchmaking.GetLobbyMemberLimit(m_CurrentLobby.m_SteamID);
		m_CurrentLobby.m_LobbyName = SteamMatchmaking.GetLobbyData(m_CurrentLobby.m_SteamID, "name");
		m_CurrentLobby.m_serverIPAddress = SteamMatchmaking.GetLobbyData (m_CurrentLobby.m_SteamID, "ipAddress");
		m_CurrentLobby.m_serverPort = SteamMatchmaking.GetLobbyData (m_CurrentLobby.m_SteamID, "port");

		Debug.Log ("This is the server ip based on Lobby:" + m_CurrentLobby.m_serverIPAddress);
		Debug.Log ("This is the server port based on Lobby:" + m_CurrentLobby.m_serverPort);

		Debug.Log("NetworkManager Address:" + networkAddress);
		Debug.Log ("NetworkManager Port: " + networkPort);

		ipToUse = SteamMatchmaking.GetLobbyData (m_CurrentLobby.m_SteamID, "ipAddress");
		// Publishes the lobby's server address through the statics; int.Parse throws if the "port"
		// data is empty or not numeric.
		portToUse = int.Parse (SteamMatchmaking.GetLobbyData (m_CurrentLobby.m_SteamID, "port"));
	}

	/// <summary>
	/// Snapshot of the last lobby entered successfully, filled in OnLobbyEnter.
	/// </summary>
	private struct Lobby
	{
		public CSteamID m_SteamID;
		public int m_MemberCount;
		public int m_MemberLimit;

		public string[] m_DataKeys;
		public string[] m_DataValues;

		public string m_LobbyName;
		public string m_serverIPAddress;
		public string m_serverPort;

		public CSteamID m_lobbyMemberInfo;
	}

	void OnInputText(string inputText)
	{
		string[] availableCommandsToPrint = {
			"turn on friendly fire",
			"turn off friendly fire",
			"traffic:(new distance between cars in meters)",
			"number of cars:(new max number of cars)",
			"how often each car updates:(seconds between update)",
			"traffic off",
			"restart race",
			"change scene",
			"status",
			"help",
			"flagworld",
			"debug finish line",
			"player list",
			"kick player:(playerNetId)",
			"toggle kick for cheating"
		};

		// Every input line logs the full command list first, whatever was typed.
		Debug.Log ("Executing " + inputText);

		Debug.Log ("Done");
		Debug.Log ("--------------------------");
		Debug.Log ("All available commands:");

		foreach (string command in availableCommandsToPrint) {
			Debug.Log (command);
		}

		Debug.Log ("--------------------------");

		string localInput = inputText;

		// Commands match by Contains, so one line can trigger several commands.
		if (localInput.Contains ("turn on friendly fire")) {
			Debug.Log ("turning on friendly fire");

			OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.CallRpcTurnOnFriendlyFire ();
			OnlineMultiplayerController.Instance.friendlyFireOn = true;
		} else if (localInput.Contains ("turn off friendly fire")) {
			Debug.Log ("turning off friendly fire");

			OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.CallRpcTurnOffFriendlyFire ();
			OnlineMultiplayerController.Instance.friendlyFireOn = false;
		}

		//set traffic density
		if (localInput.Contains ("traffic:")){
			// Drops the first 8 characters, the length of "traffic:", so "traffic:25" leaves "25".
			// localInput stays shortened for the checks that follow.
			localInput = localInput.Remove (0 ,8);



			int trafficDensity;

			//if the tryparse works, trafficDensity will equal an integer
			bool tryParse = int.TryParse(localInput, out trafficDensity);

			if(tryParse){
				OnlineRRTrafficManager.Instance.SetTrafficToNewDensity (trafficDensity);
				Debug.Log ("setting traffic to new density, " + trafficDensity + "m between cars.");
			}
		}

		//set max number of cars allowed
		if (localInput.Contains ("number of cars:")){
			// Fifteen characters is the length of "number of cars:"; "number of cars:40" leaves
			// "40".
			localInput = localInput.Remove (0 ,15);


			int maxNumber;

			//if the tryparse works, maxNumber will equal an integer
			bool tryParse = int.TryParse(localInput, out maxNumber);

			if(tryParse){
				OnlineRRTrafficManager.Instance.maxNumberOfCarsAllowedOnTrack =maxNumber;
				Debug.Log ("setting max number of cars to " + maxNumber);
			}
		}

		//set how often each car sends an update
		if (localInput.Contains ("how often each car updates:")){
			// Twenty-seven characters is the length of "how often each car updates:"; the value
			// must be a whole number of seconds.
			localInput = localInput.Remove (0 ,27);


			int timeBetweenCarsUpdating;

			//if the tryparse works, timeBetweenCarsUpdating will equal an integer
			bool tryParse = int.TryParse(localInput, out timeBetweenCarsUpdating);

			if(tryParse){
				OnlineRRTrafficManager.Instance.howOftenEachCarSendsUpdateInSeconds =timeBetweenCarsUpdating;
				Debug.Log ("setting time between car updates to " + timeBetweenCarsUpdating);
			}
		}


		//turn traffic off
		else if (localInput.Contains ("traffic off")){
			Debug.Log ("setting traffic to none");
			OnlineRRTrafficManager.Instance.SetTrafficToNewDensity(0);
		}

		//restart race
		if (localInput.Contains ("restart race")){
			Debug.Log ("restarting race");

			OnlineMultiplayerController.Instance.RestartRaceCoroutine ();
		}

		//change scene
		if (localInput.Contains ("change scene") && NetworkServer.active) {

			ChangeScene ();
		}

		//status of server
		if (localInput.Contains ("status")){
			Debug.Log(Network.TestConnection());
			Debug.Log("Frames " + Time.frameCount + " Players "
				+ count + " ServerName " + serverName
				+ " GamePort " + portNumber);
		}

		//help
		if (localInput.Contains ("help")){
			Debug.Log("All available commands:");

			foreach (string command in availableCommandsToPrint) {
				Debug.Log (command);
			}
		}

		if (localInput.Contains ("flagworld")) {
			foreach (KeyValuePair<NetworkInstanceId, RRActor> bikePair in OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs) {
				MultiplayerActorController thisRelyBike = bikePair.Value.myMultiplayerActorControllerScript;

				if (thisRelyBike != null) {
					thisRelyBike.CallRpcSendPlayersToFlagWorld ();
				}
			}
		}

		if (localInput.Contains ("debug finish line")) {
			// Sets the finish line to position 4 on the server and sends the same value to
			// clients.
			OnlineMultiplayerController.Instance.SetFinishLinePosition_server (4);
			OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.CallRpcChangeFinishLinePosition (4);
		}

		if (localInput.Contains ("player list")) {
			//prints out player usernames with their net ids

			foreach (KeyValuePair<NetworkInstanceId, RRActor> bikePair in OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs) {

				MultiplayerActorController thisActor = bikePair.Value.myMultiplayerActorControllerScript;

				// Prints each username with its netId key; kick player expects this same netId
				// text.
				Debug.Log (thisActor.syncSteamUsername + ": " + bikePair.Key);
			}
		}


		if (localInput.Contains ("kick player:")) {
			// Twelve characters is the length of "kick player:"; "kick player:5" leaves "5",
			// compared with each key's ToString().
			localInput = localInput.Remove (0 ,12);

			foreach (KeyValuePair<NetworkInstanceId, RRActor> bikePair in OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs) {
				MultiplayerActorController thisActor = bikePair.Value.myMultiplayerActorControllerScript;

				if (bikePair.Key.ToString () == localInput) {
					Debug.Log ("kicking player because the server was told to from the command line");
					thisActor.CallRpcKickPlayer (RRModalSceneBoot.infoForKickMessage.KickReason.KickedBecauseServerType);
				}
			}

		}

		if (localInput.Contains ("toggle kick for cheating")) {
			// Writes the inverse of the current synced value through its Networksync setter.
			OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.NetworksyncKickPlayersForCheatingIsOn = !OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncKickPlayersForCheatingIsOn;
			Debug.Log ("kick for cheating now set to " + OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncKickPlayersForCheatingIsOn);
		}

	}

	void HandleLog(string message, string stackTrace, LogType type)
	{
		// Colors console output by log type: yellow for warnings, red for errors, white otherwise.
		if (type == LogType.Warning)
			System.Console.ForegroundColor = ConsoleColor.Yellow;
		else if (type == LogType.Error)
			System.Console.ForegroundColor = ConsoleColor.Red;
		else
			System.Console.ForegroundColor = ConsoleColor.White;
		// If the user has partly typed a command, that line is cleared, the log message is written
		// and the typed input is redrawn below it.
		if (System.Console.CursorLeft != 0)
			input.ClearLine();
		Console.WriteLine(message);
		input.RedrawInputLine();
	}
}
