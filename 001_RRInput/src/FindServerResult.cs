/// <summary>
/// Result of a server search: connection details when a server was found, or an error message.
/// </summary>
public class FindServerResult
{
    public MultiplayerServerConnectionInfo ConnectionInfo { get; set; }
    public string Error { get; set; }
}
