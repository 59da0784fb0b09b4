// Stand-in for the dedicated-server console helper (namespace Windows: ConsoleWindow, ConsoleInput) that the
// game's server uses. This process already writes to a console; its standard input belongs to the start, so no
// command line is typed here and OnInputText is never raised.
using System;

namespace Windows
{
	public class ConsoleWindow
	{
		public void Initialize() { }

		public void SetTitle(string title)
		{
			if (!Console.IsOutputRedirected)
				Console.Title = title;
		}
	}

	public class ConsoleInput
	{
		public event Action<string> OnInputText;

		public void Update() { }

		// Wipes the current console line, so a log line starts at its beginning.
		public void ClearLine() { Console.Write("\r" + new string(' ', Console.CursorLeft) + "\r"); }

		// Writes back the command being typed: there is none here.
		public void RedrawInputLine() { }
	}
}
