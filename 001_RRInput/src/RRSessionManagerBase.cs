using System;
using BradaNo.Tools;

/// <summary>
/// Base of a manager that lives as long as the application. RROverseer drives it through the staged life cycle:
/// application, playthrough, scene and gameplay, each with an initialize and a teardown, and gameplay with an actuate
/// and a deactuate. Each public RR* step runs once until its opposite runs, and calls the protected Attempt* hook
/// that subclasses override.
/// </summary>
public abstract class RRSessionManagerBase<T> : Manager<T> where T : RRSessionManagerBase<T>
{
	/// <summary>When set, each step of the life cycle is logged.</summary>
	public static bool LogActivationMethods { get; set; }

	public bool IsRRInitializedForApplication { get; private set; }
	public bool IsRRInitializedForPlaythrough { get; private set; }
	public bool IsRRInitializedForScene { get; private set; }
	public bool IsRRInitializedForGameplay { get; private set; }
	public bool IsRRActuatedForGameplay { get; private set; }

	public static bool IsCurrent(RRScene scene)
	{
		return scene.IsCurrent();
	}

	public bool RRInitializeForApplication() { return Step(!IsRRInitializedForApplication, "RRInitializeForApplication", AttemptToRRInitializeForTheApplication, () => IsRRInitializedForApplication = true); }
	public bool RRTeardownForApplication() { return Step(IsRRInitializedForApplication, "RRTeardownForApplication", AttemptRRTeardownForApplication, () => IsRRInitializedForApplication = false); }
	public bool RRInitializeForPlaythrough() { return Step(!IsRRInitializedForPlaythrough, "RRInitializeForPlaythrough", AttemptToRRInitializeForPlaythrough, () => IsRRInitializedForPlaythrough = true); }
	public bool RRTeardownForPlaythrough() { return Step(IsRRInitializedForPlaythrough, "RRTeardownForPlaythrough", AttemptRRTeardownForPlaythrough, () => IsRRInitializedForPlaythrough = false); }
	public bool RRInitializeForScene() { return Step(!IsRRInitializedForScene, "RRInitializeForScene", AttemptToRRInitializeForTheScene, () => IsRRInitializedForScene = true); }
	public bool RRTeardownForScene() { return Step(IsRRInitializedForScene, "RRTeardownForScene", AttemptRRTeardownForScene, () => IsRRInitializedForScene = false); }
	public bool RRInitializeForGameplay() { return Step(!IsRRInitializedForGameplay, "RRInitializeForGameplay", AttemptRRInitializeForGameplay, () => IsRRInitializedForGameplay = true); }
	public bool RRTeardownForGameplay() { return Step(IsRRInitializedForGameplay, "RRTeardownForGameplay", AttemptRRTeardownForGameplay, () => IsRRInitializedForGameplay = false); }
	public bool RRActuateForGameplay() { return Step(!IsRRActuatedForGameplay, "RRActuateForGameplay", AttemptRRActuateForGameplay, () => IsRRActuatedForGameplay = true); }
	public bool RRDeactuateForGameplay() { return Step(IsRRActuatedForGameplay, "RRDeactuateForGameplay", AttemptRRDeactuateForGameplay, () => IsRRActuatedForGameplay = false); }

	/// <summary>Runs a step when it is due; a step that isn't due (already done) succeeds.</summary>
	private bool Step(bool isDue, string stepName, Func<bool> attempt, Action onDone)
	{
		if (!isDue)
		{
			return true;
		}
		if (LogActivationMethods)
		{
			PDLogger.LogFormat(this, "{0}.{1}", typeof(T).Name, stepName);
		}
		if (!attempt())
		{
			PDLogger.LogWarningFormat(this, "{0}.{1} failed", typeof(T).Name, stepName);
			return false;
		}
		onDone();
		return true;
	}

	protected virtual bool AttemptToRRInitializeForTheApplication() { return true; }
	protected virtual bool AttemptRRTeardownForApplication() { return true; }
	protected virtual bool AttemptToRRInitializeForPlaythrough() { return true; }
	protected virtual bool AttemptRRTeardownForPlaythrough() { return true; }
	protected virtual bool AttemptToRRInitializeForTheScene() { return true; }
	protected virtual bool AttemptRRTeardownForScene() { return true; }
	protected virtual bool AttemptRRInitializeForGameplay() { return true; }
	protected virtual bool AttemptRRTeardownForGameplay() { return true; }
	protected virtual bool AttemptRRActuateForGameplay() { return true; }
	protected virtual bool AttemptRRDeactuateForGameplay() { return true; }
}
