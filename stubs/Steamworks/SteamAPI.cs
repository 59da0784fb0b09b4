// Stand-in for Steamworks.NET's API classes (namespace Steamworks): no Steam client runs here. SteamAPI.Init answers
// false (only tests may sign in) and the game goes on without Steam; the calls answer as they do for a user who is not signed in: no user id,
// no name, no ticket, no stats or achievements, nothing owned, no lobby, an empty server list. Signed in (in tests), a
// ticket is valid, the stats and achievements the game sets are kept and answered, and the server list holds the servers the tests list. A game server
// (a dedicated server, which needs no signed-in user) starts on this machine and contacts no other host.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>Not signed in. Only tests may sign in, through signedInInTests.</summary>
		internal static bool signedInInTests;

		public static bool Init() { return signedInInTests; }

		/// <summary>
		/// Steam's answer is false when Steam started this process or a steam_appid.txt lies beside the program, and true
		/// otherwise (quit; Steam starts the game again). Steam did not start this process, but the invalid app id names no
		/// app to start again, so for it the answer is false.
		/// </summary>
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return unOwnAppID.m_AppId != AppId_t.Invalid.m_AppId && !File.Exists(Path.Combine(AppContext.BaseDirectory, "steam_appid.txt"));
		}

		public static void RunCallbacks() { PendingCallbacks.Run(); }
		public static void Shutdown() { }
	}

	public static class InteropHelp
	{
		/// <summary>Steam's library exists for the desktop systems this runs on, so this doesn't throw.</summary>
		public static void TestIfPlatformSupported() { }
	}

	public static class SteamClient
	{
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { }
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return AppId_t.Invalid; }
		public static string GetIPCountry() { return ""; }
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return new CSteamID(0); }

		/// <summary>Signed in (in tests), a valid ticket of one byte; else none.</summary>
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = SteamAPI.signedInInTests ? 1u : 0u;
			return SteamAPI.signedInInTests ? new HAuthTicket(1) : HAuthTicket.Invalid;
		}
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return ""; }
		/// <summary>The app whose store page the overlay last showed (no overlay is drawn here).</summary>
		internal static AppId_t? storePageShown;
		public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag) { storePageShown = nAppID; }
	}

	/// <summary>Nothing is owned. Only tests may mark an app or DLC owned, through ownedInTests.</summary>
	public static class SteamApps
	{
		internal static readonly HashSet<uint> ownedInTests = new HashSet<uint>();

		public static bool BIsSubscribedApp(AppId_t appID) { return ownedInTests.Contains(appID.m_AppId); }
		public static bool BIsDlcInstalled(AppId_t appID) { return ownedInTests.Contains(appID.m_AppId); }
	}

	/// <summary>Signed in (in tests), the stats set and the achievements set are kept and answered (a stat not set since, as stored), and StoreStats keeps the stats set as stored.</summary>
	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> statsSet = new Dictionary<string, int>();
		internal static readonly Dictionary<string, int> statsStored = new Dictionary<string, int>();
		internal static readonly HashSet<string> achievementsSet = new HashSet<string>();

		/// <summary>Signed in (in tests), the stats come with a UserStatsReceived_t on the next SteamAPI.RunCallbacks, as Steam answers.</summary>
		public static bool RequestCurrentStats()
		{
			if (SteamAPI.signedInInTests)
				Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t { m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID()), m_eResult = EResult.k_EResultOK });
			return SteamAPI.signedInInTests;
		}
		public static bool GetStat(string pchName, out int pData)
		{
			if (!statsSet.TryGetValue(pchName, out pData)) statsStored.TryGetValue(pchName, out pData);
			return SteamAPI.signedInInTests;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (SteamAPI.signedInInTests) statsSet[pchName] = nData;
			return SteamAPI.signedInInTests;
		}

		public static bool StoreStats()
		{
			if (!SteamAPI.signedInInTests) return false;
			foreach (KeyValuePair<string, int> stat in statsSet) statsStored[stat.Key] = stat.Value;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achievementsSet.Contains(pchName);
			return SteamAPI.signedInInTests;
		}

		public static bool SetAchievement(string pchName)
		{
			if (SteamAPI.signedInInTests) achievementsSet.Add(pchName);
			return SteamAPI.signedInInTests;
		}
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey) { return ""; }
	}

	public static class SteamMatchmaking
	{
		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby) { return SteamAPICall_t.Invalid; }
		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey) { return ""; }
		public static int GetNumLobbyMembers(CSteamID steamIDLobby) { return 0; }
		public static int GetLobbyMemberLimit(CSteamID steamIDLobby) { return 0; }
	}

	/// <summary>
	/// Server lists come back empty: the request completes with "no servers listed" on the next RunCallbacks. Only tests
	/// may list servers (listedInTests); each then responds before the request completes.
	/// </summary>
	public static class SteamMatchmakingServers
	{
		static uint lastRequest;
		internal static readonly List<gameserveritem_t> listedInTests = new List<gameserveritem_t>();

		public static HServerListRequest RequestInternetServerList(AppId_t iApp, MatchMakingKeyValuePair_t[] ppchFilters, uint nFilters, ISteamMatchmakingServerListResponse pRequestServersResponse)
		{
			var request = new HServerListRequest(++lastRequest);
			int listed = SteamAPI.signedInInTests ? listedInTests.Count : 0;
			PendingCallbacks.queue.Add(() =>
			{
				for (int i = 0; i < listed; i++) pRequestServersResponse.onServerResponded(request, i);
				pRequestServersResponse.onRefreshComplete(request, listed > 0 ? EMatchMakingServerResponse.eServerResponded : EMatchMakingServerResponse.eNoServersListedOnMasterServer);
			});
			return request;
		}

		public static gameserveritem_t GetServerDetails(HServerListRequest hRequest, int iServer) { return iServer < listedInTests.Count ? listedInTests[iServer] : null; }
		public static void ReleaseRequest(HServerListRequest hServerListRequest) { }
	}

	/// <summary>
	/// A game server starts on this machine: it needs no signed-in user and checks no ownership. It listens on no port
	/// and reaches no master server (no other host), so no client's server list shows it.
	/// </summary>
	public static class GameServer
	{
		internal static bool running;

		public static bool InitSafe(uint unIP, ushort usSteamPort, ushort usGamePort, ushort usQueryPort, EServerMode eServerMode, string pchVersionString)
		{
			running = true;
			return true;
		}
	}

	public static class SteamGameServer
	{
		public static bool InitGameServer(uint unIP, ushort usGamePort, ushort usQueryPort, uint unFlags, AppId_t nGameAppId, string pchVersionString) { return GameServer.running; }
		public static CSteamID GetSteamID() { return new CSteamID(0); }
		public static void LogOnAnonymous() { }
		public static void SetModDir(string pszModDir) { }
		public static void SetProduct(string pszProduct) { }
		public static void SetGameDescription(string pszGameDescription) { }
		public static void SetServerName(string pszServerName) { }
		public static void SetMapName(string pszMapName) { }
		public static void SetMaxPlayerCount(int cPlayersMax) { }
		public static void SetPasswordProtected(bool bPasswordProtected) { }
		public static void SetDedicatedServer(bool bDedicated) { }
		public static void EnableHeartbeats(bool bActive) { }
		public static void SetHeartbeatInterval(int iHeartbeatInterval) { }
		public static void ForceHeartbeat() { }
		public static void EndAuthSession(CSteamID steamID) { }
	}
}
