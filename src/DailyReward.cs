/*
 * Holds the daily reward streak: the day index into the reward coefficient table, the last
 * collection time and the computed reward. CheckDailyReward decides whether a reward is due and
 * sets timeToShiftCheck to the seconds until it should be asked again. Collect then stamps the
 * time and advances the day, wrapping to zero at DAYS_IN_WEEK.
 */
using System;
using UnityEngine;

[Serializable]
public struct DailyReward{
    public int dayNumber;
    public DateTime lastCollectedTime;
    public int dailyRewardVal;
    [Newtonsoft.Json.JsonIgnore] public double timeToShiftCheck;
    public DailyReward(DateTime newLastCollectedTime){
        this.lastCollectedTime = newLastCollectedTime;
        dayNumber = 0;
        dailyRewardVal = 0;
        timeToShiftCheck = Constants.TimeConstants.SECONDS_IN_DAY;
    }
    private void Reset(){
        dayNumber = 0;
    }
    public void Collect(){
        lastCollectedTime = DateTime.UtcNow;
        dayNumber++;
        if (dayNumber >= Constants.TimeConstants.DAYS_IN_WEEK) {
            Reset();
        }
    }

    /// <summary>
    /// Check reward for currently player
    /// </summary>
    /// <returns>true if reward is submitted</returns>
    public bool CheckDailyReward(){
        TimeSpan sinceLastCollected = DateTime.UtcNow - lastCollectedTime;
        // Less than a day since the last collection returns false and leaves the rest of that day
        // as the next wait.
        if(sinceLastCollected.TotalSeconds < Constants.TimeConstants.SECONDS_IN_DAY)
        {
            timeToShiftCheck = Constants.TimeConstants.SECONDS_IN_DAY - sinceLastCollected.TotalSeconds;
            return false;
        }
        var sinceLastActivity = DateTime.Now - GameData.Instance.LastDailyActivity;
        // Recent activity within the minimum gap also defers the reward, with the wait converted
        // from minutes to seconds.
        if (sinceLastActivity.TotalMinutes <= Constants.MinutesBettwenDailyReward){
            timeToShiftCheck = (Constants.MinutesBettwenDailyReward - sinceLastActivity.TotalMinutes) * Constants.TimeConstants.SEC_IN_MIN;
            return false;
        }
        
        timeToShiftCheck = Constants.TimeConstants.SECONDS_IN_DAY;
        // More than two days since collection breaks the streak, so the reward restarts at day
        // zero.
        if(sinceLastCollected.TotalSeconds > Constants.TimeConstants.SECONDS_IN_TWO_DAYS)
        {
            Reset();
        }
        var koeff = GameData.Instance.GetCurrentOfflineKoeff();
        if (koeff == 0){
            Debug.LogWarning("koeff is zero. reset 1.");
            koeff = 1;
        }

        // Whole minutes since the last activity are scaled by the offline coefficient, the global
        // multiplier and the current day's coefficient, then rounded up.
        dailyRewardVal = Mathf.CeilToInt((int)sinceLastActivity.TotalMinutes * koeff * Constants.RewardMultiply * Constants
                         .DailyRewardConstants.DAILY_REWARD_COEFS[dayNumber]);
        return true;
    }
}
