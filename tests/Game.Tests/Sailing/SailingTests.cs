/*
 * Checks how the player's ship sails in the shared game at sea: W and S raising and lowering the
 * sails, steering, the riggers the sails need, the wind changing, the map border turning the ship
 * back, and shoals damaging the hull. Each test first gets AtSea.Ready through the base
 * constructor and is then turned before the current wind, so it starts facing downwind with the
 * sails down. Headings are compared with Mathf.DeltaAngle, so angles that wrap past 360 still
 * compare correctly.
 */
using System.Linq;
using Ship;
using Stats;
using UnityEngine;
using Weather;
using Workplaces;
using World;
using WorldMap;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Sailing
{
    public class SailingTests : AtSeaTest
    {
        /// <summary>
        /// Field initializers run before the base constructor, so the weather is already found when
        /// Ready runs and when the constructor body uses it.
        /// </summary>
        private readonly WeatherManager _weather = Object.FindObjectOfType<WeatherManager>();

        public SailingTests(AtSea sea) : base(sea)
        {
            // Before the wind, as the region starts the ship.
            sea.Motor.InitRotation(_weather.CurrentWind.Angle);
        }

        /// <summary>
        /// World yaw in degrees, from 0 up to 360.
        /// </summary>
        private float Heading => Sea.Ship.EntityTransform.eulerAngles.y;

        [Fact]
        public void TheSailsRaisedWithWDriveTheShipTheHelmTurnsItAndSLowersThem()
        {
            ShipSails sails = Sea.Motor.Sails;
            Sea.Do("key W", "wait 30");
            float lowerSails = Sea.Motor.CurrentShipSpeed;
            Assert.Equal(SailsRaisedStateID.First, sails.CurrentSailsRaisedStateID.Value);
            // One stage gives more than 1 of speed, and the second stage must add more than 1 on
            // top of that.
            Assert.True(lowerSails > 1f);
            Sea.Do("key W", "wait 30");
            Assert.Equal(SailsRaisedStateID.Second, sails.CurrentSailsRaisedStateID.Value);
            Assert.True(Sea.Motor.CurrentShipSpeed > lowerSails + 1f);

            // The helmsman at the wheel answers A: the ship turns to port, and the flag keeps to the wind.
            float heading = Heading;
            Sea.Do("hold A 60");
            // A turn to port lowers the yaw, so the change must be below minus 3 degrees.
            Assert.True(Mathf.DeltaAngle(heading, Heading) < -3f);
            Assert.InRange(Mathf.DeltaAngle(_weather.CurrentWind.Angle, Host.Player.Find("FlagPole/Flag").transform.eulerAngles.y), -2f, 2f);

            Sea.Do("key S", "key S", "wait 30");
            Assert.Equal(SailsRaisedStateID.None, sails.CurrentSailsRaisedStateID.Value);
            Assert.True(Sea.Motor.CurrentShipSpeed < 0.5f);

            // When its time is up the wind gives way to the next one.
            Wind next = _weather.GetNextWindData().Wind;
            // Forcing the current wind's duration onto the clock must bring in the wind read just
            // before.
            GameTimeManager.Me.ForceMinutes(_weather.CurrentWindDuration);
            Assert.Same(next, _weather.CurrentWind);
            Assert.Empty(Sea.Problems);
        }

        [Fact]
        public void WithoutRiggersTheSailsStayDown()
        {
            Workplace riggers = Sea.Ship.Get<WorkplacesRegistry>().GetWorkplaceByID(WorkplaceID.Riggers);
            // The assigned riggers are kept, with empty slots left out, and are put back in
            // finally, so later tests in the shared game still have riggers even when an assertion
            // fails.
            var crew = riggers.WorkersAssigned.Select(w => w.Value).Where(w => w != null).ToList();
            riggers.RemoveAllWorkers();
            try
            {
                Sea.Do("key W", "wait 30");
                Assert.Equal(SailsRaisedStateID.None, Sea.Motor.Sails.CurrentSailsRaisedStateID.Value);
                Assert.True(Sea.Motor.CurrentShipSpeed < 0.5f);
            }
            finally
            {
                foreach (var rigger in crew)
                    riggers.AssignWorker(rigger, false);
            }
            // With the riggers back, one W raises the first stage within two frames.
            Sea.Do("key W", "wait 2");
            Assert.Equal(SailsRaisedStateID.First, Sea.Motor.Sails.CurrentSailsRaisedStateID.Value);
            Assert.Empty(Sea.Problems);
        }

        [Fact]
        public void AtTheRegionsBorderTheShipIsTurnedBackAndOnShoalsItsHullIsDamaged()
        {
            // Downwind to the border that lies most in the wind, from 15 m short of it, at the fastest speed.
            float downwind = _weather.CurrentWind.Angle;
            Vector3 ahead = Quaternion.Euler(0f, downwind, 0f) * Vector3.forward;
            MapBorderTrigger[] borders = Object.FindObjectsOfType<MapBorderTrigger>().Where(t => !t.IsPretrigger).ToArray();
            // The centre is the mean position of the border triggers that are not pretriggers, and
            // the border chosen is the one lying furthest along the wind's direction from that
            // centre.
            Vector3 centre = borders.Aggregate(Vector3.zero, (sum, t) => sum + t.transform.position) / borders.Length;
            Transform border = borders.OrderByDescending(t => Vector3.Dot(t.transform.position - centre, ahead)).First().transform;
            float towards = Quaternion.LookRotation(border.position - centre).eulerAngles.y;
            // The ship starts 15 m short of that border, heading straight at it along the line
            // from the centre.
            Sea.Motor.TeleportShip(border.position - Quaternion.Euler(0f, towards, 0f) * Vector3.forward * 15f);
            Sea.Motor.InitRotation(towards);
            Sea.Do("key W", "key W", "key Equals", "key Equals");
            // Waits up to 300 frames for the heading to swing 90 degrees or more away; the ship
            // must then face straight back, within a degree.
            for (int frame = 0; frame < 300 && Mathf.Abs(Mathf.DeltaAngle(towards, Heading)) < 90f; frame++)
                Sea.Do("wait 1");
            Assert.Equal(0f, Mathf.DeltaAngle(towards + 180f, Heading), 1);

            Stat hull = Sea.Ship.Get<ShipStats>().GetStat(StatID.ShipHull);
            float whole = hull.ValueFLOAT.Value;
            // Placed 120 m upwind of an island and turned downwind with the sails still up, the
            // ship runs onto the shoals.
            Sea.Motor.TeleportShip(Object.FindObjectOfType<Island>().transform.position - ahead * 120f);
            Sea.Motor.InitRotation(downwind);
            // Stops at the first frame in which the hull drops below its value before the run.
            for (int frame = 0; frame < 300 && hull.ValueFLOAT.Value >= whole; frame++)
                Sea.Do("wait 1");
            Assert.True(hull.ValueFLOAT.Value < whole);
            Assert.Empty(Sea.Problems);
        }
    }
}
