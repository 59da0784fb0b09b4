// Stand-in for the engine's remaining services (UnityEngine): Resources (no assets here), SystemInfo, Network,
// WWW/WWWForm (no backend is reachable: every request ends at once with a connection error) and Terrain.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class Resources
	{
		/// <summary>There are no asset folders here: nothing loads.</summary>
		public static Object Load(string path) { return null; }
		/// <summary>Loaded objects of the type, inactive ones included.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go) continue;
				if (go is T) found.Add((T)(Object)go);
				foreach (Component c in go.components) if (c && c is T) found.Add((T)(Object)c);
			}
			found.AddRange(ScriptableObject.all.OfType<T>().Where(o => o));
			return found.ToArray();
		}
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public enum ConnectionTesterStatus { Error = -2, Undetermined = -1, PublicIPIsConnectable = 2, PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4, LimitedNATPunchthroughPortRestricted = 5, LimitedNATPunchthroughSymmetric = 6, NATpunchthroughFullCone = 7, NATpunchthroughAddressRestrictedCone = 8 }

	public class Network
	{
		/// <summary>No network is reachable here.</summary>
		public static ConnectionTesterStatus TestConnection() { return ConnectionTesterStatus.Error; }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : CustomYieldInstruction
	{
		public WWW(string url) { }
		public WWW(string url, WWWForm form) : this(url) { }

		public bool isDone { get { return true; } }
		public string text { get { return ""; } }
		public string error { get { return "Cannot connect to destination host"; } }
		public override bool keepWaiting { get { return false; } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class Terrain : Behaviour
	{
		public static Terrain[] activeTerrains { get { return Object.FindObjectsOfType<Terrain>(); } }
	}
}
