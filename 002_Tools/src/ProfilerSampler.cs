/*
 * Records a fixed run of frames to a binary profiler log. BeginSample turns profiling on and hooks
 * UpdateSample into Application.onBeforeRender. UpdateSample calls EndSample to turn profiling off
 * once enough frames have passed. firstSample keeps the starting frame afterwards, so HasSample
 * stays true.
 */
using UnityEngine;
using UnityEngine.Profiling;

public static class ProfilerSampler {

	public const string LogFile = "profiler.log";

	public const int SampleLength = 10;

	private static void OnGUI()
	{
		if( IsSampling )
		{
			GUI.enabled = false;
			GUILayout.Button( string.Format( "Sampling: {0} of {1}", Time.frameCount - firstSample, SampleLength ) );
			GUI.enabled = true;
		}
		else if( GUILayout.Button( "Take Sample" ) )
		{
			BeginSample();
		}
	}

	public static bool IsSampling
	{
		get;
		private set;
	}

	public static bool HasSample
	{
		get
		{
			return firstSample != -1;
		}
	}

	public static int CurrentSample
	{
		get
		{
			// The frame two after the start counts as sample 0. Starting at frame 100, frame 105
			// gives sample 3 with 7 frames remaining.
			return IsSampling ? Time.frameCount - firstSample - 2 : -1;
		}
	}

	public static int RemainingSampleFrames
	{
		get
		{
			return IsSampling ? SampleLength - CurrentSample : 0;
		}
	}

	public static void BeginSample()
	{
		Profiler.logFile = LogFile;
		Profiler.enableBinaryLog = true;
		Profiler.enabled = true;
		firstSample = Time.frameCount;
		IsSampling = true;
		// Removing before adding keeps a repeated BeginSample from subscribing twice.
		Application.onBeforeRender -= UpdateSample;
		Application.onBeforeRender += UpdateSample;
	}

	private static void UpdateSample()
	{
		if( !IsSampling )
		{
			return;
		}

		// With SampleLength 10 and a start at frame 100, sampling ends on the first render where
		// frameCount exceeds 112.
		if( Time.frameCount > firstSample + SampleLength + 2 )
		{
			EndSample();
		}
	}

	private static void EndSample()
	{
		IsSampling = false;
		Application.onBeforeRender -= UpdateSample;
		Profiler.enabled = false;
		Profiler.logFile = null;
		Profiler.enableBinaryLog = false;
	}

	private static int firstSample = -1;

}
