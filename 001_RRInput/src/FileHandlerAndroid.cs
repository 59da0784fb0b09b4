/*
 * Android implementation of the file contract in which GetFullPath returns an empty string and the
 * other overrides have empty bodies, so their onComplete callbacks are never invoked.
 */
using System.IO;

public class FileHandlerAndroid : FileHandler
{
	public override string GetFullPath(string relativePath, string fileName)
	{
		return string.Empty;
	}

	public override void GetFiles(string relativePath, string searchPattern, System.Action<string[]> onComplete)
	{

	}

	public override void DeleteFile(string relativePath, string fileName, OperationCompleteDelegate onComplete = null)
	{

	}

	public override void WriteStreamToFile(MemoryStream stream, string relativePath, string fileName, OperationCompleteDelegate onComplete = null)
	{

	}

	public override void ReadFileToStream(string relativePath, string fileName, System.Action<MemoryStream> onComplete)
	{

	}
}
