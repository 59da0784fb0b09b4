/*
 * Defines the abstract file-access contract the game works through and a factory that picks a
 * platform implementation at runtime. Each operation reports its result through a callback instead
 * of a return value, so an implementation may finish at once or later. The single-name overloads
 * forward an empty relative path to the abstract versions that subclasses implement.
 */
using System.IO;

using UnityEngine;

using BradaNo.Tools;

public abstract class FileHandler
{
	/// <summary>
	/// Receives true when the operation succeeded and false when it failed.
	/// </summary>
	public delegate void OperationCompleteDelegate(bool success);


	protected FileHandler() { }

	/// <summary>
	/// Optional lifecycle hooks that are empty here; a platform handler overrides them to set up or
	/// tear down its back end.
	/// </summary>
	public virtual void Initialize() { }
	public virtual void Terminate() { }

	public string GetFullPath(string fileName)
	{
		return GetFullPath(string.Empty, fileName);
	}
	public abstract string GetFullPath(string relativePath, string fileName);

	public abstract void GetFiles(string relativePath, string searchPattern, System.Action<string[]> onComplete);

	public void DeleteFile(string fileName, OperationCompleteDelegate onComplete = null)
	{
		DeleteFile(string.Empty, fileName, onComplete);
	}
	public abstract void DeleteFile(string relativePath, string fileName, OperationCompleteDelegate onComplete = null);

	public void WriteStreamToFile(MemoryStream stream, string fileName, OperationCompleteDelegate onComplete = null)
	{
		WriteStreamToFile(stream, string.Empty, fileName, onComplete);
	}
	public abstract void WriteStreamToFile(MemoryStream stream, string relativePath, string fileName, OperationCompleteDelegate onComplete = null);

	public void ReadFileToStream(string fileName, System.Action<MemoryStream> onComplete)
	{
		ReadFileToStream(string.Empty, fileName, onComplete);
	}
	public abstract void ReadFileToStream(string relativePath, string fileName, System.Action<MemoryStream> onComplete);

	public static FileHandler GetFileHandler()
	{
		var platform = Application.platform;

		if (platform.IsDesktop())
			return new FileHandlerDesktop();
		if (platform == RuntimePlatform.Android)
			return new FileHandlerAndroid();
		else if (platform == RuntimePlatform.PS4)
			return new FileHandlerPS4();
		else if (platform == RuntimePlatform.XboxOne)
			return new FileHandlerXBoxOne();

		// Any other platform is logged and gets null, so callers must check the result before use.
		PDLogger.LogError($"Unsupported platform: {platform}");
		return null;
	}
}
