/*
 * Covers the no-ads purchase, banner retries after load errors and the come-back reminders
 * scheduled on pause. Each test builds a Session, mostly from a save with the tutorial switched
 * off, and drives it with Do commands. It then checks GameData.Instance, the static banner and
 * pending-notification state, and the session log. Log lines are matched by exact text or prefix,
 * so changing those messages breaks the assertions.
 */
using System;
using System.Linq;
using lornelin.common;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class StoreAndNotificationTests
    {
        [Fact]
        public void NoAdsPurchaseIsAnsweredUnpaid()
        {
            var s = new Session();
            // A plain click only starts the purchase; the store answers it as failed, so the
            // button label stays and premium stays off.
            Assert.Contains("[NoAds]", s.Do("click NoAds"));
            Assert.Contains(s.Log, l => l.StartsWith("OnPurchaseFailed: FAIL. Product: 'no_ads'"));
            Assert.False(GameData.Instance.PremiumMode);
            // The half-second wait checks that the button is not removed later, after the failure
            // is reported.
            Assert.Contains("[NoAds]", s.Do("wait 0.5"));
        }

        [Fact]
        public void PaidPurchaseTurnsOnPremiumAndDropsTheAds()
        {
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            Assert.True(UnityEngine.BaiduAds.BaiduAds.bannerAd.IsShown);
            s.Do("click NoAds");
            // Completing the pending no_ads purchase as paid is the step that turns PremiumMode
            // on.
            UnityPurchasing.Controller.TestCompletePaid(Purchaser.noAdsProductId);
            Assert.True(GameData.Instance.PremiumMode);

            Assert.DoesNotContain("[NoAds]", s.Do("wait 0.2"));
            Assert.False(UnityEngine.BaiduAds.BaiduAds.bannerAd.IsShown);
            Assert.Contains(s.Log, l => l.Contains("banner 163802 disposed"));
            Assert.Contains(s.Log, l => l.Contains("interstitial 163800 disposed"));

            // With the log cleared, any "shown" line below could only come from these two calls,
            // which must do nothing once premium is on.
            s.Log.Clear();
            BaiduAdManager.ShowInterstital();
            BaiduAdManager.ShowBannerAd();
            Assert.DoesNotContain(s.Log, l => l.Contains("shown"));
        }

        [Fact]
        public void BannerLoadErrorRetriesAtMostThreeTimesASecondApart()
        {
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            s.Log.Clear();
            // Each pass raises one banner error and checks two moments. At 0.9 s no new request
            // has been made yet, so the count is still error-1. By 1.1 s the retry has run and the
            // banner is shown again. Errors 1 to 3 raise the count to 1, 2 and 3. The fourth error
            // gets no retry, so the count stays at 3 and the banner stays hidden.
            for (int error = 1; error <= 4; error++)
            {
                UnityEngine.BaiduAds.BaiduAds.bannerAd.BannerAdError?.Invoke("no fill");
                s.Do("wait 0.9");
                Assert.Equal(error - 1, s.Log.Count(l => l == "[RequestBannerAd()]"));
                s.Do("wait 0.2");
                Assert.Equal(error < 4, UnityEngine.BaiduAds.BaiduAds.bannerAd.IsShown);
            }
            Assert.Equal(3, s.Log.Count(l => l == "[RequestBannerAd()]"));
            Assert.False(UnityEngine.BaiduAds.BaiduAds.bannerAd.IsShown);
        }

        [Fact]
        public void PauseSchedulesComeBackRemindersInsideTheDayWindowAndResumeCancelsThem()
        {
            // First activity is 03:30 three days ago, so day offsets 1 and 2 are already past. Day
            // 3 is still ahead only when the test runs before 03:30. That is why only the last
            // five offsets are compared.
            DateTime first = DateTime.Today.AddDays(-3).AddHours(3.5);
            var s = new Session(Session.MadeSave(g =>
            {
                g.tutorialIsNeeded = false;
                g.FirstActivity = first;
            }));
            s.Do("pause");
            var reminders = LocalNotification.pending.OrderBy(p => p.id).ToList();
            var days = new[] { 1, 2, 3, 4, 5, 6, 7, 15 }.Where(d => first.AddDays(d) > DateTime.Now).ToArray();
            Assert.Equal(new[] { 4, 5, 6, 7, 15 }, days.Skip(days.Length - 5));
            // Reminder ids run 0, 1, 2… in the same order as the kept day offsets.
            Assert.Equal(Enumerable.Range(0, days.Length), reminders.Select(p => p.id));
            var texts = Enumerable.Range(1, 6).Select(n => I2.Loc.LocalizationManager.GetTranslation("Notification_Text" + n)).ToList();
            for (int i = 0; i < days.Length; i++)
            {
                // Each reminder is due at 09:30 on its day, within ±2 s. For example, offset 4
                // from a first activity on the 10th gives the 14th at 09:30.
                DateTime expected = first.Date.AddDays(days[i]).AddHours(9.5);
                Assert.InRange((reminders[i].due - expected).TotalSeconds, -2, 2);
                Assert.Contains(reminders[i].message, texts);
            }
            Assert.Equal(days.Length, GameData.Instance.LastLocalNotificationId);

            // Resuming removes every pending reminder, and pausing again schedules the same number
            // anew.
            s.Do("resume");
            Assert.Empty(LocalNotification.pending);
            s.Do("pause");
            Assert.Equal(days.Length, LocalNotification.pending.Count);
            // Opening a new Session on the same save also clears pending reminders and resets the
            // stored last id to 0.
            new Session(s.SaveFolder);
            Assert.Empty(LocalNotification.pending);
            Assert.Equal(0, GameData.Instance.LastLocalNotificationId);
        }
    }
}
