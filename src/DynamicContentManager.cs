/*
 * Fetches the game's remote content: the daily reward table, store prices and sales, season star
 * thresholds and ad pacing, as one JSON object. The content server is stood in for by the file
 * DynamicContent.json in Application.persistentDataPath: DownloadNewFile reads and parses it
 * (synchronously, so IsDownloading is false again when it returns) and hands the result to
 * CatalogManager, SeasonsManager and ChartBoostManager. A missing or unreadable file downloads
 * nothing and the previous content stays. JSON objects become Hashtables, arrays ArrayLists,
 * whole numbers longs and other numbers doubles.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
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

            IDictionary json;
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                json = Convert(document.RootElement) as IDictionary;
            }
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

    private static object Convert(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    table[property.Name] = Convert(property.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(Convert(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long whole;
                return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
