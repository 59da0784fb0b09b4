// Stand-in for the engine's remaining services (UnityEngine): Resources (no assets here), SystemInfo, Network,
// WWW/WWWForm (without the STUDIO_WEB_SERVER setting no backend is reachable: every request ends at once with a
// connection error; with it, requests go to the same path on the stand-in of the studio's web server it names) and Terrain.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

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
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>
	/// A web request. The addresses the game names are not contacted: with the STUDIO_WEB_SERVER setting (e.g.
	/// http://127.0.0.1:5080) the request (GET, or POST with its form) goes to the same path and query on the host it
	/// names, in the background, and the coroutine waits for the reply; without it the request ends at once with an error.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public const string ServerSetting = "STUDIO_WEB_SERVER";
		static readonly HttpClient client = new HttpClient();
		readonly Task<Tuple<string, string>> reply;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable(ServerSetting);
			reply = string.IsNullOrEmpty(server) ? Task.FromResult(Tuple.Create("", "Cannot connect to destination host"))
				: Send(new Uri(new Uri(server), new Uri(url).PathAndQuery), form);
		}

		static async Task<Tuple<string, string>> Send(Uri address, WWWForm form)
		{
			try
			{
				using (HttpResponseMessage response = form == null ? await client.GetAsync(address)
					: await client.PostAsync(address, new FormUrlEncodedContent(form.fields)))
				{
					string text = await response.Content.ReadAsStringAsync();
					return Tuple.Create(text, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				return Tuple.Create("", e.Message);
			}
		}

		public bool isDone { get { return reply.IsCompleted; } }
		public string text { get { return isDone ? reply.Result.Item1 : ""; } }
		public string error { get { return isDone ? reply.Result.Item2 : null; } }
		public override bool keepWaiting { get { return !isDone; } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public void Dispose() { }
	}

	public class Terrain : Behaviour
	{
		public static Terrain[] activeTerrains { get { return Object.FindObjectsOfType<Terrain>(); } }
	}
}
