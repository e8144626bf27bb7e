using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Ship;
using ShipResources;
using UnityEngine;
using UnityEngine.UI;
using Host = global::Start;

namespace Game.Tests.Start
{
    // A new game played from the main menu through the intro to sailing in the first region, with its saves in a home of its
    // own and the errors it logs kept; Dispose takes away every object it made, for the next test's world.
    public sealed class NewGame : IDisposable
    {
        public readonly List<string> Problems = new List<string>();
        public readonly Host.Player Player = new Host.Player(TextWriter.Null);

        private readonly string _home = Path.Combine(Path.GetTempPath(), "new-game-test-" + Guid.NewGuid().ToString("N"));
        private readonly string _userHome = Environment.GetEnvironmentVariable("HOME");
        private readonly HashSet<GameObject> _before;

        public NewGame()
        {
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            _before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject));
            Environment.SetEnvironmentVariable("HOME", _home);
            Application.logMessageReceived += Log;
            try
            {
                Host.Program.Boot();
                foreach (string line in new[]
                         {
                             "click NewGameButton", "click NextStoryButton", "click NextFlagButton", "click NextCrewButton",
                             "click ScenarioEntry_1", "type SeedInput 12345", "type ShipNameInput Flying Fish", "click StartGameButton",
                         })
                    Player.Do(line);
                Button begin = Host.Player.Find("ConfirmLoadButton").GetComponent<Button>();
                for (int frame = 0; frame < 300 && !begin.interactable; frame++)
                    Host.Player.Frames(1);
                Player.Do("click ConfirmLoadButton");
                for (int slide = 0; slide < 20 && GameMode.Me.GameModeID == GameModeID.Intro; slide++)
                    Player.Do("click IntroContinue");
                Host.Player.Frames(30);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public PlayerShipRefs Ship => UnityEngine.Object.FindObjectOfType<PlayerShipRefs>();
        public ShipResourcesHolder Hold => Ship.Get<ShipResourcesHolder>();
        public Sailors.WorkersRegistry Crew => Ship.Get<Sailors.WorkersRegistry>();
        public Sailor Sailor(string name) => Crew.AllWorkers.Select(w => w.Sailor).First(s => s.Name == name);

        // What the screen shows, a "name: text" line for each text.
        public List<string> Screen() => Player.Screen();

        private void Log(string text, string stack, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
                Problems.Add($"{type}: {text}\n{stack}");
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            Environment.SetEnvironmentVariable("HOME", _userHome);
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && !_before.Contains(t.gameObject)))
                UnityEngine.Object.Destroy(root.gameObject);
            DG.Tweening.DOTween.KillAll();
            EngineLoop.Frame();
            Directory.Delete(_home, true);
        }
    }
}
