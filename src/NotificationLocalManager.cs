/*
 * Keeps the game's local notifications up to date through AndroidNotificationManager. Each update
 * cancels and schedules again: one when the next course of the day starts (the current one's end)
 * and one when the selected character's energy is full again (none while it is full). Texts come
 * from the localization table.
 */
using System;

public class NotificationLocalManager
{
    private const int COURSE_OF_THE_DAY_ID = 1;
    private const int ENERGY_FULL_ID = 2;

    private NotificationLocalManager()
    {
    }

    private static NotificationLocalManager _instance = new NotificationLocalManager();

    public static NotificationLocalManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>Reschedules every time-based notification from the current state.</summary>
    public void UpdateAllWipeout2TimeNotification()
    {
        TimeSpan untilNextCourse = CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate() - DateTime.Now;
        Reschedule(COURSE_OF_THE_DAY_ID, "Notification_CourseOfTheDay_Title", "Notification_CourseOfTheDay_Text", untilNextCourse);

        GameManager gameManager = GameManager.Instance;
        if (gameManager != null && gameManager.EnergySystem != null && gameManager.SelectedAvatar != null)
        {
            EnergySystemManager energy = gameManager.EnergySystem;
            TimeSpan untilFull = energy.GetRemainingTimeUntilFor(gameManager.SelectedAvatar.ReferenceName, energy.GetInitialEnergy());
            Reschedule(ENERGY_FULL_ID, "Notification_EnergyFull_Title", "Notification_EnergyFull_Text", untilFull);
        }
    }

    private static void Reschedule(int id, string titleKey, string messageKey, TimeSpan delay)
    {
        string title = Localization.Get(titleKey);
        string message = Localization.Get(messageKey);
        AndroidNotificationManager.CancelLocalNotification(id, title, message);
        if (delay > TimeSpan.Zero)
        {
            AndroidNotificationManager.ScheduleLocalNotification(id, title, message, (int)delay.TotalSeconds);
        }
    }
}
