// Stand-in for UNET's client side (UnityEngine.Networking NetworkClient and ClientScene): the client of this process;
// it reaches only a server running in this same process (see NetworkManager.StartClient).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkClient
	{
		readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

		/// <summary>True while a client of this process runs (connecting or connected).</summary>
		public static bool active { get; internal set; }
		internal NetworkConnection connection;

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
	}

	public static class ClientScene
	{
		internal static NetworkConnection readyConnection;

		public static bool ready { get; private set; }

		public static bool Ready(NetworkConnection conn)
		{
			if (ready)
			{
				Debug.LogError("A connection has already been set as ready. There can only be one.");
				return false;
			}
			if (conn == null || !conn.isConnected)
			{
				Debug.LogError("Ready() called with invalid connection object: conn=" + conn);
				return false;
			}
			ready = true;
			readyConnection = conn;
			conn.isReady = true;
			return true;
		}

		internal static void SetNotReady()
		{
			ready = false;
			readyConnection = null;
		}

		/// <summary>Asks the server for a player object for this client; the server is in this process, so it answers at once.</summary>
		public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
		{
			if (readyConn != null && !ready && !Ready(readyConn)) return false;
			if (!ready || readyConnection == null)
			{
				Debug.LogError("Must call AddPlayer() with a connection the first time to become ready.");
				return false;
			}
			foreach (PlayerController player in readyConnection.playerControllers)
				if (player.playerControllerId == playerControllerId && player.unetView != null)
				{
					Debug.LogError("ClientScene::AddPlayer: playerControllerId of " + playerControllerId + " already in use.");
					return false;
				}
			NetworkManager manager = NetworkManager.singleton;
			if (NetworkServer.active && manager != null) manager.OnServerAddPlayer(readyConnection, playerControllerId);
			return true;
		}

		public static GameObject FindLocalObject(NetworkInstanceId netId)
		{
			NetworkIdentity identity = NetworkServer.localClientActive ? NetworkServer.Find(netId) : null;
			return identity == null ? null : identity.gameObject;
		}
	}
}
