/*
 * The game's side of one achievement: its platform data and whether its reward was taken. It is
 * reported to the game platform with the count of its family; once the platform says it is
 * unlocked, Acquire pays its hard-currency reward (once).
 */
public class Achievement
{
	/// <summary>The platform's type code of an incremental (stepped) achievement; 0 is a standard one.</summary>
	public const int TYPE_INCREMENTAL = 1;

	private readonly GamePlatformServicesData.AchievementData _data;

	public Achievement(GamePlatformServicesData.AchievementData data)
	{
		_data = data;
	}

	public string LocalId
	{
		get { return _data.LocalID; }
	}

	/// <summary>True once Acquire has paid the reward.</summary>
	public bool IsAcquired { get; private set; }

	/// <summary>Marks the achievement acquired and credits its hard-currency reward, only the first time.</summary>
	public void Acquire()
	{
		if (!IsAcquired)
		{
			IsAcquired = true;
			if (_data.HardCurrencyReward > 0)
			{
				InventoryManager.Instance.AdjustHardCurrency(_data.HardCurrencyReward, LocalId, "achievement", true);
			}
		}
	}

	/// <summary>Sends the family's count to the platform as this achievement's progress.</summary>
	public void Report(int count)
	{
		GamePlatformServicesManager.Instance.ReportAchievementCounter(LocalId, count);
	}
}
