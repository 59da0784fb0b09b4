// Stand-in for the studio's web server, the pages the game calls: the online check, the name-a-character DLC's names
// (handed back as rider names), the e-mail catcher, the dedicated servers' player counts and the join log. It keeps
// what it is sent while it runs. Start: dotnet run --project stubs/WebServer -- [port, 5080] [online check's answer, TRUE]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class StudioWebServer : IDisposable
{
	/// <summary>The online check's answer: TRUE, FALSE, SOON, HIDE or OPTIONS.</summary>
	public string Online = "TRUE";
	/// <summary>By Steam id: the name given for the name-a-character DLC, the e-mail address given to the e-mail catcher.</summary>
	public readonly Dictionary<string, string> CharacterNames = new Dictionary<string, string>(), Emails = new Dictionary<string, string>();
	/// <summary>By dedicated server (its address and game port): its number of players.</summary>
	public readonly Dictionary<string, string> ServerPlayers = new Dictionary<string, string>();
	public readonly List<string> JoinLog = new List<string>();
	/// <summary>Where it answers, e.g. http://127.0.0.1:5080, the value for the game's STUDIO_WEB_SERVER setting.</summary>
	public readonly string Address;
	readonly HttpListener listener = new HttpListener();

	/// <summary>Answers on the port of this machine's loopback address (a free one if 0).</summary>
	public StudioWebServer(int port = 0)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Address = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Address + "/");
		listener.Start();
		Task.Run(() => Listen());
	}

	public static void Main(string[] args)
	{
		using (var server = new StudioWebServer(args.Length > 0 ? int.Parse(args[0]) : 5080))
		{
			if (args.Length > 1) server.Online = args[1];
			Console.WriteLine("Studio web server stand-in at " + server.Address + ", online check answers " + server.Online
				+ ". Start the game with STUDIO_WEB_SERVER=" + server.Address + "; Ctrl+C stops this.");
			Thread.Sleep(Timeout.Infinite);
		}
	}

	void Listen()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (HttpListenerException) { return; }
			catch (ObjectDisposedException) { return; }
			NameValueCollection fields = HttpUtility.ParseQueryString(context.Request.Url.Query);
			using (var body = new StreamReader(context.Request.InputStream)) fields.Add(HttpUtility.ParseQueryString(body.ReadToEnd()));
			string answer;
			lock (this) answer = Answer(context.Request.Url.AbsolutePath, fields, context.Request.RemoteEndPoint.Address.ToString());
			Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + (answer ?? "not found"));
			context.Response.StatusCode = answer == null ? 404 : 200;
			byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	/// <summary>The page's reply, as the game reads it; null for a page that isn't there.</summary>
	string Answer(string path, NameValueCollection fields, string sender)
	{
		string steamID = fields["steamID"];
		switch (path)
		{
			case "/roadRedemption/multiplayer.php":
				return Online;
			case "/roadRedemption/EmailAndCharacterNameDLCAdd.php":
				bool named = CharacterNames.ContainsKey(steamID);
				CharacterNames[steamID] = fields["characterName"];
				return named ? "DLC_CHARACTER_SUBMIT_SUCCESS_OVERRIDE" : "DLC_CHARACTER_SUBMIT_SUCCESS";
			case "/roadRedemption/GetRiderNamesFromServer.php":
				return "CHARACTER_NAME_RETRIEVE_SUCCESS|" + string.Join("|", CharacterNames.Values);
			case "/roadRedemption/CheckForEmailCatcher_NewVersion.php":
				return Emails.ContainsKey(steamID) ? "EMAIL_ADDRESS_ALREADY_GIVEN" : "DISPLAY_EMAIL_CATCHER";
			case "/roadRedemption/EmailAndCharacterNameDLCAdd_withCountry.php":
				Emails[steamID] = fields["email_address"];
				return "EMAIL_ADDRESS_SUBMIT_SUCCESS";
			case "/rronline/userUpdateMultipleServers.php":
				ServerPlayers[sender + ":" + fields["port_number"]] = fields["user_number"];
				return "SERVER_UPDATED";
			case "/roadRedemption/ServerJoinLog.php":
				JoinLog.Add(fields.ToString());
				return "JOIN_LOGGED";
		}
		return null;
	}

	public void Dispose()
	{
		listener.Close();
	}
}
