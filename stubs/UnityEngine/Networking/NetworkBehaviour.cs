// Stand-in for UNET's NetworkIdentity and NetworkBehaviour (UnityEngine.Networking): an object's network id and roles,
// synced fields, and the delivery of commands and client RPCs. Server and client are this one process, so a command
// reaches the server's object and an RPC reaches the client's copy, which are the same object: the packed message is
// read back (type, hash, object id) and the handler the generated code registered runs with a reader at the arguments.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public sealed class NetworkIdentity : MonoBehaviour
	{
		NetworkInstanceId id;
		// The instance that was given these values: a copy made by Instantiate carries them but starts unspawned.
		int owner;
		bool localPlayer, authority;
		NetworkConnection toClient;

		bool Mine { get { return owner == GetInstanceID(); } }

		public NetworkInstanceId netId { get { return Mine ? id : default(NetworkInstanceId); } }
		internal bool isServer { get { return NetworkServer.IsSpawned(this); } }
		internal bool isClient { get { return isServer && NetworkServer.localClientActive; } }
		internal bool isLocalPlayer { get { return Mine && localPlayer; } set { localPlayer = value; } }
		internal bool hasAuthority { get { return Mine && authority; } set { authority = value; } }
		internal NetworkConnection connectionToClient { get { return Mine ? toClient : null; } set { toClient = value; } }

		internal void Assign(NetworkInstanceId netId)
		{
			id = netId;
			owner = GetInstanceID();
			localPlayer = authority = false;
			toClient = null;
		}
	}

	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

		const ushort CommandMsg = 5, RpcMsg = 2;
		static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> commands = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();
		static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> rpcs = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();

		NetworkIdentity View { get { return GetComponent<NetworkIdentity>(); } }

		public bool isServer { get { NetworkIdentity v = View; return v != null && v.isServer; } }
		public bool isClient { get { NetworkIdentity v = View; return v != null && v.isClient; } }
		public bool isLocalPlayer { get { NetworkIdentity v = View; return v != null && v.isLocalPlayer; } }
		public bool hasAuthority { get { NetworkIdentity v = View; return v != null && v.hasAuthority; } }
		public NetworkInstanceId netId { get { NetworkIdentity v = View; return v != null ? v.netId : default(NetworkInstanceId); } }
		public NetworkConnection connectionToClient { get { NetworkIdentity v = View; return v != null ? v.connectionToClient : null; } }

		/// <summary>Set by the generated sync-var setters while they call a hook, so the hook's own write doesn't call it again.</summary>
		protected bool syncVarHookGuard { get; set; }

		protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
		{
			if (!EqualityComparer<T>.Default.Equals(value, fieldValue)) fieldValue = value;
		}

		/// <summary>Called from generated static constructors: the handler of command cmdHash on invokeClass.</summary>
		protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { commands[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func); }
		protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { rpcs[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func); }

		/// <summary>Sends a command from this client to the server's copy of the object (the same object here).</summary>
		protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
		{
			if (!NetworkClient.active || ClientScene.readyConnection == null)
			{
				Debug.LogError("Send command attempted with no client running [client=" + ClientScene.readyConnection + "].");
				return;
			}
			if (!isLocalPlayer && !hasAuthority)
			{
				Debug.LogWarning("Trying to send command for object without authority.");
				return;
			}
			Deliver(writer, CommandMsg, commands, cmdName);
		}

		/// <summary>Sends a client RPC from the server to the ready clients: the client of this process, if there is one.</summary>
		protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
		{
			if (!isServer)
			{
				Debug.LogWarning("ClientRpc call on un-spawned object");
				return;
			}
			if (NetworkServer.localClientActive && ClientScene.ready) Deliver(writer, RpcMsg, rpcs, rpcName);
		}

		static void Deliver(NetworkWriter writer, ushort msgType, Dictionary<int, KeyValuePair<Type, CmdDelegate>> handlers, string name)
		{
			var reader = new NetworkReader(writer.ToArray());
			reader.ReadInt16();
			if (reader.ReadUInt16() != msgType)
			{
				Debug.LogError("Message for " + name + " is not of type " + msgType);
				return;
			}
			int hash = (int)reader.ReadPackedUInt32();
			NetworkInstanceId target = reader.ReadNetworkId();
			NetworkIdentity identity = NetworkServer.Find(target);
			KeyValuePair<Type, CmdDelegate> handler;
			if (identity == null || !handlers.TryGetValue(hash, out handler))
			{
				Debug.LogWarning("Found no receiver for " + name + " on object " + target);
				return;
			}
			foreach (NetworkBehaviour behaviour in identity.GetComponents<NetworkBehaviour>())
			{
				if (!handler.Key.IsInstanceOfType(behaviour)) continue;
				try { handler.Value(behaviour, reader); }
				catch (Exception e) { Debug.LogException(e, behaviour); }
				return;
			}
			Debug.LogWarning("Found no " + handler.Key + " for " + name + " on object " + target);
		}
	}
}
