/*
 * Manages local come-back reminders across app sessions. Every notification is cleared on Awake
 * and whenever the app pauses or resumes, and on pause or quit a reminder is scheduled for each
 * configured come-back day. Scheduled times are shifted into an allowed hour window. Notification
 * ids come from a counter in GameData that is advanced and saved for each notification, and
 * clearing cancels every id up to that counter before resetting it.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using lornelin.common;
using UnityEngine;
using Random = System.Random;

public class LocalNotificationsManager : MonoBehaviour
{
    private bool justStarted;
	private Random generator;
    private GameData gameData;
    
    private void Awake()
    {
        DontDestroyOnLoad(this);
		generator = new Random();
        gameData = GameData.Instance;
        ClearAllNotifications();
    }

    private void Start()
    {
        gameData = GameData.Instance;
    }

    public static void RegisterForLocalPush()
    {
        // The counter rises by one per call and saturates at 3.
        GameData.Instance.PushTriggerCounter = Math.Min(GameData.Instance.PushTriggerCounter += 1, 3);
        if (GameData.Instance.PushTriggerCounter == 2)
        {

        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Paused: " + paused);
        }
        // Clearing runs on both pause and resume, so reminders exist only while the app is in the
        // background or closed.
        ClearAllNotifications();
        // Send come-back notification if game-focus is lost.
        if (paused)
        {
            SheduleComeBackNotifications();
        }
    }

    private void OnApplicationQuit()
    {
        ClearAllNotifications();
        SheduleComeBackNotifications();
    }

    private void SheduleComeBackNotifications()
    {
        try
        {
            DateTime currentTime = DateTime.Now;
            foreach (int comeBackDay in Constants.NotificationsReminders.kComeBackDays)
            {
                int comeBackInSeconds = comeBackDay * Constants.TimeConstants.SECONDS_IN_DAY;
                // The delay is the come-back day in seconds minus the seconds elapsed since
                // gameData.FirstActivity. Days that have already passed give a non-positive delay
                // and are skipped.
                double timeSinceLastActivity =
                    (currentTime - gameData.FirstActivity).TotalSeconds;
                double pushNotificationDelaySeconds = comeBackInSeconds - timeSinceLastActivity;
                if (pushNotificationDelaySeconds > 0)
                {
					// Passing false means a reminder that lands outside the allowed hours is
					// pushed later rather than dropped.
					ScheduleNotificationAfter(pushNotificationDelaySeconds,
						"Tap Run!", 
                        LocalizationManager.GetTranslation(GetRandomComeBackMsg()),
						false);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("ScheduleComebackNotifications failed due to: " + e.ToString());
        }
    }

    private string GetRandomComeBackMsg()
    {
        List<string> messages = Constants.NotificationsReminders.NotificationsI2Keys;
		int index = generator.Next(messages.Count);
        return messages[index];
    }

    private void ScheduleNotificationAfter(double seconds, 
                                           string header, 
                                           string message,
                                           bool forgetAboutAbortedPush)
    {
        if (!IsAllowedTime(seconds))
        {
            if (forgetAboutAbortedPush)
            {
                return;
            }
            seconds += GetAllowedDeltaTime(seconds);
        }
        Debug.LogWarning("<color=red><b>" + header + string.Empty + message + string.Empty + 
            DateTime.Now.AddSeconds(seconds) + "</b></color>");
        if (String.IsNullOrEmpty(header))
        {
            Debug.LogWarning(header + " is null or empty! No notifications will be sent.");
            return;
        }
        if (String.IsNullOrEmpty(message))
        {
            Debug.LogWarning(message + " is null or empty! No notifications will be sent.");
            return;
        }
		// The int cast truncates the delay to whole seconds. The counter is advanced and saved
		// afterwards, so the next notification gets a fresh id.
		LocalNotification.SendNotification(gameData.LastLocalNotificationId, new System.TimeSpan(0, 0, (int)seconds),
			header, message, new Color32(0xff, 0xff, 0xff, 255), true, true, true, "notify_icon_small", null, "default");
        ++gameData.LastLocalNotificationId;
        gameData.Save();
    }

    private void ClearAllNotifications()
    {
        try
        {
            LocalNotification.ClearNotifications();
            // Cancels every id from the stored counter down to 0, covering each one handed out
            // since the last reset.
            for (int i = gameData.LastLocalNotificationId; i >= 0; --i)
            {
                LocalNotification.CancelNotification(i);
            }
            gameData.LastLocalNotificationId = 0;
            gameData.Save();
            Debug.LogWarning("ClearAllNotifications.");
        }
        catch (Exception e)
        {
            Debug.LogWarning("ClearAllNotifications failed due to: " + e.ToString());
        }
    }

    private bool IsAllowedTime(double delay)
    {
        DateTime dateTime = DateTime.Now.AddSeconds(delay);
        // The window includes the lower hour and excludes the higher one.
        return dateTime.Hour >= Constants.NotificationsReminders.kPushLowerHourLimit &&
               dateTime.Hour < Constants.NotificationsReminders.kPushHigherHourLimit;
    }
    
    private double GetAllowedDeltaTime(double delay)
    {
        DateTime dateTime = DateTime.Now.AddSeconds(delay);
        // Hours before the lower limit are moved up to it on the same day, and hours at or past
        // the higher limit roll over to the lower limit on the next day. For example, with limits
        // 9 and 21 and kHoursInDay at 24, a target at 23:40 gains 24 - 23 + 9 = 10 hours and lands
        // at 09:40, keeping its minutes.
        DateTime allowedDateTime = dateTime.AddHours(dateTime.Hour < Constants.NotificationsReminders.kPushLowerHourLimit ?
                                                          Constants.NotificationsReminders.kPushLowerHourLimit - dateTime.Hour :
                                                          dateTime.Hour >= Constants.NotificationsReminders.kPushHigherHourLimit ?
                                                          (Constants.NotificationsReminders.kHoursInDay - dateTime.Hour) + Constants.NotificationsReminders.kPushLowerHourLimit : 0);
        return (allowedDateTime - dateTime).TotalSeconds;
    }
}
