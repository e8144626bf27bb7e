/*
 * Plays a new game from the main menu through the story, flag and crew screens, the scenario
 * choice, the load and the intro. It then checks for sailing mode, the scenario's first region,
 * the crew preset's sailor count and workplaces, and the first wind's length. The setup and
 * cleanup are written out by hand: a temporary HOME with a Documents folder, a collector for error
 * logs, and a teardown that destroys only the root objects made after the snapshot of existing
 * ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scenario;
using Ship;
using UnityEngine;
using UnityEngine.UI;
using World;
using WorldMap;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Start
{
    public class NewGameTests
    {
        [Fact]
        public void ANewGameFromTheMainMenuReachesSailingInTheFirstRegionWithItsCrew()
        {
            string home = Path.Combine(Path.GetTempPath(), "new-game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            string userHome = Environment.GetEnvironmentVariable("HOME");
            var problems = new List<string>();
            Application.LogCallback log = (text, stack, type) =>
            {
                if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
                    problems.Add($"{type}: {text}");
            };
            // The objects that exist before the boot are recorded, so the finally block destroys
            // only the roots the game created.
            var before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject));
            // HOME points at the temporary folder before the boot so the saves and settings land
            // there; the finally block restores it.
            Environment.SetEnvironmentVariable("HOME", home);
            Application.logMessageReceived += log;
            try
            {
                Host.Program.Boot();
                var player = new Host.Player(TextWriter.Null);
                foreach (string line in new[]
                         {
                             "click NewGameButton", "click NextStoryButton", "click NextFlagButton", "click NextCrewButton",
                             "click ScenarioEntry_1", "type SeedInput 12345", "type ShipNameInput Flying Fish", "click StartGameButton",
                         })
                    player.Do(line);
                Button begin = Host.Player.Find("ConfirmLoadButton").GetComponent<Button>();
                // Waits at most 300 frames for the load screen's button to become interactable;
                // the click is sent even if it never does.
                for (int frame = 0; frame < 300 && !begin.interactable; frame++)
                    Host.Player.Frames(1);
                player.Do("click ConfirmLoadButton");
                // Clicks through at most 20 intro slides and stops as soon as the mode leaves
                // Intro.
                for (int slide = 0; slide < 20 && GameMode.Me.GameModeID == GameModeID.Intro; slide++)
                    player.Do("click IntroContinue");
                Host.Player.Frames(30);

                var setup = UnityEngine.Object.FindObjectOfType<GameSetupData>();
                ScenarioRegionID firstRegion = setup.GetSelectedScenario().ScenarioMapPreset.ScenarioRegions[0].ScenarioRegionID;
                var workers = UnityEngine.Object.FindObjectOfType<PlayerShipRefs>().Get<Sailors.WorkersRegistry>().AllWorkers;
                Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
                Assert.Equal(firstRegion, UnityEngine.Object.FindObjectOfType<TravelSystem>().CurrentRegionID.Value);
                Assert.Equal(setup.SelectedCrewPreset.Sailors.Count, workers.Count);
                // Compares sorted workplace lists: the preset's assigned shifts, skipping None,
                // against the workplaces the spawned workers hold, skipping workers with none.
                Assert.Equal(
                    setup.SelectedCrewPreset.Sailors.Select(s => s.AssignedOnWorkplaceWorkShift).Where(w => w != Workplaces.WorkplaceID.None).OrderBy(w => w),
                    workers.Where(w => w.CurrentWorkplace.Value).Select(w => w.CurrentWorkplace.Value.WorkplaceParams.WorkplaceID).OrderBy(w => w));
                // The first wind blows at least the weather's least time (six hours; not one has passed yet).
                Assert.True(UnityEngine.Object.FindObjectOfType<Weather.WeatherManager>().CurrentWindDuration > 5 * 60);
                Assert.Empty(problems);
            }
            finally
            {
                Application.logMessageReceived -= log;
                Environment.SetEnvironmentVariable("HOME", userHome);
                DG.Tweening.DOTween.KillAll();
                foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && !before.Contains(t.gameObject)))
                    UnityEngine.Object.Destroy(root.gameObject);
                // This frame follows the Destroy calls because Unity carries them out only at the
                // end of a frame.
                EngineLoop.Frame();
                Directory.Delete(home, true);
            }
        }
    }
}
