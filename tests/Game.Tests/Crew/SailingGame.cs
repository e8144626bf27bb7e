using System;
using System.Collections.Generic;
using Game.Tests.Saves;
using Ship;
using UnityEngine;

namespace Game.Tests.Crew
{
    // A new game played from the host's main menu up to sailing in the first region, the clock at its fastest speed.
    // Disposing it takes away the objects, tweens, home folder and log handler that it brought.
    internal sealed class SailingGame : IDisposable
    {
        private readonly HostRuns _runs = new HostRuns();

        public SailingGame()
        {
            _runs.Boot();
            // The fixed seed makes the same world for every run.
            _runs.Do("click NewGameButton", "click ScenarioEntry_1", "type SeedInput 12345", "click StartGameButton");
            _runs.Begin();
            Ship = UnityEngine.Object.FindObjectOfType<PlayerShipRefs>();
            // The fastest speed makes each waited frame pass the most game time.
            GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.X3, true);
            global::Start.Player.Frames(10); // the workplaces panel fills its group tasks' lists some frames after the ship's start
        }

        public PlayerShipRefs Ship { get; }

        // The errors and exceptions logged since the game began, one a line.
        public string Problems => string.Join("\n", _runs.Problems);

        /// <summary>
        /// Looks the component up through the player's ship.
        /// </summary>
        public T Get<T>() where T : MonoBehaviour => Ship.Get<T>();

        public void Do(params string[] lines) => _runs.Do(lines);

        // The screen: a "name: text" line for each text the player sees.
        public List<string> Screen() => _runs.Screen();

        /// <summary>
        /// True if the condition held within the given frames, false once they ran out.
        /// </summary>
        public bool Until(Func<bool> condition, int frames) => _runs.Until(condition, frames);

        public void Dispose() => _runs.Dispose();
    }
}
