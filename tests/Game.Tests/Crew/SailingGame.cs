using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Ship;
using UnityEngine;
using UnityEngine.UI;
using Host = global::Start;

namespace Game.Tests.Crew
{
    // A new game played from the host's main menu up to sailing in the first region, the clock at its fastest speed.
    // Disposing it takes away the objects, tweens, home folder and log handler that it brought.
    internal sealed class SailingGame : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "crew-test-" + Guid.NewGuid().ToString("N"));
        private readonly string _userHome = Environment.GetEnvironmentVariable("HOME");
        private readonly HashSet<GameObject> _before;
        private readonly Host.Player _player = new Host.Player(TextWriter.Null);
        private readonly List<string> _problems = new List<string>();

        public SailingGame()
        {
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            DG.Tweening.DOTween.KillAll();
            _before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject));
            Environment.SetEnvironmentVariable("HOME", _home);
            Application.logMessageReceived += Log;

            Host.Program.Boot();
            Do("click NewGameButton", "click ScenarioEntry_1", "type SeedInput 12345", "click StartGameButton");
            Button begin = Host.Player.Find("ConfirmLoadButton").GetComponent<Button>();
            Until(() => begin.interactable, 300);
            Do("click ConfirmLoadButton");
            for (int slide = 0; slide < 20 && GameMode.Me.GameModeID == GameModeID.Intro; slide++)
                Do("click IntroContinue");
            Ship = UnityEngine.Object.FindObjectOfType<PlayerShipRefs>();
            GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.X3, true);
            Host.Player.Frames(10); // the workplaces panel fills its group tasks' lists some frames after the ship's start

        }

        public PlayerShipRefs Ship { get; }

        // The errors and exceptions logged since the game began, one a line.
        public string Problems => string.Join("\n", _problems);

        public T Get<T>() where T : MonoBehaviour => Ship.Get<T>();

        public void Do(params string[] lines)
        {
            foreach (string line in lines)
                _player.Do(line);
        }

        // Runs frames until the condition holds, at most the given number; tells whether it holds.
        public bool Until(Func<bool> condition, int frames)
        {
            for (int frame = 0; frame < frames && !condition(); frame++)
                Host.Player.Frames(1);
            return condition();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            Environment.SetEnvironmentVariable("HOME", _userHome);
            DG.Tweening.DOTween.KillAll();
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && !_before.Contains(t.gameObject)))
                UnityEngine.Object.Destroy(root.gameObject);
            EngineLoop.Frame();
            Directory.Delete(_home, true);
        }

        private void Log(string text, string stack, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
                _problems.Add($"{type}: {text}\n{stack}");
        }
    }
}
