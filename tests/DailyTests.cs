using System;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DailyTests
    {
        [Fact]
        public void DueRewardShowsThePopupAndCollectPaysIt()
        {
            var s = new Session(Session.MadeSave(g =>
            {
                g.tutorialIsNeeded = false;
                // 25 hours since the last collect in UTC makes the reward due, and the activity 30
                // minutes ago does not hold the popup back.
                g.dailyReward.lastCollectedTime = DateTime.UtcNow.AddHours(-25);
                g.LastDailyActivity = DateTime.Now.AddMinutes(-30);
                g.isDailyUpdateNeeded = false;
            }));
            string screen = s.Do("wait 1");
            // Day 0 pays 60, and the doubled reward is 2 × 60 = 120.
            Assert.Contains("UI/Daily/DailyReward: 60", screen);
            Assert.Contains("UI/Daily/DailyDoubleReward: 120", screen);
            Assert.Contains("UI/Daily/Day1/Multiplier: x1", screen);
            Assert.Contains("UI/Daily/Day7/Multiplier: x4", screen);
            Image Day(int n) => Session.Get<Image>(Session.Get<DayItemUI[]>(Session.Find<DaysController>(), "days")[n], "dayBackground");
            Assert.Equal("CurrentSprite", Day(0).sprite.name);
            Assert.Equal("ToCollectSprite", Day(1).sprite.name);
            // The banner stays hidden while the daily popup is open and is shown once the reward
            // is collected.
            Assert.False(UnityEngine.BaiduAds.BaiduAds.bannerAd.IsShown);

            s.Do("click DailyCollect");
            screen = s.Do("wait 1.5");
            Assert.DoesNotContain("UI/Daily", screen);
            Assert.Contains("UI/MainMenu/Coins: 60", screen);
            Assert.Equal(60, GameData.Instance.Coins);
            Assert.Equal(1, GameData.Instance.dailyReward.dayNumber);
            Assert.Equal("CollectedSprite", Day(0).sprite.name);
            Assert.True(UnityEngine.BaiduAds.BaiduAds.bannerAd.IsShown);
        }

        [Fact]
        public void RewardFallingDueWhileTheGameRunsShowsThePopup()
        {
            var s = new Session(Session.MadeSave(g =>
            {
                g.tutorialIsNeeded = false;
                // The reward falls due 2 seconds after start, so the popup must not show at first
                // and must show after the 3-second sleep.
                g.dailyReward.lastCollectedTime = DateTime.UtcNow.AddHours(-24).AddSeconds(2);
                g.LastDailyActivity = DateTime.Now.AddMinutes(-30);
                g.isDailyUpdateNeeded = false;
            }));
            Assert.DoesNotContain("UI/Daily", s.Screen);
            System.Threading.Thread.Sleep(3000);
            Assert.Contains("UI/Daily/DailyReward: 60", s.Do("wait 0.1"));
        }

        [Fact]
        public void NoPopupWhenNotDue()
        {
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            Assert.DoesNotContain("UI/Daily", s.Do("wait 1"));
            // With nothing due, the next check is about a day away, up to 86400 seconds.
            Assert.InRange(GameData.Instance.dailyReward.timeToShiftCheck, 86000, 86400);
        }

        [Fact]
        public void CheckDailyRewardBranches()
        {
            Fresh.Save();
            GameData data = GameData.Instance;
            var reward = new DailyReward(DateTime.UtcNow.AddHours(-23));
            Assert.False(reward.CheckDailyReward());
            // Collected 23 hours ago leaves about one hour, 3600 seconds, before the next check.
            Assert.InRange(reward.timeToShiftCheck, 3590, 3600);

            reward = new DailyReward(DateTime.UtcNow.AddHours(-25));
            data.LastDailyActivity = DateTime.Now.AddMinutes(-4);
            Assert.False(reward.CheckDailyReward());
            // Activity 4 minutes ago gives about 360 seconds, 600 − 240, so the check waits until
            // 10 minutes after the last activity.
            Assert.InRange(reward.timeToShiftCheck, 355, 361);

            data.LastDailyActivity = DateTime.Now.AddMinutes(-20);
            reward.dayNumber = 3;
            Assert.True(reward.CheckDailyReward());
            Assert.Equal(3, reward.dayNumber);
            // On day 3 the streak continues and pays 80.
            Assert.Equal(80, reward.dailyRewardVal);

            reward = new DailyReward(DateTime.UtcNow.AddHours(-49)) { dayNumber = 3 };
            ConfigData.Current.Offline.Koeff = new ConfigData.UpgradeFormula();
            Assert.True(reward.CheckDailyReward());
            // 49 hours since the last collect resets the streak to day 0, which pays 20 with this
            // Koeff.
            Assert.Equal(0, reward.dayNumber);
            Assert.Equal(20, reward.dailyRewardVal);
        }

        [Fact]
        public void CollectWrapsToTheFirstDayAfterTheSeventh()
        {
            var reward = new DailyReward(DateTime.UtcNow.AddDays(-1));
            for (int day = 1; day <= 6; day++)
            {
                reward.Collect();
                Assert.Equal(day, reward.dayNumber);
            }
            // The seventh collect wraps dayNumber from 6 back to 0.
            reward.Collect();
            Assert.Equal(0, reward.dayNumber);
            Assert.True(DateTime.UtcNow - reward.lastCollectedTime < TimeSpan.FromSeconds(5));
        }
    }
}
