/*
 * Groups fixed numbers and lists for time conversion, daily rewards, notification reminders and
 * game-over ads as static and const members.
 */
using System.Collections.Generic;

public class Constants
{
    public class TimeConstants
    {
        /// <summary>
        /// 86400 is 24 * 60 * 60, and the two-day value is twice that.
        /// </summary>
        public const int SECONDS_IN_DAY = 86400;
        public const int SECONDS_IN_TWO_DAYS = 172800;
        public const int DAYS_IN_WEEK = 7;
        public const int MS_IN_SEC = 1000;
        public const int SEC_IN_MIN = 60;
    }

    public static double MinutesBettwenDailyReward = 10; 
    public static float RewardMultiply = 1f;
    public class DailyRewardConstants
    {
        /// <summary>
        /// Seven entries, matching DAYS_IN_WEEK, so valid indexes run 0 to 6.
        /// </summary>
        public static readonly float[] DAILY_REWARD_COEFS = {1f, 1.4f, 1.8f, 2, 2.4f, 3f, 4f};
    }

    public class NotificationsReminders
    {
        public static List<string> NotificationsI2Keys = new List<string>()
        {
            "Notification_Text1",
            "Notification_Text2",
            "Notification_Text3",
            "Notification_Text4",
            "Notification_Text5",
            "Notification_Text6",
        };

        /// <summary>
        /// Eight entries rather than one per weekday: the list runs 1 to 7 and then jumps to 15.
        /// </summary>
        public static readonly int[] kComeBackDays = {1, 2, 3, 4, 5, 6, 7, 15};

        public const int kPushLowerHourLimit = 9;
        public const int kPushHigherHourLimit = 21;
        public const int kHoursInDay = 24;
    }

    public static class GameOverConstants
    {
        public const int LOSE_CNT_TO_SHOW_AD = 3;
    }
}
