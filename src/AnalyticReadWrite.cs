/*
 * Saves and loads a two-value analytics record in the player settings file named by FILE_NAME,
 * always through the shared FileHandler instance. WriteToFile puts the session number on the first
 * line and the purchase flag as 1 or 0 on the second, and LoadFromFile reads those two lines back
 * in that same order.
 */
using System.Collections.Generic;
using System.Text;

public class AnalyticReadWrite 
{	
	private const string FILE_NAME = "Analytic";
	
	public AnalyticManager.GlobalAnalyticData LoadFromFile()
	{
		AnalyticManager.GlobalAnalyticData analyticData = new AnalyticManager.GlobalAnalyticData();
		if (FileHandler.Instance.IsFileExist(AnalyticReadWrite.FILE_NAME, FileHandler.DirectoryType.ePlayerSettings))
		{
			List<string> settingsData = FileHandler.Instance.ReadFrom(AnalyticReadWrite.FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
			// A null result or fewer than two lines leaves the default record, and a line that
			// fails to parse gives 0 or false. For example, lines "abc" and "2" load as session 0
			// with purchased true, because any nonzero number counts as purchased.
			if (settingsData != null && settingsData.Count >= 2)
			{
				int stored = 0;
				analyticData.SessionNumber = int.TryParse(settingsData[0], out stored) ? stored : 0;
				analyticData.PurchasedBefore = (int.TryParse(settingsData[1], out stored)) ? (stored != 0) : false;
			}
		}
		return analyticData;
	}
	
	public void WriteToFile(AnalyticManager.GlobalAnalyticData analyticData){
		if (analyticData != null ){
			
			StringBuilder settingsData = new StringBuilder();
			settingsData.AppendLine(analyticData.SessionNumber.ToString());
			settingsData.AppendLine(analyticData.PurchasedBefore ? "1" : "0");
			
			FileHandler.Instance.SaveTo(FILE_NAME, settingsData.ToString(), FileHandler.DirectoryType.ePlayerSettings, true); 
		}
		return;
	}

	public bool AnalyticsFileExists()
	{
		return FileHandler.Instance.IsFileExist(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
	}
}
