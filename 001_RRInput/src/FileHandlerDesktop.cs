/*
 * Desktop implementation that maps each relative path onto a fixed folder under the user's
 * Documents directory and performs every operation synchronously, calling onComplete before
 * returning. Writes first ensure the directory exists, then check access, then open a FileStream;
 * reads check access, open the file and load all of it into memory. Failures of a listed set of
 * exception types are logged and turned into false, null or an empty array; because types are
 * compared exactly, any other exception, including a subclass of a listed type, is rethrown.
 */
using System;
using System.IO;
using System.Security;

using UnityEngine;
using I2.Loc;

using BradaNo.Tools;

public class FileHandlerDesktop : FileHandler
{
	/// <summary>
	/// Backslashes become forward slashes so this prefix matches the '/' separators used in the
	/// paths built from it.
	/// </summary>
	private static readonly string persistentFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace('\\', '/') + "/Road Redemption/";


	public FileHandlerDesktop()
	{
	}

	/// <summary>
	/// Plain concatenation, so relativePath needs its own trailing slash: "saves/" with "0.save"
	/// gives the base folder followed by "saves/0.save".
	/// </summary>
	public override string GetFullPath(string relativePath, string fileName)
	{
		return persistentFolderPath + relativePath + fileName;
	}

	/// <summary>
	/// Reports whether path can be used for the requested access; on an access, security or I/O
	/// error it logs, shows the user a localized message and returns false.
	/// </summary>
	private bool CheckFileAccess(string path, FileAccess fileAccess)
	{
		try
		{
			// Attempt to disable read-only flag
			// since it may have been set by copying over the directory.
			FileInfo file = new FileInfo(path);
			if (file.Exists && file.IsReadOnly)
				file.IsReadOnly = false;

			switch (fileAccess)
			{
				case FileAccess.Read:
					return file.Exists;
				case FileAccess.ReadWrite:
					return file.Exists && !file.IsReadOnly;
				case FileAccess.Write:
					// A missing file still passes for Write, because the FileMode.Create open in
					// WriteStreamToFile will create it.
					return !file.Exists || !file.IsReadOnly;
				default:
					// An unlisted access mode falls through to return false.
					PDLogger.LogErrorFormat("Unimplemented {0}: {1}", fileAccess.GetType(), fileAccess);
					break;
			}
		}
		catch (Exception ex)
		{
			Type exType = ex.GetType();
			if (exType == typeof(UnauthorizedAccessException)
			 || exType == typeof(SecurityException)
			 || exType == typeof(IOException))
			{
				PDLogger.LogError($"Failed to access file: {path}\n\n{ex}");
				GUIManager.ConfirmationDialog.ShowWithChoice(
					MessageBoxButton.Ok,
					string.Format(ScriptLocalization.Misc.UnableToReadWriteFormat, path));
			}
			else
				throw;
		}

		return false;
	}


	public override void GetFiles(string relativePath, string searchPattern, System.Action<string[]> onComplete)
	{
		var files = new string[0];

		var path = persistentFolderPath + relativePath;
		if (!Directory.Exists(path))
		{
			onComplete(files);
			return;
		}

		try
		{
			// The leading wildcard lets an extension such as ".save" match every file ending in
			// it.
			files = Directory.GetFiles(path, "*" + searchPattern);
		}
		catch (Exception ex)
		{
			Type exType = ex.GetType();
			if (exType == typeof(IOException)
			 || exType == typeof(UnauthorizedAccessException)
			 || exType == typeof(ArgumentException)
			 || exType == typeof(ArgumentNullException)
			 || exType == typeof(PathTooLongException)
			 || exType == typeof(DirectoryNotFoundException))
			{
				PDLogger.LogError($"Failed to get files in directory: {path}\n\n{ex}");
				onComplete(files);
				return;
			}
			else
				throw;
		}

		// Strips the folder prefix so callers receive names relative to relativePath, e.g. the
		// base folder plus "saves/0_0.save" becomes "0_0.save".
		for (int i = 0; i < files.Length; ++i)
			files[i] = files[i].Substring(path.Length);

		onComplete(files);
	}

	public override void DeleteFile(string relativePath, string fileName, OperationCompleteDelegate onComplete = null)
	{
		var path = GetFullPath(relativePath, fileName);

		// A missing file only warns; File.Delete does not throw in that case, so the call still
		// reports true.
		if (!File.Exists(path))
			PDLogger.LogWarning("Attempting to delete a file that doesn't exist or is inaccessible: " + path);

		try
		{
			File.Delete(path);
		}
		catch (Exception ex)
		{
			var exType = ex.GetType();
			if (exType == typeof(ArgumentException)
			 || exType == typeof(ArgumentNullException)
			 || exType == typeof(DirectoryNotFoundException)
			 || exType == typeof(IOException)
			 || exType == typeof(NotSupportedException)
			 || exType == typeof(PathTooLongException)
			 || exType == typeof(UnauthorizedAccessException))
			{
				PDLogger.LogError($"Failed to delete file: {path}\n\n{ex}");
				if (onComplete != null)
					onComplete(false);
				return;
			}
			else
				throw;
		}

		if (onComplete != null)
			onComplete(true);
	}

