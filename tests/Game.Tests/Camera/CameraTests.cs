/*
 * Drives the ship's camera at sea with commands: a mouse orbit, a scroll zoom, then the galley's
 * camera button and the Up, Down and return controls. The same camera Transform is read
 * throughout, and each assertion compares it with a value saved a step earlier.
 */
using CameraControl;
using Game.Tests.Sailing;
using UnityEngine;
using Xunit;

namespace Game.Tests.Camera
{
    public class CameraTests : AtSeaTest
    {
        public CameraTests(AtSea sea) : base(sea)
        {
        }

        [Fact]
        public void TheMouseOrbitsAndZoomsAndTheRailKeysSetTheFreeLooksPitch()
        {
            var control = Sea.Ship.Get<CameraControl.CameraControl>();
            Transform camera = control.CameraTransform;
            // Yaw is compared through Mathf.DeltaAngle, so a turn across north still counts by its
            // shortest angle: 350° to 20° is 30°.
            float yaw = camera.eulerAngles.y;
            Sea.Do("orbit 960 0", "wait 30");
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw, camera.eulerAngles.y)) > 30f);

            float distance = camera.localPosition.z;
            Sea.Do("scroll 2", "wait 60");
            Assert.True(camera.localPosition.z > distance + 5f);

            // The galley's camera point is the free look, kept to the deck rail's pitch; Up and Down switch to the masts and back.
            Sea.Do("click CookGroupCameraButton");
            Assert.Equal(CameraPointID.FreeLook, control.CurrentCameraPoint.Value.Settings.ID);
            Vector3 onDeck = camera.position;
            Sea.Do("key UpArrow");
            // The mast pitch is expected between 45° and 80°, and the deck pitch between 5° and
            // 40°; each range has 0.1° of slack for float rounding.
            Assert.InRange(camera.eulerAngles.x, 44.9f, 80.1f);
            Assert.True(camera.position.y > onDeck.y + 5f);
            Sea.Do("key DownArrow");
            Assert.InRange(camera.eulerAngles.x, 4.9f, 40.1f);
            Sea.Do("click ReturnCameraButton");
            Assert.Equal(CameraPointID.Maneuver, control.CurrentCameraPoint.Value.Settings.ID);
            Assert.Empty(Sea.Problems);
        }
    }
}
