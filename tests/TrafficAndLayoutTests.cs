/*
 * Checks scene components found through Session: distance-indicator segments, road-tile traffic
 * and props during a race, a car crash, and UI that sizes, moves or restyles itself. Private
 * fields are read by name with Session.Get, and the crash trigger is invoked through reflection.
 * Renaming those members therefore breaks these tests even though nothing else refers to them. The
 * expected layout numbers are exact values for the screen the session renders.
 */
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TrafficAndLayoutTests
    {
        [Fact]
        public void ProgressBarShowsAgainTheSegmentsItHid()
        {
            new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            var indicator = Session.Find<TopDistanceIndicatorUI>();
            // Going down to 3 segments hides some children. Going back to 6 must reactivate those
            // same children rather than add new ones, so the count stays at 6 and all are active.
            indicator.SetSegments(3);
            indicator.SetSegments(6);
            Assert.Equal(6, indicator.SegmentsRoot.childCount);
            Assert.All(indicator.SegmentsRoot.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
        }

        [Fact]
        public void RoadTilesRunTheirTrafficAndPropsThroughARace()
        {
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            var crossings = Player.SceneBehaviours.OfType<CrossItemControl>().ToList();
            // Positions of every crossing's moving item are captured before the race, and at least
            // one must differ afterwards.
            var items = crossings.Select(c => Session.Get<GameObject>(c, "itemToMove").transform).ToList();
            var before = items.Select(t => t.position).ToList();
            s.RaceTappingInZones();
            Assert.Contains(items, t => t.position != before[items.IndexOf(t)]);

            // Only cars that are active in the hierarchy and whose rootObject is itself active
            // count as live traffic.
            var cars = Player.SceneBehaviours.OfType<CrashingObstacle>()
                .Where(o => o.gameObject.activeInHierarchy && Session.Get<GameObject>(o, "rootObject").activeSelf).ToList();
            Assert.NotEmpty(cars);
            Assert.All(cars, o => Assert.Equal("Car", Session.Get<Transform>(o, "objToExplode").name));
            // Indexing [0] twice assumes a placer with at least one task that has placed at least
            // one object.
            Assert.Contains(Player.SceneBehaviours.OfType<RandomItemsPlacer>(), p => p.gameObject.activeInHierarchy && p.placerTasks[0].placedObjects[0].name == "Prop");
            Assert.Empty(s.Errors);

            CrashingObstacle hit = cars[0];
            var body = Session.Get<Rigidbody>(hit, "body");
            var car = Session.Get<Transform>(hit, "objToExplode");
            // OnTriggerEnter is non-public, so it is called through reflection with a collider on
            // a GameObject named Player.
            typeof(CrashingObstacle).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(hit, new object[] { new GameObject("Player").AddComponent<Collider>() });
            // Right after the hit the body leaves kinematic mode and moves along +z. After 0.6 s
            // the explosion has emitted 50 particles, the car is scaled to zero and the body is
            // kinematic again.
            Assert.False(body.isKinematic);
            Assert.True(body.velocity.z > 0);
            s.Do("wait 0.6");
            Assert.Equal(50, Session.Get<ParticleSystem>(hit, "ptExplosion").emitted);
            Assert.Equal(Vector3.zero, car.localScale);
            Assert.True(body.isKinematic);
        }

        [Fact]
        public void LayoutFollowsTheScreenAspectAndButtonsPlayTheirLook()
        {
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            // All three values are tied to the aspect of the session's screen: the map button's y
            // offset, the resized width and the font size.
            var mapButton = Session.Find<ShiftByAspect>().GetComponent<RectTransform>();
            Assert.Equal(-85f, mapButton.anchoredPosition.y, 3);
            Assert.Equal(605f, Session.Find<ResizeByAspect>().GetComponent<RectTransform>().sizeDelta.x, 3);
            Assert.Equal(47, Session.Find<SetTextSizeByAspect>().GetComponent<Text>().fontSize);

            s.Log.Clear();
            s.Do("click MapButton");
            Assert.Contains("Sound: Click", s.Log);
            s.Do("click MapClose");

            // The tap starts a race, and 0.1 s later the aspect-driven element must sit at y
            // 222.5. The wait for the Finish state then lets the bold switch be checked on the
            // result screen.
            s.Do("tap");
            s.Do("wait 0.1");
            Assert.Equal(222.5f, Session.Find<AspectCurveChanger>().GetComponent<RectTransform>().anchoredPosition.y, 3);
            s.WaitFor(() => Session.Find<GamePlayManager>().CurrentState == GamePlayManager.State.Finish);
            s.Do("wait 0.1");
            Assert.Equal(FontStyle.Bold, Session.Find<BoldSwitcher>().GetComponent<Text>().fontStyle);

            var look = Session.Find<SelectableUniRXUI>();
            // Both fields are read by name. The test turns the target off and allows 0.1 s for the
            // sprite to follow it from DoubleOn to DoubleOff.
            var button = Session.Get<Selectable>(look, "target");
            var image = Session.Get<Image>(look, "targetImage");
            Assert.Equal("DoubleOn", image.sprite.name);
            button.interactable = false;
            s.Do("wait 0.1");
            Assert.Equal("DoubleOff", image.sprite.name);
        }
    }
}
