/*
 * Saves and loads the set of levels whose gifts were already given, as one "season-episode-course"
 * line per level in the player settings directory. LoadFromFile returns an empty list when the
 * file is missing and skips blank or malformed lines, and WriteToFile rewrites the file from the
 * whole list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class GiftItemReadWrite
{
    private const string FILE_NAME = "GiftItem";

    public class GiftItemHolder
    {
        public List<GiftItem> content;

        public GiftItemHolder(List<GiftItem> content)
        {
            this.content = content;
        }
    }

    public GiftItemReadWrite()
    {
    }

    public List<GiftItemManager.LevelInfo> LoadFromFile()
    {
        List<GiftItemManager.LevelInfo> receivedGift = new List<GiftItemManager.LevelInfo>();
        if (FileHandler.Instance.IsFileExist(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings))
        {
            List<string> content = FileHandler.Instance.ReadFrom(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
            if (content != null && content.Count > 0)
            {
                foreach (string line in content)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        GiftItemManager.LevelInfo levelInfo = null;
                        bool foundError = false;
                        try
                        {
                            // Splitting on '-' needs exactly three parts, so "2-3-1" gives season
                            // 2, episode 3 and course 1. A line with a minus sign in a number has
                            // more parts and is skipped without an error.
                            string[] listLine = line.Split(new char[] { '-' });
                            if (listLine.Length == 3)
                            {
                                int season = int.Parse(listLine[0]);
                                int episode = int.Parse(listLine[1]);
                                int courseNumber = int.Parse(listLine[2]);
                                levelInfo = new GiftItemManager.LevelInfo(season, episode, courseNumber);                                    
                            }
                        }
                        catch (Exception e)
                        {
                            // A non-numeric part makes int.Parse throw; the line is logged and
                            // skipped, and the other lines still load.
                            Logger.LogError("GiftItemReadWrite: LoadFromFile: ERROR while reading the save file: " + e.Message);
                            foundError = true;
                        }
                        
                        if (!foundError && levelInfo != null)
                        {
                            receivedGift.Add(levelInfo);
                        }
                    }
                }
            }
        }
        return receivedGift;
    }

    public void WriteToFile(List<GiftItemManager.LevelInfo> receivedGift)
    {
        // An empty list writes nothing, so whatever the file already holds stays there.
        if (receivedGift.Count > 0)
        {
            StringBuilder content = new StringBuilder();
            foreach (GiftItemManager.LevelInfo levelInfo in receivedGift)
            {
                content.AppendLine(string.Format("{0}-{1}-{2}", levelInfo.Season, levelInfo.Episode, levelInfo.CourseNumber));
            }
            FileHandler.Instance.SaveTo(FILE_NAME, content.ToString(), FileHandler.DirectoryType.ePlayerSettings, true);
        }
    }
}
