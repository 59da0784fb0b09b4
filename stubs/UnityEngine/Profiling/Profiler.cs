// Stand-in for the engine's Profiler (UnityEngine.Profiling): keeps its switches; nothing is recorded.
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static bool enableBinaryLog { get; set; }
		public static string logFile { get; set; } = "";
	}
}
