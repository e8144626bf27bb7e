using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quests;
using Sailors;
using Ship;
using ShipResources;
using Stats;
using UnityEngine;
using World;
using Xunit;

namespace Game.Tests.Saves
{
    public class SaveAndContinueTests
    {
        [Fact]
        public void AGameSavedOnItsSecondDayComesBackFromItsSlotOnTheNextRunAndATamperedSlotIsRefused()
        {
            using var runs = new HostRuns();
            runs.Boot();
            runs.NewGameUpToBegin();
            runs.Begin();

            // The day ends (as the days of an encounter pass): the new day saves the game to the first slot.
            GameTimeManager.Me.ForceMinutes(GameTime.MinutesInDay - GameTimeManager.Me.GameTime.Hour * GameTime.MinutesInHour);
            Assert.True(File.Exists(Path.Combine(runs.SavesFolder, "Slot_1.sav")));
            // Half way to the next meal of the ration.
            GameTimeManager.Me.ForceMinutes(90);

            // The port gunner goes to a starboard gun; Save in the game menu, then back to the main menu (which saves too).
            runs.Do("key C", "drag \"Sam Hawkins/Portrait\" \"RightCannons/No worker/Portrait\"", "key C", "key Escape", "click SaveButton");
            // Taken before the main menu, which saves the game again.
            List<string> saved = Snapshot();
            runs.Do("click MainMenuButton");
            // The drag took effect before the save.
            Assert.Contains("Sam Hawkins at CannonRight1", saved);

            // A copy of the slot with one byte changed, in the second slot.
            byte[] bytes = File.ReadAllBytes(Path.Combine(runs.SavesFolder, "Slot_1.sav"));
            // Flips the lowest bit of the last byte, enough to change the hash.
            bytes[^1] ^= 1;
            File.WriteAllBytes(Path.Combine(runs.SavesFolder, "Slot_2.sav"), bytes);
            // The info file makes the copy show in the slot list.
            File.Copy(Path.Combine(runs.SavesFolder, "SlotInfo_1.info"), Path.Combine(runs.SavesFolder, "SlotInfo_2.info"));

            runs.Boot();
            runs.Do("click ContinueButton");
            // On screen SaveSlot_0 is Slot_1.sav and SaveSlot_1 is Slot_2.sav.
            Assert.Contains("SaveSlot_1_RegionDay: Outer Isles, Day 2", runs.Screen());
            runs.Do("click SaveSlot_1", "click LoadSaveButton");
            // Both errors are expected, in this order, and nothing else.
            Assert.Equal(new[]
            {
                "Error: Incorrect save file, wrong hash",
                "Error: Incorrect save file, required key PlayerShipPositionZ not exist in save file",
            }, runs.Problems);
            // Cleared so the last assert checks only the good slot's load.
            runs.Problems.Clear();
            // The refused save loaded no game scene.
            Assert.Null(Object.FindObjectOfType<SceneEntryPoint>());
            // Deleting the selected slot removes Slot_2.sav.
            runs.Do("click DeleteSaveButton");
            Assert.Contains("SaveSlot_1_EmptyText: Empty slot", runs.Screen());
            Assert.False(File.Exists(Path.Combine(runs.SavesFolder, "Slot_2.sav")));

            runs.Do("click SaveSlot_0", "click LoadSaveButton");
            runs.Begin();
            Assert.Equal(saved, Snapshot());
            // The randomizer goes on from where it stood, and counts its draws from the map's seed for the next save.
            var fromSeed = new System.Random(12345);
            for (int draw = 0; draw < AlvaNex.Randomizer.InvokesCount; draw++)
                fromSeed.Next(0);
            // The next draw must match the seeded one after InvokesCount draws.
            Assert.Equal(fromSeed.Next(0, 1000000), AlvaNex.Randomizer.GetRandom(0, 1000000));
            Assert.Empty(runs.Problems);
        }

        // What the player finds again: the day, the region, the crew, the cargo and the quests.
        private static List<string> Snapshot()
        {
            var ship = Object.FindObjectOfType<PlayerShipRefs>();
            var time = GameTimeManager.Me.GameTime;
            var lines = new List<string>
            {
                $"day {time.Day} {time.HourString}",
                $"region {Object.FindObjectOfType<TravelSystem>().CurrentRegionID.Value}",
                $"ship {ship.EntityName.text}",
                $"ration {ship.Get<Rations.RationOnShip>().CurrentRationMode.Value}, {ship.Get<Rations.RationOnShip>().CurrentRationDelta.Value} minutes since the meal",
            };
            foreach (var worker in ship.Get<WorkersRegistry>().AllWorkers)
            {
                var sailor = worker.Sailor;
                var stats = sailor.SailorStats;
                // Unity's null check: a sailor without a workplace shows as "none".
                lines.Add($"{sailor.Name} at {(worker.CurrentWorkplace.Value ? worker.CurrentWorkplace.Value.WorkplaceParams.WorkplaceID.ToString() : "none")}");
                lines.Add($"{sailor.Name}: id {sailor.UniqueID}, level {stats.CurrentLevel.Value}, exp {stats.CurrentExp.Value:0.00}, " +
                          $"health {stats.GetStat(StatID.Health).ValueFLOAT.Value:0.0}, morale {stats.GetStat(StatID.Morale).ValueFLOAT.Value:0.0}, " +
                          $"loyalty {stats.GetStat(StatID.Loyalty).ValueFLOAT.Value:0.0}, background {sailor.BackgroundParams.SailorBackgroundID}, " +
                          $"traits {string.Join(" ", sailor.SailorTraits.Traits.Select(t => t.TraitParams.TraitID))}");
            }
            // Sorted by key, so the comparison does not depend on the order the resources are held
            // in.
            foreach (var resource in ship.Get<ShipResourcesHolder>().AvailableResources.OrderBy(r => r.Key))
                lines.Add($"cargo {resource.Key} {resource.Value.Amount.Value}");
            var quests = Object.FindObjectOfType<QuestsHolder>();
            foreach (var quest in quests.AllScenarioQuests)
                lines.Add($"quest {quest.QuestParamsScenario.QuestID} {quest.GoalIterations.Value} active {quests.ActivatedScenarioQuests.Contains(quest)}");
            return lines;
        }
    }
}
