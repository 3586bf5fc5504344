/*
 * Reads and writes the game's small text save files. Each DirectoryType is a folder under
 * Application.persistentDataPath (PERSISTENT is that folder itself), and a file is named by the
 * caller. Files are plain text: ReadFrom gives the lines, ReadAsStringFrom the whole text. The
 * path is worked out on every call, so a changed persistentDataPath takes effect at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FileHandler
{
    /// <summary>
    /// The save folders: player settings (inventory, progress, per-avatar files…), unlocked
    /// characters and costumes, and the bare persistent folder.
    /// </summary>
    public enum DirectoryType
    {
        ePlayerSettings,
        eUnlocked,
        PERSISTENT
    }

    private FileHandler()
    {
    }

    private static FileHandler _instance = new FileHandler();

    public static FileHandler Instance
    {
        get
        {
            return _instance;
        }
    }

    private static string GetPath(string fileName, DirectoryType directory)
    {
        string root = Application.persistentDataPath;
        switch (directory)
        {
            case DirectoryType.ePlayerSettings:
                return Path.Combine(root, "PlayerSettings", fileName);
            case DirectoryType.eUnlocked:
                return Path.Combine(root, "Unlocked", fileName);
            default:
                return Path.Combine(root, fileName);
        }
    }

    public bool IsFileExist(string fileName, DirectoryType directory)
    {
        return File.Exists(GetPath(fileName, directory));
    }

    /// <summary>
    /// The file's lines without their line ends (a last empty line is not returned), or null when
    /// the file is missing or cannot be read.
    /// </summary>
    public List<string> ReadFrom(string fileName, DirectoryType directory)
    {
        string text = ReadAsStringFrom(fileName, directory);
        if (text == null)
        {
            return null;
        }

        List<string> lines = new List<string>(text.Replace("\r\n", "\n").Split('\n'));
        if (lines.Count > 0 && lines[lines.Count - 1].Length == 0)
        {
            lines.RemoveAt(lines.Count - 1);
        }
        return lines;
    }

    /// <summary>
    /// The whole file as one string, or null when it is missing or cannot be read.
    /// </summary>
    public string ReadAsStringFrom(string fileName, DirectoryType directory)
    {
        try
        {
            string path = GetPath(fileName, directory);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
        catch (Exception e)
        {
            Logger.LogError("FileHandler: cannot read " + fileName + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Writes data as the whole content of the file, creating its folder when needed. With
    /// overwrite false an existing file is left as it is.
    /// </summary>
    public void SaveTo(string fileName, string data, DirectoryType directory, bool overwrite = true)
    {
        string path = GetPath(fileName, directory);
        if (!overwrite && File.Exists(path))
        {
            return;
        }

        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, data ?? string.Empty);
        }
        catch (Exception e)
        {
            Logger.LogError("FileHandler: cannot write " + fileName + ": " + e.Message);
        }
    }

    public void DeleteFile(string fileName, DirectoryType directory)
    {
        string path = GetPath(fileName, directory);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
