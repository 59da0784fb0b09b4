// Stand-in for the engine's Application (UnityEngine): a desktop player on the platform this runs on, a per-user
// data folder, Quit (ends the player loop), the log event and the before-render event.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, Android = 11, LinuxPlayer = 13, PS4 = 25, XboxOne = 27 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null) handler(condition, stackTrace, type);
		}

		/// <summary>Raised each frame after LateUpdate, where the engine would render.</summary>
		public static event Action onBeforeRender;
		internal static void RaiseBeforeRender() { if (onBeforeRender != null) onBeforeRender(); }

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}
		public static string companyName { get; set; } = "DefaultCompany";
		public static string productName { get; set; } = "Game";
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName);
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static void Quit() { Player.Quit(); }
	}
}
