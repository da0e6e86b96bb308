using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds a new Session, which replaces GameData.Instance, so a test reads only its
    /// own state.
    /// </summary>
    public class DebugTests
    {
        [Fact]
        public void DebugPanelReachesTheOptions()
        {
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            Assert.True(SRDebug.IsInitialized);
            // The later Coins checks build on this 500: ItsOver9000 brings it to 100499, which is
            // 99999 added.
            s.Do("sr Coins 500");
            Assert.Equal(500, GameData.Instance.Coins);
            s.Do("sr ItsOver9000");
            Assert.Equal(100499, GameData.Instance.Coins);
            // The Speed option raises the speed level without charging, so the coin count stays at
            // 100499.
            s.Do("sr Speed");
            Assert.Equal(100499, GameData.Instance.Coins);
            Assert.Equal(1, GameData.Instance.CurrentWorld.car.SpeedLevel);
            Assert.Single(s.Log, l => l == "GameAnalytics: design Upgrade_Speed:1");
            s.Do("sr Advance");
            Assert.True(GameData.Instance.IsWorldUnlocked(2));

            // The camera offset and rotation options below are applied only once this is switched
            // on.
            s.Do("sr isEnabled true");
            s.Do("sr camPosY 20");
            s.Do("sr camRotX 30");
            // The camera needs time to settle on the new offset and angle before they are read
            // back.
            s.Do("wait 40");
            var follow = Session.Find<CameraFollow>();
            Assert.Equal(20f, follow.DefaultMode.camPlayeroffset.y);
            Assert.Equal(30f, follow.transform.rotation.eulerAngles.x, 2);

            // ResetProgress also relocks world 2 that Advance opened.
            s.Do("sr ResetProgress");
            Assert.Equal(0, GameData.Instance.Coins);
            Assert.False(GameData.Instance.IsWorldUnlocked(2));
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void DebugKeysStopTimeSaveAPictureAndTurnTheRunner()
        {
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            s.Do("key Space");
            Assert.Equal(0, Time.timeScale);
            s.Do("key Space");
            Assert.Equal(1, Time.timeScale);

            // Listing the files first lets the new picture be told apart from any left by earlier
            // runs.
            string[] before = Directory.GetFiles(".", "screen_*.png");
            s.Do("key C");
            string picture = Directory.GetFiles(".", "screen_*.png").Except(before).Single();
            byte[] png = File.ReadAllBytes(picture);
            // The file is deleted before the assertion so a failure does not leave it in the
            // folder.
            File.Delete(picture);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));

            s.Do("key LeftArrow");
            var runner = Session.Get<Transform>(Session.Find<SaveCameraScreen>(), "controlObject");
            // The yaw is expected at 360 - 45/60 = 359.25. A small left turn reads just under 360
            // because eulerAngles reports angles in 0..360.
            Assert.Equal(360 - 45f / 60, runner.localRotation.eulerAngles.y, 2);
        }
    }
}
