/// <summary>
/// Holds the address, port, player count and Steam entry of the chosen server.
/// </summary>
public class MultiplayerServerConnectionInfo
{
	public string IpAddress { get; set; }

	public int PortNumber { get; set; }

	public int NumberOfPlayers { get; internal set; }

	public SteamServerInfo SteamServerInfo { get; set; }
}
