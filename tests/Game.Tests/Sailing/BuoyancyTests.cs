using Crest;
using UnityEngine;
using Xunit;

namespace Game.Tests.Sailing
{
    public class BuoyancyTests : AtSeaTest
    {
        public BuoyancyTests(AtSea sea) : base(sea)
        {
        }

        [Fact]
        public void TheShipFloatsAtTheSeaLevelAndKeepsFloatingUnderSail()
        {
            Transform hull = Sea.Ship.XZRotatableRoot;
            float sea = OceanRenderer.Instance.SeaLevel;
            // Equal to two decimal places.
            Assert.Equal(sea, hull.position.y, 2);

            // Lifted out of the water (as a swell lifts it), the hull settles back to the sea level while the ship sails on, level.
            hull.position += Vector3.up * 2f;
            Vector3 at = Sea.Position;
            Sea.Do("key W", "key Equals", "key Equals", "wait 150");
            // More than 20 m covered shows the hull settled while under way.
            Assert.True(Vector3.Distance(at, Sea.Position) > 20f);
            Assert.InRange(hull.position.y, sea, sea + 0.3f);
            // DeltaAngle turns 359 degrees into -1, so a small tilt to either side compares near
            // 0.
            Assert.Equal(0f, Mathf.DeltaAngle(0f, hull.localEulerAngles.x), 1);
            Assert.Equal(0f, Mathf.DeltaAngle(0f, hull.localEulerAngles.z), 1);
            Assert.Empty(Sea.Problems);
        }
    }
}
