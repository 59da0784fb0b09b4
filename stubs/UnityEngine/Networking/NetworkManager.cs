// Stand-in for UNET's NetworkManager (UnityEngine.Networking): starts and stops the server, the host (server and
// client in this process) and the client, calls the On* callbacks that subclasses override, and changes the server's
// scene. A client reaches only this machine: an address naming this machine reaches the server of this process if
// one listens on that port; any other address ends in OnClientDisconnect. No socket is ever opened. Server and client
// share the one scene of this process: a client that connects to a server whose scene (networkSceneName) is not loaded
// yet loads it, as a client does when the server names its scene, and the server spawns that scene's objects.
using System.Net;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		internal static NetworkManager singleton;
		public static string networkSceneName = "";

		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public int maxConnections = 4;
		/// <summary>What OnServerAddPlayer spawns for a connection (a scene sets it).</summary>
		public GameObject playerPrefab;
		internal NetworkClient client;
		bool changingScene, clientChangingScene;

		static NetworkManager()
		{
			SceneManager.sceneLoaded += (scene, mode) => { if (singleton != null) singleton.SceneLoaded(scene.name); };
		}

		// One manager lives across scenes: a later one is destroyed.
		void Awake()
		{
			if (singleton != null && singleton != this)
			{
				Destroy(gameObject);
				return;
			}
			singleton = this;
			DontDestroyOnLoad(gameObject);
		}

		public NetworkClient StartHost(ConnectionConfig config, int maxConnections)
		{
			singleton = this;
			OnStartHost();
			if (!StartServer(config, maxConnections)) return null;
			client = new NetworkClient();
			NetworkClient.active = true;
			Connect(client);
			OnStartClient(client);
			OnClientConnect(client.connection);
			return client;
		}

		public bool StartServer(ConnectionConfig config, int maxConnections)
		{
			singleton = this;
			if (NetworkServer.active)
			{
				Debug.LogWarning("StartServer: the server is already running.");
				return false;
			}
			this.maxConnections = maxConnections;
			NetworkServer.Listen(networkPort);
			OnStartServer();
			NetworkServer.SpawnObjects(); // the objects of the scene the server starts in
			return true;
		}

		/// <summary>Connects to networkAddress:networkPort; the answer comes at the end of the frame, as a network's would come later.</summary>
		public NetworkClient StartClient(MatchInfo info, ConnectionConfig config)
		{
			singleton = this;
			var started = new NetworkClient();
			client = started;
			NetworkClient.active = true;
			OnStartClient(started);
			Player.AtEndOfFrame(() =>
			{
				if (this == null || client != started) return;
				if (IsThisMachine(networkAddress) && NetworkServer.active && NetworkServer.port == networkPort)
				{
					Connect(started);
					OnClientConnect(started.connection);
					if (networkSceneName != "" && SceneManager.GetActiveScene().name != networkSceneName)
					{
						clientChangingScene = true;
						SceneManager.LoadScene(networkSceneName);
					}
				}
				else
				{
					Debug.LogWarning("Could not connect to " + networkAddress + ":" + networkPort + ": only a server of this process can be reached.");
					started.connection = new NetworkConnection(-1);
					OnClientDisconnect(started.connection);
				}
			});
			return started;
		}

		static void Connect(NetworkClient c)
		{
			c.connection = NetworkServer.Accept();
			NetworkServer.localClientActive = true;
		}

		static bool IsThisMachine(string address)
		{
			IPAddress ip;
			if (string.IsNullOrEmpty(address)) return false;
			return address.Trim().ToLowerInvariant() == "localhost" || (IPAddress.TryParse(address.Trim(), out ip) && IPAddress.IsLoopback(ip));
		}

		public void StopHost()
		{
			StopServer();
			StopClient();
		}

		public void StopServer()
		{
			if (!NetworkServer.active) return;
			NetworkServer.Shutdown();
			networkSceneName = "";
			changingScene = false;
		}

		public void StopClient()
		{
			if (client == null && !NetworkClient.active) return;
			OnStopClient();
			NetworkClient stopped = client;
			client = null;
			NetworkClient.active = false;
			NetworkServer.localClientActive = false;
			ClientScene.SetNotReady();
			if (stopped == null || stopped.connection == null || !stopped.connection.isConnected) return;
			stopped.connection.isConnected = false;
			if (NetworkServer.Drop(stopped.connection)) OnServerDisconnect(stopped.connection);
		}

		/// <summary>Makes the clients not ready, loads the scene, then calls OnServerSceneChanged and the client's OnClientSceneChanged.</summary>
		public virtual void ServerChangeScene(string newSceneName)
		{
			if (string.IsNullOrEmpty(newSceneName))
			{
				Debug.LogError("ServerChangeScene empty scene name");
				return;
			}
			NetworkServer.SetAllClientsNotReady();
			networkSceneName = newSceneName;
			changingScene = true;
			SceneManager.LoadScene(newSceneName);
		}

		void SceneLoaded(string sceneName)
		{
			if (clientChangingScene && sceneName == networkSceneName)
			{
				clientChangingScene = false;
				if (NetworkServer.active) NetworkServer.SpawnObjects();
				if (client != null && client.connection != null && client.connection.isConnected) OnClientSceneChanged(client.connection);
				return;
			}
			if (!changingScene || sceneName != networkSceneName || !NetworkServer.active) return;
			changingScene = false;
			OnServerSceneChanged(sceneName);
			if (client != null && client.connection != null && client.connection.isConnected) OnClientSceneChanged(client.connection);
		}

		public virtual void OnStartHost() { }
		public virtual void OnStartServer() { }
		public virtual void OnStartClient(NetworkClient client) { }
		public virtual void OnStopClient() { }
		public virtual void OnClientConnect(NetworkConnection conn) { }
		public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
		public virtual void OnClientNotReady(NetworkConnection conn) { }
		public virtual void OnClientSceneChanged(NetworkConnection conn) { }
		public virtual void OnServerSceneChanged(string sceneName) { }
		public virtual void OnServerDisconnect(NetworkConnection conn) { NetworkServer.DestroyPlayersForConnection(conn); }

		/// <summary>Spawns playerPrefab as the connection's player.</summary>
		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (playerPrefab == null)
			{
				Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
				return;
			}
			if (playerPrefab.GetComponent<NetworkIdentity>() == null)
			{
				Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
				return;
			}
			NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab, Vector3.zero, Quaternion.identity), playerControllerId);
		}
	}
}
