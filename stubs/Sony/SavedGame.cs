// Stand-in for the PS4 SavedGame plug-in (Sony.PS4.SavedGame). This is not a PS4: Initialise reports through
// OnLogWarning that saved games are not available, nothing is ever busy and no save or load event is raised.
namespace Sony.PS4.SavedGame
{
	public static class Messages
	{
		public class PluginMessage
		{
			public string Text { get; private set; }
			internal PluginMessage(string text) { Text = text; }
		}

		public delegate void EventHandler(PluginMessage msg);
	}

	public static class Main
	{
		public static event Messages.EventHandler OnLog;
		public static event Messages.EventHandler OnLogWarning;
		public static event Messages.EventHandler OnLogError;

		public static void Initialise()
		{
			if (OnLogWarning != null)
				OnLogWarning(new Messages.PluginMessage("PS4 saved games are not available on this platform"));
		}

		public static void Update() { }
		public static void Terminate() { }
	}

	public static class SaveLoad
	{
		public static bool IsBusy { get { return false; } }

		public static event Messages.EventHandler OnGameSaved;
		public static event Messages.EventHandler OnGameLoaded;
		public static event Messages.EventHandler OnGameDeleted;
		public static event Messages.EventHandler OnCanceled;
		public static event Messages.EventHandler OnSaveError;
		public static event Messages.EventHandler OnLoadError;
		public static event Messages.EventHandler OnLoadNoData;
	}
}
