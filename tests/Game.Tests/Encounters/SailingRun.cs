using System;
using System.Collections.Generic;
using Game.Tests.Saves;

namespace Game.Tests.Encounters
{
    // A run of the host up to sailing in a new game's first region, with the saves in a temporary home folder and the
    // log's errors kept; on Dispose the run's objects and tweens go, so that the next test starts from an empty world.
    internal sealed class SailingRun : IDisposable
    {
        private readonly HostRuns _runs = new HostRuns();

        public SailingRun()
        {
            _runs.Boot();
            // The fixed seed makes the same world for every run.
            _runs.Do("click NewGameButton", "click ScenarioEntry_1", "type SeedInput 12345", "click StartGameButton");
            _runs.Begin();
        }

        public HostRuns Player => _runs;

        public List<string> Problems => _runs.Problems;

        public void Do(params string[] lines) => _runs.Do(lines);

        /// <summary>
        /// Passing true finds inactive objects as well.
        /// </summary>
        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

        public void Dispose() => _runs.Dispose();
    }
}
