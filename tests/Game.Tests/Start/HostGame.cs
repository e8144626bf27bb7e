using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Host = global::Start;

namespace Game.Tests.Start
{
    // A new game booted in the host up to its intro, as a player starts it from the main menu, with a home of its own for
    // the saves and the log's errors collected; at the end everything the game made is removed, for the next test.
    // The game's last tweens run out before and after (the hull panel hides itself a second and a half after it shows).
    internal sealed class HostGame : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "host-game-test-" + Guid.NewGuid().ToString("N"));
        private readonly string _userHome = Environment.GetEnvironmentVariable("HOME");
        private readonly HashSet<GameObject> _before;
        private readonly Application.LogCallback _log;

        public readonly List<string> Problems = new List<string>();
        public readonly Host.Player Player = new Host.Player(TextWriter.Null);

        // scenario: the entry in the new game's list (1: the Pale Islands, 2: the tutorial).
        public HostGame(int scenario)
        {
            Host.Player.Frames(20);
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            _log = (text, stack, type) =>
            {
                if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
                    Problems.Add($"{type}: {text}");
            };
            _before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject));
            Environment.SetEnvironmentVariable("HOME", _home);
            Application.logMessageReceived += _log;
            Host.Program.Boot();
            Do("click NewGameButton", $"click ScenarioEntry_{scenario}", "type SeedInput 12345", "type ShipNameInput Flying Fish",
                "type CaptainNameInput Anne Bonny", "click StartGameButton");
            Button begin = Host.Player.Find("ConfirmLoadButton").GetComponent<Button>();
            for (int frame = 0; frame < 300 && !begin.interactable; frame++)
                Host.Player.Frames(1);
            Do("click ConfirmLoadButton");
        }

        public void Do(params string[] lines)
        {
            foreach (string line in lines)
                Player.Do(line);
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

        public void Dispose()
        {
            Host.Player.Frames(50);
            Application.logMessageReceived -= _log;
            Environment.SetEnvironmentVariable("HOME", _userHome);
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && !_before.Contains(t.gameObject)))
                UnityEngine.Object.Destroy(root.gameObject);
            EngineLoop.Frame();
            Directory.Delete(_home, true);
        }
    }
}
