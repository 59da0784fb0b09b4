// Stand-in for the engine's Input (UnityEngine): key, axis and mouse state that the start or a test sets.
// A key set down is "down" for the next frame the player loop runs, held until set up, then "up" for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static string[] joystickNames = new string[0];

		/// <summary>Sets a key (or mouse or joystick button) down or up, as a person would press or release it.</summary>
		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown == held.Contains(key)) return;
			if (isDown) { held.Add(key); pendingDown.Add(key); }
			else { held.Remove(key); pendingUp.Add(key); }
		}
		/// <summary>Sets the value of a named input axis (for example "Mouse Horizontal").</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		/// <summary>Sets the names of the connected joysticks.</summary>
		public static void SetJoystickNames(params string[] names) { joystickNames = names; }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			down.UnionWith(pendingDown); up.UnionWith(pendingUp);
			pendingDown.Clear(); pendingUp.Clear();
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKeyDown(string name) { KeyCode k; return TryKey(name, out k) && GetKeyDown(k); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }
		public static Vector3 mousePosition { get; set; }

		static bool TryKey(string name, out KeyCode key)
		{
			return System.Enum.TryParse(name.Replace(" ", ""), true, out key);
		}
	}
}
