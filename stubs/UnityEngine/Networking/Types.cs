// Stand-in for UNET's small types (UnityEngine.Networking): object ids, channel settings, messages, player controllers
// and the matchmaker's MatchInfo (no matchmaker is reachable here).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	/// <summary>The id a spawned object has on the server and every client; 0 means not spawned.</summary>
	public struct NetworkInstanceId
	{
		readonly uint value;
		public NetworkInstanceId(uint value) { this.value = value; }
		public uint Value { get { return value; } }
		internal bool IsEmpty() { return value == 0; }
		public override bool Equals(object obj) { return obj is NetworkInstanceId && ((NetworkInstanceId)obj).value == value; }
		public override int GetHashCode() { return (int)value; }
		public override string ToString() { return value.ToString(); }
	}

	public enum QosType { Unreliable, UnreliableFragmented, Reliable, AllCostDelivery }

	/// <summary>Channels and timeouts of a connection; kept, nothing is sent over them here.</summary>
	public class ConnectionConfig
	{
		readonly List<QosType> channels = new List<QosType>();
		public uint DisconnectTimeout { get; set; }
		public byte NetworkDropThreshold { get; set; }
		public uint PingTimeout { get; set; }
		public byte AddChannel(QosType value) { channels.Add(value); return (byte)(channels.Count - 1); }
	}

	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	public class NetworkMessage
	{
		public NetworkReader reader;
	}

	/// <summary>A player object that a connection added (ClientScene.AddPlayer).</summary>
	public class PlayerController
	{
		internal short playerControllerId;
		public NetworkIdentity unetView;
	}
}

namespace UnityEngine.Networking.Match
{
	public class MatchInfo { }
}
