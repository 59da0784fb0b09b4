using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The start: does the engine's part. It calls the [RuntimeInitializeOnLoadMethod] methods, loads the first scene,
	/// then runs the player loop. Each line of standard input is a key pressed for one frame (a KeyCode name such as Return, DownArrow,
	/// Escape or Joystick1Button0), "wait N" frames, or "pad" (plugs in a gamepad); at the end of input it runs a few more frames and quits.
	/// With --development it runs as a development build, where the game's debug keys work; with --scene NAME it opens
	/// that scene first. With -batchmode or -nographics it is the dedicated server (Online.cs), and each line but "wait N"
	/// is typed on the server's console.
	/// </summary>
	public static class Program
	{
		// Ten seconds: enough for the splash screens to pass when no key is typed.
		const int FramesAtEnd = 600;

		public static int Main(string[] args)
		{
			Player.IsDevelopmentBuild = Array.IndexOf(args, "--development") >= 0;
			Online.ReadCommandLine(args);
			int scene = Array.IndexOf(args, "--scene");
			string firstScene = scene >= 0 && scene + 1 < args.Length ? args[scene + 1] : null;
			string[] scenes = RRSceneExtensions.GameplayScenes.Select(s => s.GetName()).Concat(new[] { FirstScene.MissionTestLoaderScene }).ToArray();
			if (firstScene != null && !scenes.Contains(firstScene))
			{
				Console.Error.WriteLine("--scene: \"" + firstScene + "\" is no scene to open; it takes " + string.Join(", ", scenes));
				return 1;
			}
			Boot(firstScene);
			string line;
			while (!Player.QuitRequested && (line = Console.In.ReadLine()) != null)
			{
				RunInputLine(line.Trim());
				PrintShown();
			}
			if (!Player.QuitRequested)
			{
				Player.RunFrames(FramesAtEnd);
				PrintShown();
				Player.Quit();
			}
			Console.WriteLine("the game quit");
			return 0;
		}

		/// <summary>
		/// Does what the engine does when the game starts: up to the first scene's objects waking. The first scene is the
		/// build's (the opening splash) unless another is named, as the editor plays any scene.
		/// </summary>
		public static void Boot(string firstScene = null)
		{
			// A desktop user has a documents folder, where the game keeps its settings and saves.
			Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
			Player.RunInitializeOnLoadMethods(typeof(RROverseer).Assembly);
			Level.Register();
			FirstScene.Load(firstScene);
		}

		/// <summary>Runs the frames that one line of input asks for.</summary>
		public static void RunInputLine(string line)
		{
			if (line.Length == 0) return;
			int frames;
			if (line.StartsWith("wait ", StringComparison.OrdinalIgnoreCase) && int.TryParse(line.Substring(5).Trim(), out frames))
			{
				Player.RunFrames(frames);
				return;
			}
			if (Online.ConsoleLine(line)) return;
			if (line.StartsWith("pad", StringComparison.OrdinalIgnoreCase))
			{
				PlugInPad(line.Substring(3).Trim());
				return;
			}
			KeyCode key;
			if (!Enum.TryParse(line, true, out key))
			{
				Console.Error.WriteLine("Unknown key: " + line);
				return;
			}
			Input.SetKey(key, true);
			Player.RunFrames(1);
			Input.SetKey(key, false);
			Player.RunFrames(1);
		}

		/// <summary>Plugs in one more gamepad, with the name the device gives (a plain pad when none is given).</summary>
		static void PlugInPad(string name)
		{
			string[] names = Input.GetJoystickNames();
			Array.Resize(ref names, names.Length + 1);
			names[names.Length - 1] = name.Length > 0 ? name : "Gamepad";
			Input.SetJoystickNames(names);
			Player.RunFrames(1);
		}

		/// <summary>Prints what the game shows now: the yes/no dialog's text while it shows, then the status line.</summary>
		static void PrintShown()
		{
			var dialog = GUIPopup.CurrentPopup as ConfirmationDialog;
			if (dialog != null) Console.WriteLine("dialog: " + ((UILabel)FirstScene.Get(dialog, "promptLabel")).text);
			Console.WriteLine(Status());
		}

		/// <summary>What the game shows now, in one line.</summary>
		public static string Status()
		{
			// The system's selection, else that of the player the menu takes input from (the one who paused, say).
			GUIInputManager.SelectionLayer layer = GUIInputManager.Instance == null ? null : GUIInputManager.CurrentSelectionLayer;
			GUIInputManager.SelectionState selection = layer == null ? null
				: layer.playerStates.Reverse().FirstOrDefault(state => state != null && state.selected != null);
			// A key-rebinding row's button is named alike in every row: the row's name tells them apart.
			Component row = selection != null && selection.selected != null ? selection.selected.GetComponentInParent<GUIRebindingListItem>() : null;
			return "menu: " + (GUIMenu.CurrentMenu != null ? GUIMenu.CurrentMenu.name : "none")
				+ ", selected: " + (row != null ? row.name : selection != null && selection.selected != null ? selection.selected.name : "none");
		}
	}
}
