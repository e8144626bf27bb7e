using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Ship;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Sailing
{
    // A new game at sea, shared by the tests of the ship's jobs (time, sailing, compass, camera, buoyancy): the host boots
    // once and plays a new game to sailing with the intro skipped; at the end it removes what it built.
    public sealed class AtSea : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "at-sea-test-" + Guid.NewGuid().ToString("N"));
        private readonly string _userHome = Environment.GetEnvironmentVariable("HOME");
        private readonly HashSet<GameObject> _before;

        public AtSea()
        {
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            _before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject));
            Environment.SetEnvironmentVariable("HOME", _home);
            Application.logMessageReceived += Log;
            Host.Program.Boot();
            Do("click NewGameButton", "click ScenarioEntry_1", "type SeedInput 12345", "type ShipNameInput Flying Fish", "click StartGameButton");
            Button begin = Host.Player.Find("ConfirmLoadButton").GetComponent<Button>();
            for (int frame = 0; frame < 300 && !begin.interactable; frame++)
                Host.Player.Frames(1);
            // Past the intro the view zooms out from the deck for six seconds.
            Do("click ConfirmLoadButton", "click IntroSkipAll", "wait 180");
            Ship = UnityEngine.Object.FindObjectOfType<PlayerShipRefs>();
        }

        public Host.Player Player { get; } = new Host.Player(TextWriter.Null);
        public List<string> Problems { get; } = new List<string>();
        public PlayerShipRefs Ship { get; }
        public PlayerShipMotor Motor => Ship.Get<PlayerShipMotor>();
        public Vector3 Position => Ship.EntityTransform.position;
        public GameTime Clock => GameTimeManager.Me.GameTime;
        public int Minutes => (Clock.Day * 24 + Clock.Hour) * 60 + Clock.Minutes;

        public void Do(params string[] lines)
        {
            foreach (string line in lines)
                Player.Do(line);
        }

        // The screen's text of one UI object, as `print` shows it.
        public string Text(string name) => Player.Screen().FirstOrDefault(t => t.StartsWith(name + ": "))?.Substring(name.Length + 2);

        // Each test starts in play at normal speed with the sails down, in the manoeuvre view.
        public void Ready()
        {
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            GameTimeManager.Me.TogglePause(true, false);
            GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.Normal);
            for (int i = 0; i < 2; i++)
                Do("key S");
            Ship.Get<CameraControl.CameraControl>().SwitchCameraPoint(CameraControl.CameraPointID.Maneuver);
            Do("wait 30");
            Problems.Clear();
        }

        private void Log(string text, string stack, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
                Problems.Add($"{type}: {text}");
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            Environment.SetEnvironmentVariable("HOME", _userHome);
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && !_before.Contains(t.gameObject)))
                UnityEngine.Object.Destroy(root.gameObject);
            EngineLoop.Frame();
            Directory.Delete(_home, true);
        }
    }

    // A test of the ship's jobs: in the shared game, made ready for it.
    [Collection(AtSeaCollection.Name)]
    public abstract class AtSeaTest
    {
        protected AtSeaTest(AtSea sea)
        {
            Sea = sea;
            sea.Ready();
        }

        protected AtSea Sea { get; }
    }

    [CollectionDefinition(Name)]
    public sealed class AtSeaCollection : ICollectionFixture<AtSea>
    {
        public const string Name = "At sea";
    }
}
