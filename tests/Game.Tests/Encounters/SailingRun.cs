using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Host = global::Start;

namespace Game.Tests.Encounters
{
    // A run of the host up to sailing in a new game's first region, with the saves in a temporary home folder and the
    // log's errors kept; on Dispose the run's objects and tweens go, so that the next test starts from an empty world.
    internal sealed class SailingRun : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "encounters-test-" + Guid.NewGuid().ToString("N"));
        private readonly string _userHome = Environment.GetEnvironmentVariable("HOME");
        private readonly HashSet<GameObject> _before;

        public SailingRun()
        {
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            DG.Tweening.DOTween.KillAll();
            _before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject));
            Environment.SetEnvironmentVariable("HOME", _home);
            Application.logMessageReceived += Log;

            Host.Program.Boot();
            Do("click NewGameButton", "click ScenarioEntry_1", "type SeedInput 12345", "click StartGameButton");
            Button begin = Host.Player.Find("ConfirmLoadButton").GetComponent<Button>();
            for (int frame = 0; frame < 300 && !begin.interactable; frame++)
                Host.Player.Frames(1);
            Do("click ConfirmLoadButton");
            for (int slide = 0; slide < 20 && GameMode.Me.GameModeID == GameModeID.Intro; slide++)
                Do("click IntroContinue");
        }

        public Host.Player Player { get; } = new Host.Player(TextWriter.Null);

        public List<string> Problems { get; } = new List<string>();

        public void Do(params string[] lines)
        {
            foreach (string line in lines)
                Player.Do(line);
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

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
                Problems.Add($"{type}: {text}");
        }
    }
}
