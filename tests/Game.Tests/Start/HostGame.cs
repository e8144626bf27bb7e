using System;
using System.Collections.Generic;
using Game.Tests.Saves;

namespace Game.Tests.Start
{
    // A new game booted in the host up to its intro, as a player starts it from the main menu, with a home of its own for
    // the saves and the log's errors collected (HostRuns); at the end everything the game made is removed, for the next test.
    internal sealed class HostGame : IDisposable
    {
        /// <summary>
        /// Its own temporary home, log and teardown.
        /// </summary>
        private readonly HostRuns _runs = new HostRuns();

        public List<string> Problems => _runs.Problems;

        // scenario: the entry in the new game's list (1: the Pale Islands, 2: the tutorial).
        public HostGame(int scenario)
        {
            _runs.Boot();
            // Unlike NewGameUpToBegin, a captain's name is typed too.
            Do("click NewGameButton", $"click ScenarioEntry_{scenario}", "type SeedInput 12345", "type ShipNameInput Flying Fish",
                "type CaptainNameInput Anne Bonny", "click StartGameButton");
            // Load clicks Begin without clicking through the intro, so the game stands at its
            // first intro text.
            _runs.Load();
        }

        public void Do(params string[] lines) => _runs.Do(lines);

        public List<string> Screen() => _runs.Screen();

        /// <summary>
        /// Inactive objects are found too.
        /// </summary>
        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

        public void Dispose() => _runs.Dispose();
    }
}
