/*
 * Xbox One implementation on the async queue base that queues nothing and answers each call at
 * once: an empty path, an empty file list, success for deletes and writes, and an empty stream for
 * reads.
 */
using System.IO;

using UnityEngine;

using BradaNo.Tools;

public class FileHandlerXBoxOne : FileHandlerAsync
{
	public FileHandlerXBoxOne()
	{

	}

	public override string GetFullPath(string relativePath, string fileName)
	{
		return string.Empty;
	}

	public override void GetFiles(string relativePath, string searchPattern, System.Action<string[]> onComplete)
	{
		if (onComplete != null)
			onComplete(new string[] { });
	}

	public override void DeleteFile(string relativePath, string fileName, OperationCompleteDelegate onComplete = null)
	{
		if (onComplete != null)
			onComplete(true);
	}

	public override void WriteStreamToFile(MemoryStream stream, string relativePath, string fileName, OperationCompleteDelegate onComplete = null)
	{
		if (onComplete != null)
			onComplete(true);
	}

	public override void ReadFileToStream(string relativePath, string fileName, System.Action<MemoryStream> onComplete)
	{
		// Reads give an empty MemoryStream instead of null, so callers see zero bytes rather than
		// a failure.
		if (onComplete != null)
			onComplete(new MemoryStream());
	}
}
