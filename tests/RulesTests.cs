using lornelin.inventory.core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RulesTests
    {
        [Fact]
        public void UpgradeFormulaGivesTheWorkedExample()
        {
            var f = new ConfigData.UpgradeFormula { A = 1, B = 2, C = 1, D = 0.5f, E = 1, F = 0 };
            // This pins the result for these coefficients and arguments, so any change to how
            // Calculate combines them fails here.
            Assert.Equal(54f, f.Calculate(10, 4), 3);
        }

        [Fact]
        public void UpgradeIsRefusedWhenCoinsAreShortOrAtTheMaximum()
        {
            Fresh.Save();
            var inventory = new InventoryManager(new InventorySetupConfig());
            InventoryItem speed = inventory.GetByKey(InventoryTypes.Speed);
            // With levels set to (2, 0), level 2 is the point where upgrades are refused.
            speed.SetLevels(2, 0);

            // With no coins the upgrade is refused.
            Assert.False(speed.Upgrade());
            GameData.Instance.AddCoins(500);
            Assert.True(speed.Upgrade());
            // The first upgrade costs 200 (500 - 200 = 300). The second costs the remaining 300,
            // leaving 0 before the 1000 is added.
            Assert.Equal(300, GameData.Instance.Coins);
            Assert.Equal(1, GameData.Instance.CurrentWorld.car.SpeedLevel);
            Assert.True(speed.Upgrade());
            GameData.Instance.AddCoins(1000);
            // At the top level the upgrade is refused and no coins are taken.
            Assert.False(speed.Upgrade());
            Assert.Equal(1000, GameData.Instance.Coins);
            Assert.Equal(2, GameData.Instance.CurrentWorld.car.SpeedLevel);
        }

        [Fact]
        public void NextWorldUnlocksAtTheUnlockDistanceOnlyOnce()
        {
            Fresh.Save();
            int unlock = ConfigData.Current.WorldsConfig.GetById(1).UnlockDistance;

            // SetDistance returns true only on the call that unlocks the next world. One unit
            // short does nothing.
            Assert.False(GameData.Instance.SetDistance(unlock - 1));
            Assert.False(GameData.Instance.IsWorldUnlocked(2));
            Assert.True(GameData.Instance.SetDistance(unlock));
            Assert.True(GameData.Instance.IsWorldUnlocked(2));
            Assert.False(GameData.Instance.SetDistance(unlock + 50));
            // Going past the unlock distance again adds no duplicate world.
            Assert.Equal(2, GameData.Instance.Worlds.Count);

            GameData.Instance.CurrentWorldId = 3;
            Assert.False(GameData.Instance.SetDistance(9999));
            // With the second argument true, even distance 0 unlocks world 4.
            Assert.True(GameData.Instance.SetDistance(0, true));
            Assert.True(GameData.Instance.IsWorldUnlocked(4));
        }

        [Fact]
        public void DistanceTapModelZonesFollowTheDistanceToTheNextBlock()
        {
            Fresh.Save();
            var player = new GameObject("Runner").AddComponent<PlayerCharacter>();
            var model = new DistanceTapModel();
            model.Begin(player);
            DistanceTapModel.TapTapBlocks block = model.Blocks[0];

            // Update(0) works out the zone for the new position without moving time forward.
            ModelInputState At(float z)
            {
                player.transform.position = new Vector3(0, 0, z);
                model.Update(0);
                return model.CurrentStatus.State;
            }

            // Each position sits one unit inside its zone. Perfect is the last PerfectTapZone
            // before the block, Good is the GoodTapZone before that, and anything earlier is
            // Normal.
            Assert.Equal(ModelInputState.Normal, At(block.PlaceDistance - block.GoodTapZone - block.PerfectTapZone - 1));
            Assert.Equal(ModelInputState.Good, At(block.PlaceDistance - block.PerfectTapZone - 1));
            Assert.Equal(ModelInputState.Perfect, At(block.PlaceDistance - 1));
        }
    }
}
