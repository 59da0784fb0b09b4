using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class OnlineTests
{
	const ushort Port = 7777;

	/// <summary>Test-only: the server on this machine (this process is host and client) listed in Steam's server list.</summary>
	static void ListServerOnThisMachine()
	{
		var server = new gameserveritem_t { serverName = "Test server", gameDescription = "0", m_nMaxPlayers = 10, m_nServerVersion = OnlineMultiplayerController.currentVersionNumber };
		server.m_NetAdr.ip = 0x7F000001;
		server.m_NetAdr.connectionPort = Port;
		SteamMatchmakingServers.listedInTests.Add(server);
		NetworkServer.Listen(Port);
		NetworkManager.networkSceneName = RRScene.ImminentDeath.GetName();
	}

	/// <summary>Signed in to Steam, the player opens Online and finds the listed server; the join menu shows.</summary>
	static void FindAndJoin()
	{
		SteamAPI.signedInInTests = true;
		Fresh.BootToMainMenu();
		ListServerOnThisMachine();
		// Online is the sixth button of the main menu; Find Server is the popup's first.
		Fresh.Type("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 60", "Space");
		Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.MultiplayerJoinMenu, 1200);
	}

	/// <summary>The player joins the server and the race; another computer's player joins the same team.</summary>
	static MultiplayerActorController JoinWithATeamMate()
	{
		FindAndJoin();
		Fresh.Type("Space", "wait 30");
		return TeamMateJoins("Team mate");
	}

	/// <summary>Another computer's player joins the team of this computer's player.</summary>
	static MultiplayerActorController TeamMateJoins(string name)
	{
		NetworkConnection other = NetworkServer.Accept();
		NetworkManager.singleton.OnServerAddPlayer(other, 0);
		Player.RunFrames(1); // the team mate's actor starts
		var teamMate = other.playerControllers[0].unetView.GetComponent<MultiplayerActorController>();
		teamMate.CmdSendServerMyLoadoutChoices(LocalPlayer.syncMyTeamInt, 1, 0, name);
		return teamMate;
	}

	/// <summary>Whether this computer shows the message that the named player was kicked.</summary>
	static bool ShowsKicked(string name)
	{
		string message = string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.PlayerKicked, name);
		return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(label => label.text == message);
	}

	static string DialogText { get { return GUIManager.ConfirmationDialog.GetComponentsInChildren<UILabel>(true).First(label => label.name == "promptLabel").text; } }

	static MultiplayerActorController LocalPlayer { get { return OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript; } }

	/// <summary>The start run as a program of its own, with its standard input; what it prints and logs.</summary>
	static string RunStart(string input, params string[] args)
	{
		return RunStart(input, () => true, args);
	}

	/// <summary>The same, its input left open (the start waits for the next line) until the condition holds, ten seconds at most.</summary>
	static string RunStart(string input, Func<bool> untilBeforeEnd, params string[] args)
	{
		var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
		foreach (string arg in args) start.ArgumentList.Add(arg);
		start.Environment["HOME"] = Fresh.NewHome();
		using (Process process = Process.Start(start))
		{
			var errors = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(input);
			process.StandardInput.Flush();
			for (var clock = Stopwatch.StartNew(); !untilBeforeEnd() && clock.Elapsed.TotalSeconds < 10; ) System.Threading.Thread.Sleep(10);
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Directory.Delete(start.Environment["HOME"], true);
			return output + errors.Result;
		}
	}

	[Fact]
	public void AnInviteFromTheCommandLineEndsInTheConnectionFailureAndTheMainMenu()
	{
		string run = RunStart("wait 900\n", "+connect_lobby", "109775241021923456");
		Assert.Contains("dialog: Server connection failed.", run);
		Assert.DoesNotContain("Exception", run);
		Assert.Contains("menu: mainMenu, selected: affirmativeButton\nthe game quit", run);
	}

	[Fact]
	public void TheDedicatedServerStartsFromTheCommandLineAndChangesItsTrafficAndSceneOnItsConsole()
	{
		string run = RunStart("wait 60\nstatus\ntraffic:50\ntraffic off\nchange scene\nwait 300\n", "-batchmode", "-nographics", "7790", "8790", "27071", "Test server");
		Assert.Contains("successfully made server!!!!", run);
		Assert.Contains("setting traffic to none", run);
		Assert.DoesNotContain("Failed to snap", run);
		Assert.DoesNotContain("A second RROverseerPlaceholder", run);
		Assert.Contains("Players 0 ServerName Test server GamePort 7790", run);
		Assert.Contains("changing scene to: ", run);
		Assert.Contains("Disabling Scene Manager because we're in online mode.", run.Substring(run.LastIndexOf("changing scene to: "))); // the new scene's manager started
		Assert.DoesNotContain("Exception", run);
	}

	[Fact]
	public void ADedicatedServerReportsItsPlayersToTheStudiosList()
	{
		using (var web = new StudioWebServer())
		{
			Environment.SetEnvironmentVariable(WWW.ServerSetting, web.Address);
			try { RunStart("wait 1900\n", () => web.ServerPlayers.Count > 0, "-batchmode", "-nographics", "7791", "8791", "27072", "Test server"); }
			finally { Environment.SetEnvironmentVariable(WWW.ServerSetting, null); }
			Assert.Equal("0", web.ServerPlayers.Single(server => server.Key.EndsWith(":7791")).Value);
		}
	}

	[Fact]
	public void AClientFindsTheServerAndJoinsIt()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			FindAndJoin();
			Assert.Same(GUIManager.MultiplayerJoinMenu, GUIMenu.CurrentMenu);
			Assert.Equal(RRScene.ImminentDeath.GetName(), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.True(LocalPlayer.isLocalPlayer);
			Fresh.RunFramesUntil(() => server.JoinLog.Count > 0);
			Assert.Contains(server.JoinLog, entry => entry.Contains("serverName=Test_server"));
		}));
	}

	[Fact]
	public void TheLobbysLoadoutReachesTheServerAndPlayPutsThePlayerInTheRace()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			FindAndJoin();
			// The join menu: any key goes to the choices. Weapons are the third row; the team is the sixth.
			Fresh.Type("DownArrow", "DownArrow", "Space", "wait 30");
			Assert.Same(GUIManager.OnlineWeaponSelectMenu, GUIMenu.CurrentMenu);
			Fresh.Type("Escape", "wait 30", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "RightArrow");
			Fresh.Type("UpArrow", "UpArrow", "UpArrow", "UpArrow", "UpArrow", "Space", "wait 30");

			Assert.Equal(new[] { BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.DefaultPlayerWeapon }, BradaNo.Tools.Manager<RROverseer>.Instance.persistentOnlineData.chosenWeapons);
			Assert.True(LocalPlayer.syncPlayerHasJoinedGame);
			Assert.Equal((int)OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM, LocalPlayer.syncMyTeamInt); // not the red team the slider starts on
			Assert.Equal(OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM, LocalPlayer.myTeam);
			Assert.Contains(OnlineMultiplayerController.Instance.raceStartPositions.blueTeamStartPositions, slot => slot.position.x == LocalPlayer.associatedActor.Bike.transform.position.x); // on the blue team's start
			Assert.Equal(1, LocalPlayer.syncRider);
			Assert.Equal(0, LocalPlayer.syncBike);
			Assert.True(LocalPlayer.actorHasBeenSetup);
			Assert.Contains(LocalPlayer.associatedActor, OnlineMultiplayerController.Instance.ParticipantsInTheRace);
			Assert.True(Fresh.RunFramesUntil(() => OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE, 1200));
			Assert.True(LocalPlayer.associatedActor.ActorController.AllowInput);
			Assert.Contains(LocalPlayer.associatedActor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory, weapon => weapon != null && weapon.WeaponName == BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.DefaultPlayerWeapon.WeaponName);
		}));
	}

	[Fact]
	public void AMatchEndsWithTheResultsTheStatsAndTheExperienceGained()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			FindAndJoin();
			Fresh.Type("Space");
			RoadNode[] road = OnlineMultiplayerController.Instance.roadData.nodes;
			while (!GUIManager.MultiplayerMatchResultsMenu.isShowing)
			{
				// Each race, the bike rides to the end of the road, which the engine would move it along.
				Assert.True(Fresh.RunFramesUntil(() => OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE || GUIManager.MultiplayerMatchResultsMenu.isShowing, 1800));
				LocalPlayer.associatedActor.Bike.Rigidbody.position = road[road.Length - 2].position;
				Assert.True(Fresh.RunFramesUntil(() => OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.END_OF_RACE, 60));
			}
			Assert.Equal(3, OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncRedTeamRoundsWon);
			Assert.Equal(3, LocalPlayer.localPlayerOnlineStats.syncRacesFinished);
			Assert.Equal(1, LocalPlayer.localPlayerOnlineStats.bestRacePosition);
			Assert.True(Fresh.RunFramesUntil(() => SavedDataManager.CurrentProfileSettings.onlinePlayerExperience > 0, 600));
		}));
	}

	[Fact]
	public void ATeamVoteKicksThePlayerVotedOut()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			// Another computer's player asks the team to kick this computer's player.
			MultiplayerActorController teamMate = JoinWithATeamMate();
			teamMate.CmdStartKickPlayerVote(LocalPlayer.netId, teamMate.netId);

			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.MainMenu && GUIPopup.CurrentPopup == GUIManager.ConfirmationDialog, 1200));
			Assert.Equal("You were kicked from the game.", DialogText);
		}));
	}

	[Fact]
	public void ThePauseMenusKickPlayersMenuKicksATeamMateByVote()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			JoinWithATeamMate();
			Assert.True(Fresh.RunFramesUntil(() => LocalPlayer.associatedActor.ActorController.AllowInput, 1200));

			// Escape pauses; Kick Players is the pause menu's fifth button; the team mate is the first; Up selects Yes.
			Fresh.Type("Escape", "wait 30", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 30");
			Assert.Same(GUIManager.KickPlayersMenu, GUIMenu.CurrentMenu);
			Fresh.Type("Space", "wait 30", "UpArrow", "Space", "wait 30", "Space", "wait 30");
			Assert.Same(GUIManager.PauseMenu, GUIMenu.CurrentMenu);
			Assert.True(ShowsKicked("Team mate"));
		}));
	}

	[Fact]
	public void OnATeamMatesVoteTheVotePopupTakesThePlayersYes()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			// Of the player's two team mates on other computers, one asks to kick the other; the second vote is this player's.
			MultiplayerActorController caller = JoinWithATeamMate(), votedOn = TeamMateJoins("Voted on");
			Assert.True(Fresh.RunFramesUntil(() => LocalPlayer.associatedActor.ActorController.AllowInput, 1200));
			caller.CmdStartKickPlayerVote(votedOn.netId, caller.netId);
			Player.RunFrames(1);
			var popup = LocalPlayer.associatedActor.AssociatedPlayer.rrHUD.GetComponentInChildren<KickPlayerVotePopup>();
			Assert.NotNull(popup);
			Assert.False(ShowsKicked("Voted on"));

			Fresh.Type("F1", "wait 1"); // the yes key
			Assert.False(popup.gameObject.activeSelf);
			Assert.True(ShowsKicked("Voted on"));
		}));
	}

	[Fact]
	public void APlayerWhoDoesNotJoinTheRaceInTimeIdlesOut()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			FindAndJoin();
			Player.RunFrames(60 * 300);
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.MainMenu && GUIPopup.CurrentPopup == GUIManager.ConfirmationDialog, 600));
			Assert.Equal("You idled out of the game.", DialogText);
		}));
	}
}