	public override void WriteStreamToFile(MemoryStream stream, string relativePath, string fileName, OperationCompleteDelegate onComplete = null)
	{
		// Directory, access check and open run in that order, and any failure stops the write and
		// reports false.
		if (!CreateDirectory(persistentFolderPath + relativePath))
		{
			if (onComplete != null)
				onComplete(false);
			return;
		}

		var path = GetFullPath(relativePath, fileName);

		if (!CheckFileAccess(path, FileAccess.Write))
		{
			if (onComplete != null)
				onComplete(false);
			return;
		}

		// FileMode.Create truncates an existing file; the using block disposes the stream on every
		// return path, the early failures included.
		using (FileStream fileStream = GetFileStream(path, FileMode.Create))
		{
			if (fileStream == null)
			{
				if (onComplete != null)
					onComplete(false);
				return;
			}

			try
			{
				// WriteTo copies the MemoryStream's whole contents regardless of its current
				// Position.
				stream.WriteTo(fileStream);
			}
			catch (Exception ex)
			{
				var exType = ex.GetType();
				if (exType == typeof(ArgumentNullException)
				 || exType == typeof(ArgumentException)
				 || exType == typeof(ArgumentOutOfRangeException)
				 || exType == typeof(IOException)
				 || exType == typeof(ObjectDisposedException)
				 || exType == typeof(NotSupportedException))
				{
					PDLogger.LogError($"Failed to copy MemoryStream to FileStream at path: {path}\n\n{ex}");
					if (onComplete != null)
						onComplete(false);
					return;
				}
				else
					throw;
			}
		}

		// Success is reported only after the file stream has been disposed.
		if (onComplete != null)
			onComplete(true);
	}

	public override void ReadFileToStream(string relativePath, string fileName, System.Action<MemoryStream> onComplete)
	{
		var path = GetFullPath(relativePath, fileName);

		// Every failure path hands onComplete a null stream instead of throwing.
		if (!CheckFileAccess(path, FileAccess.Read))
		{
			onComplete(null);
			return;
		}

		using (FileStream fileStream = GetFileStream(path, FileMode.Open))
		{
			if (fileStream == null)
			{
				onComplete(null);
				return;
			}

			int length = (int)fileStream.Length;
			byte[] stream = new byte[length];

			try
			{
				fileStream.Read(stream, 0, length);
			}
			catch (IOException ex)
			{
				PDLogger.LogError($"Failed to read FileStream at path: {path}\n\n{ex}");
				onComplete(null);
				return;
			}

			// The callback runs inside the using block, so the file is still open while it
			// executes; the new stream starts at position 0.
			onComplete(new MemoryStream(stream));
		}
	}


	/// <summary>
	/// Returns true when the directory already exists or was created, and false after logging a
	/// listed failure.
	/// </summary>
	private bool CreateDirectory(string path)
	{
		if (Directory.Exists(path))
			return true;

		try
		{
			Directory.CreateDirectory(path);
			return true;
		}
		catch (Exception ex)
		{
			Type exType = ex.GetType();
			if (exType == typeof(IOException)
			 || exType == typeof(UnauthorizedAccessException)
			 || exType == typeof(ArgumentException)
			 || exType == typeof(ArgumentNullException)
			 || exType == typeof(PathTooLongException)
			 || exType == typeof(DirectoryNotFoundException)
			 || exType == typeof(NotSupportedException))
			{
				PDLogger.LogError($"Failed to create directory: {path}\n\n{ex}");
			}
			else
				throw;
		}

		return false;
	}

	/// <summary>
	/// Returns the opened stream, which the caller disposes, or null after logging a listed
	/// failure.
	/// </summary>
	private FileStream GetFileStream(string path, FileMode fileMode)
	{
		try
		{
			return new FileStream(path, fileMode);
		}
		catch (Exception ex)
		{
			Type exType = ex.GetType();
			if (exType == typeof(ArgumentException)
			 || exType == typeof(NotSupportedException)
			 || exType == typeof(ArgumentNullException)
			 || exType == typeof(SecurityException)
			 || exType == typeof(FileNotFoundException)
			 || exType == typeof(IOException)
			 || exType == typeof(DirectoryNotFoundException)
			 || exType == typeof(PathTooLongException)
			 || exType == typeof(UnauthorizedAccessException)
			 || exType == typeof(ArgumentOutOfRangeException))
			{
				PDLogger.LogError($"Failed to create FileStream at path: {path}\n\n{ex}");
			}
			else
				throw;
		}

		return null;
	}
}
