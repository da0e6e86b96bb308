using UniRx;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RaceTests
    {
        private static Session StartWithoutTutorial(int seed = 1) =>
            new Session(Session.MadeSave(g => g.tutorialIsNeeded = false), seed);

        /// <summary>
        /// The extra 0.1 s lets the finish screen draw after the state changes.
        /// </summary>
        private static void WaitForFinish(Session s)
        {
            s.WaitFor(() => Session.Find<GamePlayManager>().CurrentState == GamePlayManager.State.Finish);
            s.Do("wait 0.1");
        }

        [Fact]
        public void RaceWonByTappingInTheZonesPaysOutAndAdvancesTheSegment()
        {
            var s = StartWithoutTutorial();
            var manager = Session.Find<GamePlayManager>();
            // Segment 0 finishes at 150; after a win the next segment's line is 200.
            Assert.Equal(150, manager.FinishLine);

            s.RaceTappingInZones();
            Assert.Equal(GamePlayManager.FinishState.PlayerWon, manager.FinishedState);
            int reward = manager.EarnedCoins;
            string screen = s.Do("wait 0.1");
            Assert.Contains("UI/GameOver/Title: You won!", screen);
            Assert.Contains("UI/GameOver/Reward: " + reward, screen);
            // The double offer is exactly twice the base reward.
            Assert.Contains("UI/GameOver/DoubleAmount: " + reward * 2, screen);
            Assert.Equal(1, GameData.Instance.CurrentSegmentId);
            Assert.True(GameData.Instance.CurrentWorld.MaxDistance >= 150);

            s.Do("click Collect");
            // The game-over screen is still up 0.5 s after Collect and gives way to the menu
            // within another second.
            Assert.Contains("UI/GameOver/Title", s.Do("wait 0.5"));
            string menu = s.Do("wait 1");
            Assert.Contains("UI/MainMenu/Coins: " + reward, menu);
            Assert.Equal(reward, GameData.Instance.Coins);
            Assert.Equal(200, manager.FinishLine);
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void RaceLostWithoutTappingAndTheHudFollowsTheRace()
        {
            var s = StartWithoutTutorial();
            var manager = Session.Find<GamePlayManager>();
            s.Do("tap");
            string early = s.Do("wait 0.5");
            Assert.Contains("UI/TapTap/Tries: 1/3", early);
            string later = s.Do("wait 0.5");
            // Substring(20) skips the "UI/TapTap/Distance: " prefix. InvariantCulture keeps the
            // decimal point readable in any locale.
            float Distance(string screen) => float.Parse(screen.Split('\n').First(l => l.StartsWith("UI/TapTap/Distance: ")).Substring(20).Trim(),
                System.Globalization.CultureInfo.InvariantCulture);
            Assert.True(Distance(later) > Distance(early));
            s.WaitFor(() => manager.CurrentState == GamePlayManager.State.Finish);

            Assert.Equal(GamePlayManager.FinishState.PlayerLost, manager.FinishedState);
            Assert.True(Session.Find<CompetitorCharacter>().TravelDistance >= 150);
            int reward = manager.EarnedCoins;
            Assert.Contains("UI/GameOver/Title: Oh no!", s.Do("click Collect"));
            s.Do("wait 1.5");
            Assert.Equal(reward, GameData.Instance.Coins);
            // A loss keeps the player on segment 0.
            Assert.Equal(0, GameData.Instance.CurrentSegmentId);

            // Each tap after a loss uses one of three tries, and no tries line appears after the
            // third.
            Assert.Contains("UI/TapTap/Tries: 1/3", s.Do("tap"));
            Assert.Contains("UI/TapTap/Tries: 2/3", s.Do("tap"));
            Assert.Contains("UI/TapTap/Tries: 3/3", s.Do("tap"));
            Assert.DoesNotContain("UI/TapTap/Tries", s.Do("tap"));
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void RaceEndsUnderpoweredWhenTheTapsRunOutShortOfTheLine()
        {
            var s = StartWithoutTutorial();
            var manager = Session.Find<GamePlayManager>();
            var player = Session.Find<PlayerCharacter>();
            // Four taps use up the boost while the runner is still short of the line, so it goes
            // to Finishing early.
            for (int tap = 0; tap < 4; tap++)
            {
                s.Do("tap");
            }
            Assert.Equal(PlayerCharacter.State.Finishing, player.CurrentState);
            WaitForFinish(s);
            Assert.Equal(GamePlayManager.FinishState.PlayerUnderpower, manager.FinishedState);
            Assert.True(player.TravelDistance < manager.FinishLine);
        }

        [Fact]
        public void DoubleRewardPlaysTheVideoAndPaysTwice()
        {
            var s = StartWithoutTutorial();
            var manager = Session.Find<GamePlayManager>();
            s.Do("tap");
            WaitForFinish(s);
            int reward = manager.EarnedCoins;
            Assert.Contains("[Double]", s.Screen);
            Assert.Contains("[Collect (off)]", s.Do("click Double"));
            s.Do("click Collect");
            s.Do("wait 1.5");
            Assert.Equal(reward * 2, GameData.Instance.Coins);
            // The Double click pays the second half, so the coins are twice the reward.
            Assert.Contains(s.Log, l => l.Contains("video 163799 played"));

            s.Do("tap");
            // With the video gone, Double is disabled, and since Collect is never clicked the
            // coins stay unchanged.
            UnityEngine.BaiduAds.BaiduAds.videoAd.Dispose();
            WaitForFinish(s);
            Assert.Contains("[Collect]", s.Screen);
            Assert.Contains("[Double (off)]", s.Do("click Double"));
            s.Do("wait 1.5");
            Assert.Equal(reward * 2, GameData.Instance.Coins);
        }

        [Fact]
        public void TutorialShowsOnTheFirstStartInOrderAndThenIsGone()
        {
            var s = new Session();
            var manager = Session.Find<GamePlayManager>();
            Assert.Contains("[TutorialOk]", s.Do("tap"));
            // The tutorial prompt freezes time until it is confirmed.
            Assert.Equal(0, Time.timeScale);
            s.Do("click TutorialOk");
            Assert.Equal(1, Time.timeScale);

            var messages = new System.Collections.Generic.List<string>();
            foreach (string expected in new[] { "GOOD", "PERFECT" })
            {
                // The race can end before a TAP prompt appears. When it does, a new race is
                // started and the tutorial is confirmed again, and the wait goes on.
                s.WaitFor(() =>
                {
                    if (manager.CurrentState == GamePlayManager.State.Finish)
                    {
                        s.Do("click Collect");
                        s.Do("wait 1.5");
                        s.Do("tap");
                        s.Do("click TutorialOk");
                    }
                    return s.Screen.Contains("UI/Tutorial/Message: TAP") && Time.timeScale == 0;
                });
                messages.Add("TAP");
                // Substring(21) skips the "UI/Tutorial/Message: " prefix.
                messages.Add(s.Do("tap").Split('\n').First(l => l.StartsWith("UI/Tutorial/Message")).Substring(21));
            }
            Assert.Equal(new[] { "TAP", "GOOD", "TAP", "PERFECT" }, messages);
            s.Do("wait 3");
            Assert.DoesNotContain("UI/Tutorial", s.Screen);
            Assert.False(GameData.Instance.tutorialIsNeeded);
            // Once done, the tutorial object is removed from the scene, not just hidden.
            Assert.Empty(Player.SceneBehaviours.OfType<TutorialUI>());
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void TapBoostsBySpeedZone()
        {
            // An empty scene and one frame give the engine the runtime it needs without a full
            // game session.
            Player.LoadScene(() => { });
            Player.Frame();
            float SpeedAfterTap(ModelInputState state, out int level)
            {
                var engine = new PlayerCoreEngine { CurrentConfig = new PlayerCoreEngineConfig() };
                int heard = -1;
                engine.TapLevelAsObservable().Subscribe(l => heard = l);
                engine.Start(1);
                // 60 steps of 1/60 s give one second of running before the tap, and 30 steps give
                // half a second after it.
                for (int i = 0; i < 60; i++)
                {
                    engine.DoUpdate(1 / 60f);
                }
                engine.Tap(new ModelInputStatus { State = state, NormValue = 1 });
                // A tap restarts the boost timer at DecTime.
                Assert.Equal(engine.DecTime, engine.CurrentTimer);
                for (int i = 0; i < 30; i++)
                {
                    engine.DoUpdate(1 / 60f);
                }
                level = heard;
                return engine.CurrentSpeed;
            }

            float normal = SpeedAfterTap(ModelInputState.Normal, out int normalLevel);
            float good = SpeedAfterTap(ModelInputState.Good, out int goodLevel);
            float perfect = SpeedAfterTap(ModelInputState.Perfect, out int perfectLevel);
            Assert.Equal((0, 1, 2), (normalLevel, goodLevel, perfectLevel));
            // Over Normal, a Good tap adds about 5 and a Perfect tap about 10. The ranges allow
            // for frame rounding.
            Assert.InRange(good - normal, 4, 6);
            Assert.InRange(perfect - normal, 9, 11);
        }

        [Fact]
        public void EveryThirdLossShowsAnInterstitialOnCollect()
        {
            var s = StartWithoutTutorial();
            for (int loss = 1; loss <= 3; loss++)
            {
                s.Do("tap");
                WaitForFinish(s);
                // Clearing the log means only the log lines from this Collect are counted.
                s.Log.Clear();
                s.Do("click Collect");
                Assert.Equal(loss == 3, s.Log.Any(l => l.Contains("interstitial 163800 shown")));
                s.Do("wait 1.5");
            }
        }

        [Fact]
        public void WinOnTheLastSegmentStaysThereAndUnlocksTheNextWorld()
        {
            var s = new Session(Session.MadeSave(g =>
            {
                g.tutorialIsNeeded = false;
                // Segment 4 is treated as the world's last segment. Its line is at 350.
                g.CurrentSegmentId = 4;
            }));
            var manager = Session.Find<GamePlayManager>();
            Assert.Equal(350, manager.FinishLine);
            s.Do("tap");
            var player = Session.Find<PlayerCharacter>();
            // Setting z to 351 puts the runner just past the line and skips the race itself.
            player.transform.position = new Vector3(player.transform.position.x, 0, 351);
            s.Do("wait 0.1");

            Assert.Equal(GamePlayManager.FinishState.PlayerWon, manager.FinishedState);
            Assert.Equal(4, GameData.Instance.CurrentSegmentId);
            Assert.True(GameData.Instance.IsWorldUnlocked(2));
            s.Do("click Collect");
            string menu = s.Do("wait 1.5");
            Assert.Contains("[UnlockOk]", menu);
            Assert.Contains("[World2]", menu);
            // Winning the last segment leaves the line at 350 and does not move on.
            Assert.Equal(350, manager.FinishLine);
            Assert.DoesNotContain("[UnlockOk]", s.Do("click UnlockOk"));
        }
    }
}
