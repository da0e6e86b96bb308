/*
 * Static helpers that schedule a single reminder notification under id 1, either one minute ahead
 * or about a day ahead with a random localized message. OnDailyRewardCollected cancels id 1 and
 * schedules the day-ahead reminder, at most once per process through a static flag.
 */
using System;
using Facebook.Unity;
using Newtonsoft.Json;
using I2.Loc;
using Newtonsoft.Json.Linq;
using lornelin.common;

public class PushNotify 
{
    private static bool scheduled24;

    public static void RegisterForLocalPush()
    {
	}

    public static void ScheduleOneMinuteAhead()
    {
        string message = "Don't forget to collect your offline bonus!";
        LocalNotification.SendNotification(1, 60000, "Crashy Cops", message, new UnityEngine.Color32(255, 68, 68, 255), true, true, true, string.Empty, null, "default");        
    }

    public static void ScheduleOneDayAhead(int extraAdd=0)
    {
        string message;
        int index = UnityEngine.Random.Range(0, Constants.NotificationsReminders.NotificationsI2Keys.Count);
        message = LocalizationManager.GetTranslation(Constants.NotificationsReminders.NotificationsI2Keys[index]);

        TimeSpan time = GetAcceptablePeriod() - DateTime.Now;
        double timeMS = time.TotalMilliseconds;
        // extraAdd is in minutes; it is converted to milliseconds and added to the delay.
        LocalNotification.SendNotification(1, (long)timeMS + (extraAdd*60000), "Crashy Cops", message, new UnityEngine.Color32(255, 68, 68, 255), true, true, true, string.Empty, null, "default");
    }

    public static void OnDailyRewardCollected()
    {
        if (!scheduled24)
        {
            LocalNotification.CancelNotification(1);
            scheduled24 = true;
            ScheduleOneDayAhead();
        }
    }

    private static DateTime GetAcceptablePeriod()
    {
        DateTime dateTimeNow = DateTime.Now;
        int hours = dateTimeNow.Hour;
        DateTime dateTimeNextDay = dateTimeNow.AddDays(1);
        DateTime targetDateTime = DateTime.Now;
        // Outside the allowed hours, the reminder moves to tomorrow's date: at the lower limit
        // hour when the current hour is above 3, and at the higher limit hour otherwise. Inside
        // the window it fires exactly one day later, and the hour equal to the higher limit counts
        // as inside here.
        if (hours < Constants.NotificationsReminders.kPushLowerHourLimit || hours > Constants.NotificationsReminders.kPushHigherHourLimit)
        {
            if (hours > 3)
            {
                targetDateTime = dateTimeNextDay.Date.AddHours(Constants.NotificationsReminders.kPushLowerHourLimit);
            }
            else
            {
                targetDateTime = dateTimeNextDay.Date.AddHours(Constants.NotificationsReminders.kPushHigherHourLimit);
            }
        }
        else
        {
            targetDateTime = dateTimeNextDay;
        }
        return targetDateTime;
    }

    static bool triedToRegister = false;
}
