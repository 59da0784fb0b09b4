// Stand-in for Steamworks.NET's handles, ids, enums and callback structs (namespace Steamworks). The project's own
// Steamworks/CallbackIdentities.cs holds CallbackIdentityAttribute (internal to the game), so these structs go
// without it; nothing reads it.
using System.Text;

namespace Steamworks
{
	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0);
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
		public override string ToString() { return m_AppId.ToString(); }
	}

	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
		public override string ToString() { return m_GameID.ToString(); }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }
		public static explicit operator CSteamID(ulong value) { return new CSteamID(value); }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct HAuthTicket
	{
		public static readonly HAuthTicket Invalid = new HAuthTicket(0);
		public uint m_HAuthTicket;
		public HAuthTicket(uint value) { m_HAuthTicket = value; }
		public static bool operator ==(HAuthTicket x, HAuthTicket y) { return x.m_HAuthTicket == y.m_HAuthTicket; }
		public static bool operator !=(HAuthTicket x, HAuthTicket y) { return !(x == y); }
		public override string ToString() { return m_HAuthTicket.ToString(); }
	}

	public struct HServerListRequest
	{
		public static readonly HServerListRequest Invalid = new HServerListRequest(0);
		public uint m_HServerListRequest;
		public HServerListRequest(uint value) { m_HServerListRequest = value; }
		public override string ToString() { return m_HServerListRequest.ToString(); }
	}

	public struct SteamAPICall_t
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
		public override string ToString() { return m_SteamAPICall.ToString(); }
	}

	public struct MatchMakingKeyValuePair_t { public string m_szKey, m_szValue; }

	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	public enum EResult { k_EResultOK = 1, k_EResultInvalidParam = 8 }
	public enum EChatRoomEnterResponse { k_EChatRoomEnterResponseSuccess = 1 }
	public enum EMatchMakingServerResponse { eServerResponded = 0, eServerFailedToRespond = 1, eNoServersListedOnMasterServer = 2 }
	public enum EOverlayToStoreFlag { k_EOverlayToStoreFlag_AddToCartAndShow = 2 }
	public enum EServerMode { eServerModeNoAuthentication = 1 }

	public struct LobbyEnter_t
	{
		public const int k_iCallback = 504;
		public ulong m_ulSteamIDLobby;
		public uint m_rgfChatPermissions;
		public bool m_bLocked;
		public uint m_EChatRoomEnterResponse;
	}

	public struct LobbyInvite_t
	{
		public const int k_iCallback = 503;
		public ulong m_ulSteamIDUser;
		public ulong m_ulSteamIDLobby;
		public ulong m_ulGameID;
	}

	public struct GameLobbyJoinRequested_t
	{
		public CSteamID m_steamIDLobby;
		public CSteamID m_steamIDFriend;
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nMaxProgress;
	}

	/// <summary>A game server's address as the server list gives it.</summary>
	public class servernetadr_t
	{
		internal uint ip;
		internal ushort connectionPort;
		public uint GetIP() { return ip; }
		public ushort GetConnectionPort() { return connectionPort; }
	}

	/// <summary>One entry of a server list.</summary>
	public class gameserveritem_t
	{
		internal string serverName = "", gameDescription = "";
		public servernetadr_t m_NetAdr = new servernetadr_t();
		public int m_nPing;
		public int m_nMaxPlayers;
		public int m_nServerVersion;
		public CSteamID m_steamID;
		public string GetServerName() { return serverName; }
		public string GetGameDescription() { return gameDescription; }
	}
}
