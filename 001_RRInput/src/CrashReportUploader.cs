using System.Collections.Generic;
using System.IO;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Keeps the errors and exceptions the game logs, and on UploadCrashReport writes them to a crash report file in the
/// game's data folder. It sends nothing anywhere.
/// </summary>
public class CrashReportUploader : MonoBehaviour
{
	[SerializeField]
	[Tooltip("How many logged errors the report keeps")]
	private int maxEntries = 50;

	private readonly List<string> entries = new List<string>();

	public const string ReportFileName = "crash_report.txt";

	private void OnEnable()
	{
		Application.logMessageReceived += HandleLog;
	}

	private void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	private void HandleLog(string condition, string stackTrace, LogType type)
	{
		if (type != LogType.Error && type != LogType.Exception)
		{
			return;
		}
		entries.Add(type + ": " + condition + "\n" + stackTrace);
		if (entries.Count > maxEntries)
		{
			entries.RemoveAt(0);
		}
	}

	public void UploadCrashReport()
	{
		if (entries.Count == 0)
		{
			return;
		}
		string path = Path.Combine(Application.persistentDataPath, ReportFileName);
		File.WriteAllText(path, string.Join("\n", entries.ToArray()));
		entries.Clear();
		PDLogger.Log("Crash report written to " + path);
	}
}
