using System;
using System.Collections.Generic;
using Game;
using Game.Tests.Saves;
using Ship;
using UnityEngine;
using Xunit;

namespace Game.Tests.Sailing
{
    // A new game at sea, shared by the tests of the ship's jobs (time, sailing, compass, camera, buoyancy): the host boots
    // once and plays a new game to sailing (the intro clicked through); at the end it removes what it built.
    public sealed class AtSea : IDisposable
    {
        private readonly HostRuns _runs = new HostRuns();

        public AtSea()
        {
            // The host boots once for the whole collection, so this setup is paid once, not for
            // every test.
            _runs.Boot();
            _runs.NewGameUpToBegin();
            _runs.Begin();
            // Past the intro the view zooms out from the deck for six seconds.
            Do("wait 180");
            Ship = UnityEngine.Object.FindObjectOfType<PlayerShipRefs>();
        }

        public List<string> Problems => _runs.Problems;
        public PlayerShipRefs Ship { get; }
        public PlayerShipMotor Motor => Ship.Get<PlayerShipMotor>();
        public Vector3 Position => Ship.EntityTransform.position;
        public GameTime Clock => GameTimeManager.Me.GameTime;
        /// <summary>
        /// Minutes from day zero: day 1, hour 2, minute 5 gives (24 + 2) * 60 + 5 = 1565.
        /// </summary>
        public int Minutes => (Clock.Day * 24 + Clock.Hour) * 60 + Clock.Minutes;

        public void Do(params string[] lines) => _runs.Do(lines);

        public string Text(string name) => _runs.Text(name);

        // Each test starts in play at normal speed with the sails down, in the manoeuvre view.
        public void Ready()
        {
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            GameTimeManager.Me.TogglePause(true, false);
            GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.Normal);
            // Two presses of S take the sails down from Second, the highest state a test raises
            // them to.
            for (int i = 0; i < 2; i++)
                Do("key S");
            Ship.Get<CameraControl.CameraControl>().SwitchCameraPoint(CameraControl.CameraPointID.Maneuver);
            Do("wait 30");
            // Errors from earlier tests and from this setup are dropped, so each test sees only
            // its own.
            Problems.Clear();
        }

        public void Dispose() => _runs.Dispose();
    }

    // A test of the ship's jobs: in the shared game, made ready for it.
    [Collection(AtSeaCollection.Name)]
    public abstract class AtSeaTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Ready runs before each one while the
        /// shared game is made once.
        /// </summary>
        protected AtSeaTest(AtSea sea)
        {
            Sea = sea;
            sea.Ready();
        }

        protected AtSea Sea { get; }
    }

    /// <summary>
    /// Tests in one collection share the fixture and never run in parallel with each other.
    /// </summary>
    [CollectionDefinition(Name)]
    public sealed class AtSeaCollection : ICollectionFixture<AtSea>
    {
        public const string Name = "At sea";
    }
}
