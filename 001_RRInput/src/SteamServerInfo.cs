using Steamworks;

public class SteamServerInfo
{
	public string serverName;
	public CSteamID serverSteamID;
	public int serverPing;
	public servernetadr_t serverNetInfo;
	public int serverPlayerCount;
	public int serverMaxPlayerCount;
	public string errorMessage; // this is where the error message will go
	public int serverVersion;
}
