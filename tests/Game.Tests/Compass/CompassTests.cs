/*
 * Checks the compass readouts against the ship, the motor and the weather. At anchor the speed
 * reads 0; after the sails are raised and 90 frames pass, the needle, the wind arrow, the speed
 * text and two tooltips must match the heading, the wind angle and the motor's speeds. Tooltip
 * hovers an element, reads its text and unhovers it.
 */
using Game.Tests.Sailing;
using UnityEngine;
using Weather;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Compass
{
    public class CompassTests : AtSeaTest
    {
        public CompassTests(AtSea sea) : base(sea)
        {
        }

        [Fact]
        public void TheCompassShowsTheHeadingTheWindTheSpeedAndTheSails()
        {
            Wind wind = Object.FindObjectOfType<WeatherManager>().CurrentWind;
            Assert.Equal("0", Sea.Text("ShipSpeedText"));
            Assert.StartsWith("Anchored", Tooltip("SailsStateTooltip"));

            Sea.Do("key W", "wait 90");
            float heading = Sea.Ship.EntityTransform.eulerAngles.y;
            Assert.Equal(0f, Mathf.DeltaAngle(heading, Host.Player.Find("Compass/Compass").transform.localEulerAngles.z), 1);
            // The arrow is expected at minus the wind angle, truncated to whole degrees.
            // DeltaAngle turns 359° against -1° into 0, and it is compared at one decimal place.
            Assert.Equal(0f, Mathf.DeltaAngle(-(int)wind.Angle, Host.Player.Find("WindAngleRect").transform.localEulerAngles.z), 1);
            string speed = $"{Sea.Motor.FakeCurrentShipSpeed:F0}";
            Assert.NotEqual("0", speed);
            Assert.Equal(speed, Sea.Text("ShipSpeedText"));
            Assert.StartsWith("Upwind mode", Tooltip("SailsStateTooltip"));
            Assert.Contains($"Ship speed {speed} (max {Sea.Motor.FakeMaxShipSpeed})", Tooltip("CompassTooltip"));
            Assert.Empty(Sea.Problems);
        }

        /// <summary>
        /// The body is read while the element is hovered; unhovering afterwards leaves no tooltip
        /// open for the next call.
        /// </summary>
        private string Tooltip(string name)
        {
            Sea.Do("hover " + name);
            string body = Sea.Text("TooltipBody");
            Sea.Do("unhover " + name);
            return body;
        }
    }
}
