using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        [Fact]
        public void ChoosingAnUnlockedWorldBuildsItsRoadAndALockedOneIsRefused()
        {
            var s = new Session(Session.MadeSave(g =>
            {
                g.tutorialIsNeeded = false;
                // Distance 400 unlocks world 2 but not world 3, and newWorldUnlocked = false keeps
                // the unlock popup off the map.
                g.SetDistance(400);
                g.newWorldUnlocked = false;
            }));
            string map = s.Do("click MapButton");
            Assert.Contains("[World1]", map);
            Assert.Contains("[World2]", map);
            Assert.Contains("[World3 (off)]", map);
            // A locked world shows the unlock distance taken from the config of the world before
            // it, here id 2.
            Assert.Contains("World3/DistanceBlock/Distance: " + ConfigData.Current.WorldsConfig.GetById(2).UnlockDistance, map);
            var locations = Session.Get<System.Collections.Generic.List<MapScreenUI1.MapLocation>>(Session.Find<MapScreenUI1>(), "locations");
            Assert.Equal(1f, locations[0].progressImage.fillAmount);
            Assert.Equal(0f, locations[1].progressImage.fillAmount);

            // Clicking a locked world leaves the map open and the current world unchanged.
            Assert.Contains("[World3 (off)]", s.Do("click World3"));
            Assert.Equal(1, GameData.Instance.CurrentWorldId);

            // Choosing an open world closes the map, so World1 is no longer on screen.
            Assert.DoesNotContain("[World1]", s.Do("click World2"));
            s.Do("wait 0.2");
            Assert.Equal(2, GameData.Instance.CurrentWorldId);
            Assert.Equal(400, Session.Find<GamePlayManager>().FinishLine);
            Assert.Equal(6, Session.Find<CompetitorCharacter>().PlayerCore.CurrentConfig.SpeedLevel);
            var road = Session.Get<Transform>(Session.Find<WorldBuilder>(), "worldRoot").Cast<Transform>().ToList();
            Assert.NotEmpty(road);
            // The rebuilt road uses only the chosen world's tile.
            Assert.All(road, t => Assert.Equal("Tile2", t.name));

            s.Do("click MapButton");
            var scroll = Session.Get<UnityEngine.UI.ScrollRect>(Session.Find<MapScreenUI1>(), "scrollRect");
            // On reopening, the map is scrolled to the chosen world.
            Assert.Equal(0.2f, scroll.normalizedPosition.y, 3);
            Assert.DoesNotContain("[World1]", s.Do("click World2"));
            Assert.Equal(2, GameData.Instance.CurrentWorldId);

            // Quitting writes the save, so the next session must still start in world 2.
            UnityEngine.Player.Broadcast("OnApplicationQuit");
            new Session(s.SaveFolder);
            Assert.Equal(2, GameData.Instance.CurrentWorldId);
            Assert.Empty(s.Errors);
        }
    }
}
