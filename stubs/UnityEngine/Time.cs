// Stand-in for the engine's Time (UnityEngine): advanced by the player loop by a fixed step, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		static bool inFixedStep;
		static float frameTime, frameDelta, fixedStepTime;

		public static float time { get { return inFixedStep ? fixedStepTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return fixedStepTime; } }
		public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return frameTime - levelLoadTime; } }
		static float levelLoadTime;

		internal static void BeginFrame(float unscaledStep)
		{
			frameCount++;
			unscaledDeltaTime = unscaledStep;
			unscaledTime += unscaledStep;
			frameDelta = unscaledStep * scale;
			frameTime += frameDelta;
		}
		internal static void BeginFixedStep() { fixedStepTime += fixedDeltaTime; inFixedStep = true; }
		internal static void EndFixedStep() { inFixedStep = false; }
		internal static void LevelLoaded() { levelLoadTime = frameTime; }
	}
}
