using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Host = global::Start;

namespace Game.Tests.Saves
{
    // Runs of the host as a player starts them, one after the other, with the user's documents (the saves and the settings)
    // in a temporary home folder that the runs share. Each Boot is a new run: what the last one left is torn down first.
    internal sealed class HostRuns : IDisposable
    {
        /// <summary>
        /// A folder of its own for each instance, so no run finds another's saves or settings.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "saves-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept to be put back in Dispose.
        /// </summary>
        private readonly string _userHome = Environment.GetEnvironmentVariable("HOME");
        private readonly HashSet<GameObject> _before;
        private readonly Host.Player _player = new Host.Player(TextWriter.Null);

        public HostRuns()
        {
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            // Tweens are killed before the snapshot, so no tween left over from earlier runs plays
            // on into this one.
            DG.Tweening.DOTween.KillAll();
            // What existed before the runs, inactive objects included; TearDown spares exactly
            // these.
            _before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject));
            // Set after the snapshot, so the user documents of every run land in the temporary
            // home.
            Environment.SetEnvironmentVariable("HOME", _home);
            Application.logMessageReceived += Log;
        }

        public List<string> Problems { get; } = new List<string>();

        // Every line logged, as the host's log shows it.
        public List<string> Logs { get; } = new List<string>();

        public string GameFolder => Path.Combine(_home, "Documents", Application.productName);

        public string SavesFolder => Path.Combine(GameFolder, "Saves");

        // A new run of the program: nothing of the last run is left, and the randomizer has drawn nothing yet.
        public void Boot()
        {
            TearDown();
            // Static state outlives a run in this process, so the draw count is set back to zero
            // by reflection.
            typeof(AlvaNex.Randomizer).GetProperty(nameof(AlvaNex.Randomizer.InvokesCount)).SetValue(null, 0);
            Host.Program.Boot();
        }

        public void Do(params string[] lines)
        {
            foreach (string line in lines)
                _player.Do(line);
        }

        public List<string> Screen() => _player.Screen();

        // The screen's text of one UI object, as `print` shows it.
        public string Text(string name) => Screen().FirstOrDefault(t => t.StartsWith(name + ": "))?.Substring(name.Length + 2);

        // Runs frames until the condition holds, at most the given number; tells whether it holds.
        public bool Until(Func<bool> condition, int frames)
        {
            for (int frame = 0; frame < frames && !condition(); frame++)
                Host.Player.Frames(1);
            // Checked once more after the loop, so the answer holds for the last frame run.
            return condition();
        }

        // From the main menu: the setup screen, then the loading screen, up to the click that begins play.
        public void NewGameUpToBegin() =>
            Do("click NewGameButton", "click ScenarioEntry_1", "type SeedInput 12345", "type ShipNameInput Flying Fish", "click StartGameButton");

        // Waits for the game scene to be wired and clicks Begin.
        public void Load()
        {
            Button begin = Host.Player.Find("ConfirmLoadButton").GetComponent<Button>();
            // At most 300 frames for the button to turn interactable; the click is made either
            // way.
            for (int frame = 0; frame < 300 && !begin.interactable; frame++)
                Host.Player.Frames(1);
            Do("click ConfirmLoadButton");
        }

        // Load, and a new game's intro is clicked through.
        public void Begin()
        {
            Load();
            // At most 20 clicks; stops as soon as the mode leaves the intro.
            for (int slide = 0; slide < 20 && GameMode.Me.GameModeID == GameModeID.Intro; slide++)
                Do("click IntroContinue");
        }

        public void Dispose()
        {
            // Torn down while the log is still hooked, so errors raised while destroying are
            // recorded.
            TearDown();
            Application.logMessageReceived -= Log;
            Environment.SetEnvironmentVariable("HOME", _userHome);
            // Removes the saves and settings of every run.
            Directory.Delete(_home, true);
        }

        // The end of a run, as when the program ends: its objects and its tweens go.
        private void TearDown()
        {
            DG.Tweening.DOTween.KillAll();
            // Only roots are destroyed, since destroying a root takes its children.
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && !_before.Contains(t.gameObject)))
                UnityEngine.Object.Destroy(root.gameObject);
            // Destroy takes effect at the end of a frame, so one frame runs before the next Boot.
            EngineLoop.Frame();
        }

        private void Log(string text, string stack, LogType type)
        {
            Logs.Add(text);
            // Only exceptions, errors and asserts count as problems; everything else goes to Logs
            // only.
            if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
                Problems.Add($"{type}: {text}");
        }
    }
}
