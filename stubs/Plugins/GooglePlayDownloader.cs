// Stands in for the GooglePlayDownloader plug-in (Android APK expansion file / OBB download).
// No download service here: the expansion folder is Application.persistentDataPath unless the host
// sets ExpansionFilePath, and the main OBB is there only if a "main.<versionCode>.<package>.obb" file is.
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	/// Folder of the expansion files; null means Application.persistentDataPath.
	public static string ExpansionFilePath;

	/// True once FetchOBB has been asked for.
	public static bool FetchRequested;

	public static string GetExpansionFilePath()
	{
		return ExpansionFilePath ?? Application.persistentDataPath;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null || !Directory.Exists(expansionFilePath)) {
			return null;
		}
		string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
		if (files.Length == 0) {
			return null;
		}
		System.Array.Sort(files, System.StringComparer.Ordinal);
		return files[files.Length - 1];
	}

	public static void FetchOBB()
	{
		FetchRequested = true;
	}
}
