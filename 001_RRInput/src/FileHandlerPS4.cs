/*
 * PS4 implementation built on the Sony saved-game plugin and the async queue base. Initialize
 * subscribes to the plugin's log and save/load events, initialises it and hooks a per-frame
 * callback that updates the plugin and then the queue; Terminate undoes this. The file operations
 * themselves complete at once with fixed results, while each completion event takes the active
 * operation, clears the slot and resolves it as a success or a failure.
 */
using System.IO;

using Sony.PS4.SavedGame;
using PluginMessage = Sony.PS4.SavedGame.Messages.PluginMessage;

using BradaNo.Tools;

public class FileHandlerPS4 : FileHandlerAsync
{
	private static readonly string baseSaveDir = "data";


	public FileHandlerPS4()
	{

	}

	/// <summary>
	/// New operations start only while the plugin's SaveLoad is not busy.
	/// </summary>
	protected override bool IsReadyForOperation { get { return !SaveLoad.IsBusy; } }

	public override void Initialize()
	{
		Main.OnLog += OnLog;
		Main.OnLogWarning += OnLogWarning;
		Main.OnLogError += OnLogError;

		SaveLoad.OnGameSaved += OnGameSaved;
		SaveLoad.OnGameLoaded += OnGameLoaded;
		SaveLoad.OnGameDeleted += OnGameDeleted;
		SaveLoad.OnCanceled += OnCanceled;
		SaveLoad.OnSaveError += OnSaveError;
		SaveLoad.OnLoadError += OnLoadError;
		SaveLoad.OnLoadNoData += OnLoadNoData;

		Main.Initialise();

		// This hook is the only caller of ProcessQueue here, so without Initialize queued
		// operations never run.
		MonoBehaviourProxy.onUpdate += Update;
	}

	private void Update()
	{
		Main.Update();

		ProcessQueue();
	}

	public override void Terminate()
	{
		Main.Terminate();

		Main.OnLog -= OnLog;
		Main.OnLogWarning -= OnLogWarning;
		Main.OnLogError -= OnLogError;

		SaveLoad.OnGameSaved -= OnGameSaved;
		SaveLoad.OnGameLoaded -= OnGameLoaded;
		SaveLoad.OnGameDeleted -= OnGameDeleted;
		SaveLoad.OnCanceled -= OnCanceled;
		SaveLoad.OnSaveError -= OnSaveError;
		SaveLoad.OnLoadError -= OnLoadError;
		SaveLoad.OnLoadNoData -= OnLoadNoData;

		MonoBehaviourProxy.onUpdate -= Update;
	}

	public override string GetFullPath(string relativePath, string fileName)
	{
		// relativePath is ignored: "0.settings" maps to "data/0.settings" whatever folder the
		// caller names.
		return baseSaveDir + '/' + fileName;
	}

	public override void GetFiles(string relativePath, string searchPattern, System.Action<string[]> onComplete)
	{
		// Returns fixed names chosen by extension instead of listing storage: "0_0.save" for save
		// patterns, "0.settings" for settings patterns, and an empty array otherwise.
		if (searchPattern.EndsWith(".save"))
			onComplete(new[] { "0_0.save" });
		else if (searchPattern.EndsWith(".settings"))
			onComplete(new[] { "0.settings" });
		else
			onComplete(new string[] { });
	}

	public override void DeleteFile(string relativePath, string fileName, OperationCompleteDelegate onComplete = null)
	{
		if(onComplete != null)
			onComplete(true);
	}

	public override void WriteStreamToFile(MemoryStream stream, string relativePath, string fileName, OperationCompleteDelegate onComplete = null)
	{
		if(onComplete != null)
			onComplete(true);
	}

	/// <summary>
	/// Always yields a null stream, the same value the desktop handler gives for a failed read.
	/// </summary>
	public override void ReadFileToStream(string relativePath, string fileName, System.Action<MemoryStream> onComplete)
	{
		if (onComplete != null)
			onComplete(null);
	}

	private void OnLog(PluginMessage msg)
	{
		PDLogger.Log("FileHandlerPS4 Log - " + msg.Text);
	}

	private void OnLogWarning(PluginMessage msg)
	{
		PDLogger.LogWarning("FileHandlerPS4 LogWarning - " + msg.Text);
	}

	private void OnLogError(PluginMessage msg)
	{
		if (!msg.Text.EndsWith("NOT_FOUND") && !msg.Text.EndsWith("ENOENT")) // these pop up when trying to access a file that doesn't exist
			PDLogger.LogError("FileHandlerPS4 LogError - " + msg.Text);
	}

	private void OnGameSaved(PluginMessage msg)
	{
		if (RRDebug.IsEditorOrDebugBuild) PDLogger.Log("FileHandlerPS4 - Game saved");
		// The slot is cleared before the callback runs, so code inside it sees no active operation
		// and a repeated event cannot resolve the same operation again.
		var operation = activeOperation;
		activeOperation = null;
		operation?.OnSuccess();
	}

	private void OnGameDeleted(PluginMessage msg)
	{
		if (RRDebug.IsEditorOrDebugBuild) PDLogger.Log("FileHandlerPS4 - Game deleted");
		var operation = activeOperation;
		activeOperation = null;
		operation?.OnSuccess();
	}

	private void OnGameLoaded(PluginMessage msg)
	{
		if (RRDebug.IsEditorOrDebugBuild) PDLogger.Log("FileHandlerPS4 - Game loaded");
		var operation = activeOperation;
		activeOperation = null;
		operation?.OnSuccess();
	}

	private void OnCanceled(PluginMessage msg)
	{
		if (RRDebug.IsEditorOrDebugBuild) PDLogger.Log("FileHandlerPS4 - Canceled");
		var operation = activeOperation;
		activeOperation = null;
		operation?.OnFailure();
	}

	private void OnSaveError(PluginMessage msg)
	{
		PDLogger.LogError("FileHandlerPS4 - Failed to save");
		var operation = activeOperation;
		activeOperation = null;
		operation?.OnFailure();
	}

	private void OnLoadError(PluginMessage msg)
	{
		PDLogger.LogError("FileHandlerPS4 - Failed to load");
		var operation = activeOperation;
		activeOperation = null;
		operation?.OnFailure();
	}

	private void OnLoadNoData(PluginMessage msg)
	{
		PDLogger.Log("FileHandlerPS4 - Nothing to load");
		// An empty load counts as a failure for the waiting operation even though it is logged
		// only at info level.
		var operation = activeOperation;
		activeOperation = null;
		operation?.OnFailure();
	}
}
