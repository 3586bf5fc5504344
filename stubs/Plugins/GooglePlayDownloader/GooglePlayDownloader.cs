/*
 * Stands in for the Google Play expansion-file (OBB) downloader plugin. The expansion folder is "obb" under
 * Application.persistentDataPath; the main and patch files count as present when they exist there. FetchOBB stands
 * in for the download: it creates the main file.
 */
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	private const string MainFile = "main.obb";
	private const string PatchFile = "patch.obb";

	/// <summary>The folder the expansion files go in.</summary>
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	/// <summary>The main expansion file's path when it exists in <paramref name="expansionFilePath"/>, else null.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Existing(expansionFilePath, MainFile);
	}

	/// <summary>The patch expansion file's path when it exists in <paramref name="expansionFilePath"/>, else null.</summary>
	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return Existing(expansionFilePath, PatchFile);
	}

	/// <summary>Downloads the main expansion file: here it is created (empty) in the expansion folder.</summary>
	public static void FetchOBB()
	{
		string folder = GetExpansionFilePath();
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, MainFile);
		if (!File.Exists(path)) File.WriteAllBytes(path, new byte[0]);
	}

	private static string Existing(string folder, string file)
	{
		if (folder == null) return null;
		string path = Path.Combine(folder, file);
		return File.Exists(path) ? path : null;
	}
}
