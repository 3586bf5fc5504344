/*
 * Fetches the game's remote content: the daily reward table, store prices and sales, season star
 * thresholds and ad pacing, as one JSON object. The content server is stood in for by the file
 * DynamicContent.json in Application.persistentDataPath: DownloadNewFile reads and parses it
 * (synchronously, so IsDownloading is false again when it returns) and hands the result to
 * CatalogManager, SeasonsManager and ChartBoostManager. A missing or unreadable file downloads
 * nothing and the previous content stays. The text is decoded by JSONObject: objects become
 * dictionaries, arrays ArrayLists, whole numbers longs and other numbers doubles.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class DynamicContentManager
{
    private const string FILE_NAME = "DynamicContent.json";

    private IDictionary _json = new Hashtable();
    private bool _isDownloading;
    private Stopwatch _sinceDownloadStart = new Stopwatch();

    private DynamicContentManager()
    {
    }

    private static DynamicContentManager _instance = new DynamicContentManager();

    public static DynamicContentManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>Fetches the content again and applies it to the store, the seasons and the ads.</summary>
    public void DownloadNewFile()
    {
        _isDownloading = true;
        _sinceDownloadStart.Restart();
        try
        {
            string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
            if (!File.Exists(path))
            {
                return;
            }

            IDictionary json = JSONObject.Decode(File.ReadAllText(path)) as IDictionary;
            if (json == null)
            {
                Logger.LogError("DynamicContentManager: the content is not a JSON object");
                return;
            }

            _json = json;
            if (CatalogManager.Instance != null)
            {
                CatalogManager.Instance.UpdateFromJSON(json);
            }
            SeasonsManager.Instance.UpdateFromJSON(json);
            ChartBoostManager.UpdateFromJSon(json);
        }
        catch (Exception e)
        {
            Logger.LogError("DynamicContentManager: cannot read the content: " + e.Message);
        }
        finally
        {
            _isDownloading = false;
        }
    }

    public bool IsDownloading()
    {
        return _isDownloading;
    }

    /// <summary>Real seconds since the last DownloadNewFile started.</summary>
    public float SecondsSinceDownloadStart()
    {
        return (float)_sinceDownloadStart.Elapsed.TotalSeconds;
    }

    /// <summary>The last content downloaded (empty before any).</summary>
    public IDictionary GetJSON()
    {
        return _json;
    }
}
