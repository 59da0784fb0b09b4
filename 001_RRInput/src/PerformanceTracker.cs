/*
 * Measures an average frame rate over the last 30 frames and refreshes a display string for it up
 * to eight times a second. In editor or debug builds the string is shown in a debug GUI panel.
 */
using BradaNo.Tools;
using UnityEngine;

public class PerformanceTracker : Manager<PerformanceTracker>
{
	public static float AverageFramerate { get; private set; }

	public static string AverageFramerateDisplayString { get; private set; }

	/// <summary>
	/// Includes the current frame.
	/// </summary>
	private const int NumAveragedFrames = 30;

	/// <summary>
	/// Just mimics a circular buffer.
	/// </summary>
	private static readonly float[] frameTimeCircleBuffer = new float[NumAveragedFrames + 1];
	private static int frameIndex;


	private const float framerateUpdateFrequency = 8f;
	/// <summary>
	/// Seconds between display updates: 1/8.
	/// </summary>
	private const float frameRateUpdateDelay = 0.125f;
	private static float timeOfNextFramerateUpdate;

	protected override bool Awake()
	{
		// When the base manager setup fails, registration is skipped.
		if (!base.Awake())
		{
			return false;
		}
		
		if (RRDebug.IsEditorOrDebugBuild)
		{
			RRDebug.GUI.RegisterOnGUI(DrawGUI, "Performance");
		}
		
		return true;
	}
	private void Update()
	{		
		frameTimeCircleBuffer[frameIndex] = Time.realtimeSinceStartup;
		// The slot after the current one holds the oldest timestamp. It then becomes the slot
		// written next frame.
		int oldestFrameIndex = (frameIndex + 1) % frameTimeCircleBuffer.Length;
		// For example, 30 frames taking 0.5 seconds gives 60. Until the buffer fills, the oldest
		// slot is 0, so the time since startup is used as the span.
		AverageFramerate = NumAveragedFrames / (frameTimeCircleBuffer[frameIndex] - frameTimeCircleBuffer[oldestFrameIndex]);
		frameIndex = oldestFrameIndex;

		if (Time.realtimeSinceStartup > timeOfNextFramerateUpdate)
		{
			// Steps forward in 0.125-second increments until past the current time, so a long
			// frame skips missed updates instead of firing them all.
			while (timeOfNextFramerateUpdate <= Time.realtimeSinceStartup)
			{
				timeOfNextFramerateUpdate += frameRateUpdateDelay;
			}
			
			AverageFramerateDisplayString = AverageFramerate.ToString("N1");
		}
	}

	private static void DrawGUI()
	{
		GUILayout.Label("FPS: " + AverageFramerateDisplayString);
	}
}
