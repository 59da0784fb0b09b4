using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs a test on a game started anew: the game, the stand-ins, the start and these tests are loaded again into a
/// load context of their own, so every static (the engine's time, input and objects, the game's singletons) starts
/// from a clean state, as in a new process. The test is a lambda that captures nothing but the test class.
/// </summary>
public static class Fresh
{
	static readonly string[] LoadedAnew = { "Game", "Stubs", "Start", "Game.Tests" };

	class Context : AssemblyLoadContext
	{
		public Context() : base("fresh game", true) { }

		protected override Assembly Load(AssemblyName name)
		{
			if (Array.IndexOf(LoadedAnew, name.Name) < 0) return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}

	/// <summary>Runs the test in a fresh load context, with the user's documents and data in home (a new folder if null).</summary>
	public static void Run(Action test, string home = null)
	{
		if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
		{
			test();
			return;
		}
		bool ownHome = home == null;
		home = home ?? NewHome();
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
		var context = new Context();
		try
		{
			Assembly tests = context.LoadFromAssemblyName(typeof(Fresh).Assembly.GetName());
			MethodBase method = tests.ManifestModule.ResolveMethod(test.Method.MetadataToken);
			object target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true);
			method.Invoke(target, null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			context.Unload();
			if (ownHome) Directory.Delete(home, true);
		}
	}

	/// <summary>A new, empty home folder for the user of a test.</summary>
	public static string NewHome()
	{
		string home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		return home;
	}

	/// <summary>Boots the game as the start does and lets the splash screens pass to the main menu.</summary>
	public static void BootToMainMenu()
	{
		Start.Program.Boot();
		Player.RunFrames(600);
	}

	/// <summary>Types lines of input as the start reads them.</summary>
	public static void Type(params string[] lines)
	{
		foreach (string line in lines)
		{
			Start.Program.RunInputLine(line);
		}
	}

	/// <summary>Runs frames until the condition holds, at most ten seconds: a web reply comes in real time, the frames don't wait for it.</summary>
	public static void RunFramesUntil(Func<bool> condition)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < 10)
		{
			Player.Frame();
			Thread.Sleep(1);
		}
	}

	/// <summary>Runs frames until the condition holds, at most the given number of frames; false when it never did.</summary>
	public static bool RunFramesUntil(Func<bool> condition, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !condition(); i++)
		{
			Player.Frame();
		}
		return condition();
	}

	/// <summary>The same, passing a level's store (Return) and briefing (Space) on the way.</summary>
	public static bool PlayOnUntil(Func<bool> condition, int maxFrames)
	{
		return RunFramesUntil(() =>
		{
			if (GUIMenu.CurrentMenu == GUIManager.StoreMenu) Type("Return", "wait 30");
			else if (GUIMenu.CurrentMenu == GUIManager.MissionDetailsMenu) Type("Space", "wait 30");
			return condition();
		}, maxFrames);
	}

	/// <summary>
	/// Boots a development build (the game's debug keys work) and plays a new campaign from the garage, on the first bike
	/// and rider, to the start of its first mission, unpaused.
	/// </summary>
	public static void PlayFirstCampaignMission()
	{
		PlayFirstCampaignMission(null);
	}

	/// <summary>
	/// The same with the mission of the given kind forced in each level (as a developer forces one in the scene manager),
	/// in a development build or not.
	/// </summary>
	public static void PlayFirstCampaignMission(Type missionKind, bool development = true)
	{
		PlayCampaignMission(missionKind, 0, development);
	}

	/// <summary>The same in the campaign continued at the given level, as a saved campaign is continued from the main menu.</summary>
	public static void PlayCampaignMission(Type missionKind, int levelIndex, bool development = true)
	{
		Player.IsDevelopmentBuild = development;
		BootToMainMenu();
		if (levelIndex > 0) SavedDataManager.CurrentProfileSave.crashRestoreState = new CampaignState { levelIndex = levelIndex }; // the level select offers Continue first
		if (missionKind != null) UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (RRSceneManager.Instance != null)
				RRSceneManager.Instance.DEBUG_forcedMission = RRSceneManager.Instance.GetAllAvailableMissions(RRMission.Group.A).First(m => m.GetType() == missionKind);
		}; // after the boot, so after the start builds the level
		Type("Space", "wait 60", "Space", "wait 300", "Space", "Space", "Space");
		if (!PlayOnUntil(() => RRMission.IsMissionActuated, 3600)) throw new InvalidOperationException("The first mission didn't start.");
		Player.RunFrames(30); // the game unpauses over a quarter of a second
	}

	/// <summary>Runs the test with the stand-in of the studio's web server started and the game's web requests pointed at it.</summary>
	public static void WithWebServer(Action<StudioWebServer> test)
	{
		using (var server = new StudioWebServer())
		{
			Environment.SetEnvironmentVariable(WWW.ServerSetting, server.Address);
			try { test(server); }
			finally { Environment.SetEnvironmentVariable(WWW.ServerSetting, null); }
		}
	}

	/// <summary>The user's documents folder, where the game keeps its settings and saves.</summary>
	public static string Documents { get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); } }
}
