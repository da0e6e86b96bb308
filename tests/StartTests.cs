/*
 * Starts the game twice on the same save folder. The first fresh Session must show the main-menu
 * coin, tries and upgrade-price labels, open each upgrade tab and build a world of Tile1 tiles,
 * all without errors. The second Session then reloads that folder, and the launch counter rising
 * from 1 to 2 proves the first run's save was read.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheMenuAndTheNextStartReadsTheSave()
        {
            var first = new Session();
            string screen = first.Screen;
            Assert.Contains("UI/MainMenu/Coins: 0", screen);
            Assert.Contains("UI/MainMenu/TriesCount: 3", screen);
            Assert.Contains("UI/MainMenu/Upgrades/TriesTab/UpgradeTries/Price: 400", screen);
            foreach (string tab in new[] { "Speed", "Boost", "Offline" })
            {
                Assert.Contains($"UI/MainMenu/Upgrades/{tab}Tab/Upgrade{tab}/Price: ", first.Do("click Tab" + tab));
            }
            // worldRoot is a private field read by name, so renaming it in WorldBuilder breaks
            // this lookup.
            var world = Session.Get<UnityEngine.Transform>(Session.Find<WorldBuilder>(), "worldRoot");
            Assert.True(world.childCount >= 20);
            Assert.All(world.Cast<UnityEngine.Transform>(), t => Assert.Equal("Tile1", t.name));
            Assert.Empty(first.Errors);
            Assert.Equal(1, GameData.Instance.launchCount);

            // Reusing first.SaveFolder rather than a fresh folder is what makes the launch count
            // continue instead of restarting at 1.
            var second = new Session(first.SaveFolder);
            Assert.Equal(2, GameData.Instance.launchCount);
            Assert.Empty(second.Errors);
        }
    }
}
