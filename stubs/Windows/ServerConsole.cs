// Stand-in for the dedicated-server console helper (namespace Windows: ConsoleWindow, ConsoleInput) that the
// game's server uses. This process already writes to a console; its standard input belongs to the start, which hands
// each line it reads to Enter, as the console window hands a typed line: the next Update raises OnInputText with it.
using System;
using System.Collections.Generic;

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
		static readonly Queue<string> entered = new Queue<string>();

		public event Action<string> OnInputText;

		/// <summary>A line typed on the server's console (the start's standard input).</summary>
		public static void Enter(string line) { entered.Enqueue(line); }

		public void Update()
		{
			while (entered.Count > 0)
			{
				string line = entered.Dequeue();
				if (OnInputText != null) OnInputText(line);
			}
		}

		// Wipes the current console line, so a log line starts at its beginning.
		public void ClearLine() { Console.Write("\r" + new string(' ', Console.CursorLeft) + "\r"); }

		// Writes back the command being typed: the start reads whole lines, so there is none.
		public void RedrawInputLine() { }
	}
}
