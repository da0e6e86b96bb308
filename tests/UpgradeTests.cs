/*
 * Exercises upgrade purchases made from the main menu and how they reach the saved car data, the
 * player's config and the menu labels. The Session, with its save folder, Do commands and screen
 * text, is the only way in. Waits after clicks let the purchase and label updates finish before
 * the screen is read.
 */
using Xunit;

namespace Game.Tests
{
    public class UpgradeTests
    {
        [Fact]
        public void UpgradeFromTheMenuChargesCoinsAndTheRunnerGetsIt()
        {
            var s = new Session(Session.MadeSave(g =>
            {
                g.tutorialIsNeeded = false;
                g.Coins = 1000;
            }));
            // With 1000 coins the tries upgrade is offered, and its label reads 3/4 before
            // purchase.
            Assert.Contains("[UpgradeTries]", s.Screen);
            Assert.Contains("UpgradeTries/Level: 3/4", s.Screen);

            s.Do("click UpgradeTries");
            // Buying at price 400 leaves 1000 − 400 = 600 coins, and the next price is 600. The
            // stored TriesLevel becomes 1 while the label reads 4/4, so the label does not show
            // the raw level.
            string screen = s.Do("wait 1.2");
            Assert.Contains("UI/MainMenu/Coins: 600", screen);
            Assert.Contains("UpgradeTries/Price: 600", screen);
            Assert.Contains("UpgradeTries/Level: 4/4", screen);
            Assert.Contains("UI/MainMenu/TriesCount: 4", screen);
            Assert.Equal(1, GameData.Instance.CurrentWorld.car.TriesLevel);
            var player = Session.Find<PlayerCharacter>();
            Assert.Equal(4, player.PlayerCore.CurrentConfig.TapTries);

            // One tap sets up the tap model, which then has one block per try, 4 in all.
            s.Do("tap");
            Assert.Equal(4, ((DistanceTapModel)player.TapTapModel).Blocks.Count);

            // The quit broadcast runs before the save folder is reopened, and the reloaded menu
            // must still show 4 tries.
            UnityEngine.Player.Broadcast("OnApplicationQuit");
            var again = new Session(s.SaveFolder);
            Assert.Contains("UI/MainMenu/TriesCount: 4", again.Screen);
        }

        [Fact]
        public void DestroyedMenuLabelsNoLongerFollowCoinsAndTries()
        {
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            var coins = Session.Get<UnityEngine.UI.Text>(Session.Find<CoinsWalletUI>(), "coinsLabel");
            var tries = Session.Find<TriesCountUI>().GetComponent<UnityEngine.UI.Text>();
            // The labels are destroyed before the values change. The references kept here must
            // keep their old "0" and "3" even though the tries config does reach 4.
            UnityEngine.Object.Destroy(coins.gameObject);
            UnityEngine.Object.Destroy(tries.gameObject);
            s.Do("wait 0.1");
            s.Do("sr Coins 500");
            s.Do("sr Tries");
            s.Do("wait 1.5");
            Assert.Equal(4, Session.Find<PlayerCharacter>().PlayerCore.CurrentConfig.TapTries);
            Assert.Equal(("0", "3"), (coins.text, tries.text));
        }

        [Fact]
        public void UpgradeIsRefusedAtTheSegmentLimit()
        {
            var s = new Session(Session.MadeSave(g =>
            {
                g.tutorialIsNeeded = false;
                g.Coins = 5000;
            }));
            // Two speed upgrades reach the limit, which disables the button and shows 3/3 while
            // the stored SpeedLevel is 2.
            s.Do("click TabSpeed");
            s.Do("click UpgradeSpeed");
            s.Do("click UpgradeSpeed");
            Assert.Contains("[UpgradeSpeed (off)]", s.Do("wait 1.2"));
            Assert.Contains("UpgradeSpeed/Level: 3/3", s.Screen);
            int coins = GameData.Instance.Coins;
            // A third click must charge nothing and leave both the saved and the runtime speed
            // level at 2.
            s.Do("click UpgradeSpeed");
            Assert.Equal(coins, GameData.Instance.Coins);
            Assert.Equal(2, GameData.Instance.CurrentWorld.car.SpeedLevel);
            Assert.Equal(2, Session.Find<PlayerCharacter>().PlayerCore.CurrentConfig.SpeedLevel);
        }
    }
}
