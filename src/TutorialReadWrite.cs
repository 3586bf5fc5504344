/*
 * Saves and loads the hashes of the finished tutorial steps, one number per line, in the
 * "Tutorial" player settings file. A missing file loads as an empty list and unreadable lines are
 * skipped.
 */
using System.Collections.Generic;
using System.Text;

public class TutorialReadWrite
{
    private const string FILE_NAME = "Tutorial";

    public List<int> LoadFromFile()
    {
        List<int> completed = new List<int>();
        List<string> lines = FileHandler.Instance.ReadFrom(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
        if (lines != null)
        {
            foreach (string line in lines)
            {
                int hash;
                if (int.TryParse(line, out hash))
                {
                    completed.Add(hash);
                }
            }
        }
        return completed;
    }

    public void WriteToFile(List<int> completed)
    {
        StringBuilder content = new StringBuilder();
        foreach (int hash in completed)
        {
            content.Append(hash).Append('\n');
        }
        FileHandler.Instance.SaveTo(FILE_NAME, content.ToString(), FileHandler.DirectoryType.ePlayerSettings, true);
    }
}
