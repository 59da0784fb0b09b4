/*
 * Requests Steam's internet server list for one app, collects the servers that respond with a
 * usable player count, and picks one when the refresh completes. FindServerOnPlatform stores the
 * seat requirement and result callback in fields. The Steam callbacks OnServerResponded and
 * OnRefreshComplete read those fields later, so starting a new search replaces them.
 * FindBestServer filters by free seats, version and ping, and returns either a server or an info
 * object holding only an errorMessage. After selection, each outcome is logged through
 * mainMenuFindServerPopup before the callback runs, so that field must be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using I2.Loc;
using Steamworks;
using UnityEngine;

public class SteamServerFinder : ServerFinder
{
	private uint appId = 300380;

	private ISteamMatchmakingServerListResponse serverListResponse;

	/// <summary>
	/// Starts out Invalid. It is replaced by each RequestInternetServerList call, and the previous
	/// handle is released first.
	/// </summary>
	private HServerListRequest serverListRequest = HServerListRequest.Invalid;

	/// <summary>
	/// Servers with a ping strictly below this value are preferred in FindBestServer.
	/// </summary>
	private int idealPingThreshold = 165;

	private Action<FindServerResult> findServerCallback;

	private int numberOfEmptySteatsNeeded;

	/// <summary>
	/// Cleared at the start of each search, filled by OnServerResponded, and replaced by a
	/// ping-sorted copy in FindBestServer.
	/// </summary>
	public List<SteamServerInfo> listOfServers = new List<SteamServerInfo> ();

	protected override void FindServerOnPlatform (int numberOfEmptySteatsNeeded, Action<FindServerResult> findServerCallback)
	{
		this.numberOfEmptySteatsNeeded = numberOfEmptySteatsNeeded;
		this.findServerCallback = findServerCallback;
		listOfServers.Clear ();
		serverListResponse = new ISteamMatchmakingServerListResponse (OnServerResponded, OnServerFailedToRespond, OnRefreshComplete);
		// Without an initialized Steam, the error callback runs at once and no list request is
		// made.
		if (!SteamManager.IsInitialized) {
			findServerCallback (
				new FindServerResult { ConnectionInfo = null, Error = ScriptLocalization.GUI_Online.SteamConnectionError }
			);
			return;
		}
		SteamMatchmakingServers.ReleaseRequest (serverListRequest);
		serverListRequest = HServerListRequest.Invalid;
		// An empty filter array with count 0 asks for every listed server of the app. All
		// filtering is done in this class.
		serverListRequest = SteamMatchmakingServers.RequestInternetServerList (new AppId_t (appId), new MatchMakingKeyValuePair_t[] { }, 0, serverListResponse);
	}

	private void OnServerResponded (HServerListRequest hRequest, int iServer)
	{
		PDLogger.LogAlways ("OnServerResponded: " + hRequest + " - " + iServer);
		gameserveritem_t server = SteamMatchmakingServers.GetServerDetails (hRequest, iServer);

		int serverVersion = server.m_nServerVersion;

		PDLogger.LogAlways ("version: " + serverVersion);

		CSteamID serverSteamID = server.m_steamID;

		PDLogger.LogAlways ("server name: " + server.GetServerName () + " server steamID: " + serverSteamID + " server ping: " + server.m_nPing + " server ip: " + RRUtility.LongToIP (server.m_NetAdr.GetIP ()));

		SteamServerInfo serverInfo = new SteamServerInfo ();
		int parsedPlayerCount;
		// The game description is read as the current player count. A server whose description is
		// not an integer is never added to the list.
		if (!int.TryParse (server.GetGameDescription (), out parsedPlayerCount)) {
			PDLogger.LogAlways ("Server game description is not a player count");
			return;
		}
		serverInfo.serverPlayerCount = parsedPlayerCount;
		// A count of -1 marks a server that is still loading, and it is skipped.
		if (serverInfo.serverPlayerCount == -1) {
			PDLogger.LogAlways ("Server is still loading up");
			return;
		}
		serverInfo.serverMaxPlayerCount = server.m_nMaxPlayers;
		// This check only logs. The server is still added, and seat filtering happens in
		// FindBestServer.
		if ((serverInfo.serverMaxPlayerCount - serverInfo.serverPlayerCount) < numberOfEmptySteatsNeeded) {
			PDLogger.LogAlways ("server is filled, according to the game description there are already: " + serverInfo.serverPlayerCount + " players");
		}

		serverInfo.serverName = server.GetServerName ();
		serverInfo.serverSteamID = server.m_steamID;
		serverInfo.serverPing = server.m_nPing;
		serverInfo.serverNetInfo = server.m_NetAdr;
		serverInfo.serverVersion = server.m_nServerVersion;

		listOfServers.Add (serverInfo);
	}

	private void OnRefreshComplete (HServerListRequest hRequest, EMatchMakingServerResponse response)
	{
		PDLogger.LogAlways ("OnRefreshComplete: " + hRequest + " - " + response);
		// Two Steam responses map directly to localized errors. Any other response, including
		// success, goes on to server selection.
		if (response == EMatchMakingServerResponse.eNoServersListedOnMasterServer) {
			findServerCallback (
				new FindServerResult { ConnectionInfo = null, Error = ScriptLocalization.GUI_Online.SteamServersError }
			);
			return;
		}
		if (response == EMatchMakingServerResponse.eServerFailedToRespond) {
			findServerCallback (
				new FindServerResult {
					ConnectionInfo = null, 
					Error = ScriptLocalization.GUI_Online.SteamConnectionError
				}
			);
			return;
		}
		SteamServerInfo bestServer = FindBestServer ();
		if (string.IsNullOrEmpty (bestServer.errorMessage)) {
			// The query-string fragment replaces spaces in the server name with underscores, then
			// escapes it, so "My Server" becomes "My_Server".
			string additionalInfo = GetUserDataURLAppendForLogEntry () + "&serverName=" + Uri.EscapeDataString ((bestServer.serverName ?? string.Empty).Replace (" ", "_")) + "&steamServerID=" + bestServer.serverSteamID.ToString () +
										 "&serverPlayerCount=" + bestServer.serverPlayerCount.ToString () + "&serverPing=" + bestServer.serverPing.ToString ();

			mainMenuFindServerPopup.StartLogServerJoinAttemptToDatabaseCoroutine (additionalInfo);

			MultiplayerServerConnectionInfo c2 = new MultiplayerServerConnectionInfo ();
			// The IP is converted from its integer form with RRUtility.LongToIP, and the port
			// comes from the server's connection port.
			c2.IpAddress = RRUtility.LongToIP (bestServer.serverNetInfo.GetIP ());
			c2.PortNumber = bestServer.serverNetInfo.GetConnectionPort ();
			c2.SteamServerInfo = bestServer;
			c2.NumberOfPlayers = bestServer.serverPlayerCount;
			Debug.Log ("best server to join found has IP address: " + c2.IpAddress);
			findServerCallback (
				new FindServerResult { ConnectionInfo = c2, Error = string.Empty }
			);
		} else {
			// When no server is chosen, only the error message is appended to the user details.
			string additionalInfo = GetUserDataURLAppendForLogEntry () + "&serverErrorMessage=" + bestServer.errorMessage;
			mainMenuFindServerPopup.StartLogServerJoinAttemptToDatabaseCoroutine (additionalInfo);
			Debug.Log ("no servers were found");
			findServerCallback (
				new FindServerResult { ConnectionInfo = null, Error = bestServer.errorMessage }
			);
		}
	}

	/// <summary>
	/// The order of the checks decides which error is returned: an empty list, then all servers
	/// full, then no matching version, then not enough free seats anywhere. Each check looks across
	/// all servers on its own.
	/// </summary>
	private SteamServerInfo FindBestServer ()
	{
		int bestServerCalculation = int.MaxValue;

		//Sort by lowest ping first
		listOfServers = listOfServers.OrderBy (serverInfo => serverInfo.serverPing).ToList ();

		SteamServerInfo bestServer = null;
		if (listOfServers.Count == 0) {
			PDLogger.LogAlways ("listOfServers is empty in FindBestServer()");
			return new SteamServerInfo {
				errorMessage = ScriptLocalization.GUI_Online.NoServersError
			};
		} else {

			bestServer = listOfServers [0];
		}
		// check for filled up servers
		if (!listOfServers.Any (s => s.serverPlayerCount < s.serverMaxPlayerCount)) {
			PDLogger.LogAlways ("No server found with serverPlayerCount < serverMaxPlayerCount in FindBestServer()");
			return new SteamServerInfo {
				errorMessage = ScriptLocalization.GUI_Online.ServersFullError
			};
		}
		// check for servers running the current version
		if (!listOfServers.Any (s => s.serverVersion == OnlineMultiplayerController.currentVersionNumber)) {
			PDLogger.LogAlwaysFormat ("No server found with serverVersion == OnlineMultiplayerController.currentVersionNumber.  Current Version: {0}.", OnlineMultiplayerController.currentVersionNumber);
			return new SteamServerInfo {
				errorMessage = ScriptLocalization.GUI_Online.UpdateClientError
			};
		}

		// check for servers with enough empty seats
		if (!listOfServers.Any (s => s.serverMaxPlayerCount - s.serverPlayerCount >= numberOfEmptySteatsNeeded)) {
			PDLogger.LogAlways ("No server found with serverMaxPlayerCount - serverPlayerCount >= numberOfEmptySteatsNeeded in FindBestServer()");
			return new SteamServerInfo {
				errorMessage = ScriptLocalization.GUI_Online.NoEmptySeatsError
			};
		}

		// remove servers that aren't the current client version
		var matchingVersionServerList = listOfServers.Where (s => s.serverVersion == OnlineMultiplayerController.currentVersionNumber).ToList ();
		var notFullServerList = matchingVersionServerList.Where (s => s.serverMaxPlayerCount - s.serverPlayerCount >= numberOfEmptySteatsNeeded).ToList ();
		// When numberOfEmptySteatsNeeded is at least 1, the earlier filter already implies this
		// one. When it is 0, this filter drops full servers.
		var notEmptyServerList = notFullServerList.Where (s => s.serverPlayerCount < s.serverMaxPlayerCount).ToList ();
		if (notEmptyServerList.Count == 0) {
			PDLogger.LogAlways ("No server of the current version has enough empty seats in FindBestServer()");
			return new SteamServerInfo {
				errorMessage = ScriptLocalization.GUI_Online.NoEmptySeatsError
			};
		}

		var serversWithPingBelowThreshold = notEmptyServerList.Where (s => s.serverPing < idealPingThreshold)
			.ToList ();
	
		if (serversWithPingBelowThreshold.Count > 0) {
			// best server found is either filled up more and the first in the list cuz it was sorted by lowest ping earlier
			bestServer = serversWithPingBelowThreshold.First (s => s.serverPlayerCount == serversWithPingBelowThreshold.Max (t => t.serverPlayerCount));
		} else {
			foreach (SteamServerInfo serverItem in notEmptyServerList) {
				// we actually want to lower number to mean better server so we subtract
				PDLogger.LogAlways ("checking server: " + serverItem.serverName + " with ping " + serverItem.serverPing + " and player count " + serverItem.serverPlayerCount + " and version number " + serverItem.serverVersion + " and by the way my version number is " + OnlineMultiplayerController.currentVersionNumber);
				// The score is ping plus 11 for each free seat beyond those needed, and the lowest
				// score wins. Ping 200 with 8 max, 3 players and 1 needed scores 244. Ping 230
				// with 6 players scores 241 and replaces it. The strict comparison keeps the
				// earlier, lower-ping server on a tie.
				int bestServerCalc = serverItem.serverPing + ((serverItem.serverMaxPlayerCount - serverItem.serverPlayerCount - numberOfEmptySteatsNeeded) * 11);

				if (bestServerCalc < bestServerCalculation) {
					PDLogger.LogAlways ("new best server found based on server calculation: " + serverItem.serverName);
					bestServer = serverItem;
					bestServerCalculation = bestServerCalc;
				}
			}
		}
		Debug.Log ("Best server is: " + bestServer.serverName);
		return bestServer;
	}

	/// <summary>
	/// Servers that fail to respond are only logged and never added to the list.
	/// </summary>
	private void OnServerFailedToRespond (HServerListRequest hRequest, int iServer)
	{
		PDLogger.LogAlways ("OnServerFailedToRespond: " + hRequest + " - " + iServer);
	}

	/// <summary>
	/// Builds a query string with the user's Steam ID, persona name and IP country from SteamUtils.
	/// Spaces in the persona name become underscores before it is escaped.
	/// </summary>
	string GetUserDataURLAppendForLogEntry ()
	{
		string userSteamID = SteamUser.GetSteamID ().ToString ();
		string userPersonaName = SteamFriends.GetPersonaName ();
		string userCountry = SteamUtils.GetIPCountry ();
		return "steamUserID=" + userSteamID + "&steamPersonaName=" + Uri.EscapeDataString ((userPersonaName ?? string.Empty).Replace (" ", "_")) + "&steamUserCountry=" + userCountry;
	}
}
