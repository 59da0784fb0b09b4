// Stand-in for UNET's server side (UnityEngine.Networking NetworkServer and NetworkConnection): the server runs in this
// process and takes connections only from a client in this process (a test may accept one more, standing for another
// computer's client); it keeps the connections and the spawned objects by id. No socket is opened and no other machine
// is contacted.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
	/// <summary>A link between the in-process server and the in-process client; both sides hold the same object.</summary>
	public class NetworkConnection
	{
		internal bool isReady;
		internal bool isConnected;

		internal NetworkConnection(int connectionId) { this.connectionId = connectionId; }

		public int connectionId { get; private set; }
		public List<PlayerController> playerControllers { get; } = new List<PlayerController>();

		/// <summary>Closes the link: the server hears of it (OnServerDisconnect), then the client (OnClientDisconnect).</summary>
		public void Disconnect()
		{
			if (!isConnected) return;
			isConnected = false;
			NetworkManager manager = NetworkManager.singleton;
			if (NetworkServer.Drop(this) && manager != null) manager.OnServerDisconnect(this);
			if (manager != null && manager.client != null && manager.client.connection == this) manager.OnClientDisconnect(this);
		}
	}

	public static class NetworkServer
	{
		static readonly List<NetworkConnection> links = new List<NetworkConnection>();
		static readonly Dictionary<NetworkInstanceId, NetworkIdentity> spawned = new Dictionary<NetworkInstanceId, NetworkIdentity>();
		static int nextConnectionId;
		static uint lastNetId;

		public static bool active { get; private set; }
		/// <summary>True while a client of this process is connected to this server (a host).</summary>
		public static bool localClientActive { get; internal set; }
		public static ReadOnlyCollection<NetworkConnection> connections { get { return links.AsReadOnly(); } }
		internal static int port;

		internal static void Listen(int listenPort)
		{
			active = true;
			port = listenPort;
		}

		internal static void Shutdown()
		{
			foreach (NetworkConnection conn in links) conn.isConnected = false;
			links.Clear();
			spawned.Clear();
			nextConnectionId = 0;
			active = false;
		}

		/// <summary>Accepts a client of this process; the first connection has id 0 as the host's local one does.</summary>
		internal static NetworkConnection Accept()
		{
			var conn = new NetworkConnection(nextConnectionId++) { isConnected = true };
			links.Add(conn);
			return conn;
		}

		internal static bool Drop(NetworkConnection conn) { return links.Remove(conn); }

		/// <summary>The live spawned object with this id, or null.</summary>
		internal static NetworkIdentity Find(NetworkInstanceId netId)
		{
			NetworkIdentity identity;
			return spawned.TryGetValue(netId, out identity) && identity != null && identity.netId.Equals(netId) ? identity : null;
		}

		internal static bool IsSpawned(NetworkIdentity identity) { return active && !identity.netId.IsEmpty() && Find(identity.netId) == identity; }

		public static void Spawn(GameObject obj)
		{
			if (!active)
			{
				Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
				return;
			}
			NetworkIdentity identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
			if (identity == null)
			{
				Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
				return;
			}
			if (IsSpawned(identity)) return;
			identity.Assign(new NetworkInstanceId(++lastNetId));
			spawned[identity.netId] = identity;
		}

		/// <summary>Takes the object off the network; on the server it stays in the scene.</summary>
		public static void UnSpawn(GameObject obj)
		{
			NetworkIdentity identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
			if (identity != null && IsSpawned(identity)) spawned.Remove(identity.netId);
		}

		public static void Destroy(GameObject obj)
		{
			UnSpawn(obj);
			if (obj != null) Object.Destroy(obj);
		}

		/// <summary>Spawns the objects of the scene that carry a NetworkIdentity and aren't spawned yet.</summary>
		public static bool SpawnObjects()
		{
			if (!active) return false;
			foreach (NetworkIdentity identity in Object.FindObjectsOfType<NetworkIdentity>())
				if (!IsSpawned(identity)) Spawn(identity.gameObject);
			return true;
		}

		public static void SetClientNotReady(NetworkConnection conn)
		{
			if (conn == null || !conn.isReady) return;
			conn.isReady = false;
			if (ClientScene.readyConnection == conn) ClientScene.SetNotReady();
			NetworkManager manager = NetworkManager.singleton;
			if (manager != null && manager.client != null && manager.client.connection == conn) manager.OnClientNotReady(conn);
		}

		internal static void SetAllClientsNotReady() { foreach (NetworkConnection conn in links.ToArray()) SetClientNotReady(conn); }

		/// <summary>The player of the connection of this process's client is the local player; another connection's is a remote one.</summary>
		internal static void AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
			NetworkManager manager = NetworkManager.singleton;
			bool local = manager != null && manager.client != null && manager.client.connection == conn;
			Spawn(player);
			identity.connectionToClient = conn;
			identity.isLocalPlayer = local;
			identity.hasAuthority = local;
			conn.playerControllers.Add(new PlayerController { playerControllerId = playerControllerId, unetView = identity });
		}

		internal static void DestroyPlayersForConnection(NetworkConnection conn)
		{
			foreach (PlayerController player in conn.playerControllers.ToArray())
				if (player.unetView != null) Destroy(player.unetView.gameObject);
			conn.playerControllers.Clear();
		}
	}
}
