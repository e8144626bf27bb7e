/*
 * Adds a tutorial scenario beside the world's: two encounters whose ink knots live in
 * TutorialStory, an island whose one encounter chain runs the watchtower and then the reef, a
 * one-region map, and a chain of quests built from TutorialSteps in which each step unlocks the
 * next. Encounters, island and quests go into the EncountersData, WorldObjectsData and QuestsData
 * that CreateWorldData builds, and the scenario is appended to Scenarios, so those assets must
 * exist before CreateTutorialData runs.
 */
using System.Linq;
using Encounters;
using Interactables;
using Quests;
using Scenario;
using UnityEngine;
using World;
using WorldMap;

namespace Start
{
    // The tutorial: a scenario of one region whose quests are the tutorial's steps, each one a game action that steps it
    // on (hover the quest, open the crew, open the captain's journal, take a skill, raise the sails, land, finish an
    // encounter), and an island in front of the ship with an imperial watchtower (Empire's Fury) and a reef (the hull).
    public partial class GameData
    {
        /// <summary>
        /// The knot names here must match the knot names passed to WorldEncounter below, and each
        /// knot ends on the gather line tagged finishEncounter after either choice.
        /// </summary>
        public const string TutorialStory = @"
=== ttr_watchtower ===
Above the cove stands an imperial watchtower. Its only sentry sleeps at his post.
* [Burn the tower]
    The tower goes up in flames and the smoke rises high: the Empire will hear of this.
    ~ save_features_data(3)
    ~ backend_add_empire_fury(12)
* [Leave it be]
    The party slips back down the path unseen.
- The party returns to the boats. # finishEncounter
-> END

=== ttr_reef ===
The way out of the cove runs over a reef, and the tide is low.
* [Force the passage under full sail]
    The reef tears the hull open from bow to stern.
    ~ backend_damage_ship_hull(100)
* [Wait for the tide]
    By morning the tide lifts the ship over the reef.
    ~ save_features_data(3)
- The gulls cry over the cove. # finishEncounter
-> END
";

        /// <summary>
        /// Order matters: the loop below makes each step unlock the one after it, and only the
        /// first is marked as the start quest.
        /// </summary>
        private static readonly (QuestScenarioID Id, string Name, string Goal)[] TutorialSteps =
        {
            (QuestScenarioID.TTR_HoverOver, "Your orders", "Hover over this panel to read your orders."),
            (QuestScenarioID.TTR_OpenCrewView, "The crew", "Open the crew (C)."),
            (QuestScenarioID.TTR_OpenCaptainUi, "The captain", "Open the captain's journal (J)."),
            (QuestScenarioID.TTR_SpendSkillPoint, "A captain's skill", "Take a skill in the captain's skill tree."),
            (QuestScenarioID.TTR_SetSails, "Set sail", "Raise the sails (W)."),
            (QuestScenarioID.TTR_StartExpedition, "Landfall", "Sail to the island ahead and land a party."),
            (QuestScenarioID.TTR_CompleteEncounter, "The island", "Finish an encounter on the island."),
        };

        partial void CreateTutorialData()
        {
            var art = Build.BlankSprite("TutorialArt");

            // QuestScenarioID.None ties neither encounter to a quest; "ttr_watchtower" names the
            // knot in TutorialStory.
            EncountersData.Encounters.Add(WorldEncounter(EncounterID.Encounter_TTR_WATCHTOWER, QuestScenarioID.None, "The watchtower",
                "ttr_watchtower", "An imperial watchtower above the cove.", art));
            EncountersData.Encounters.Add(WorldEncounter(EncounterID.Encounter_TTR_REEF, QuestScenarioID.None, "The reef",
                "ttr_reef", "A reef across the way out of the cove.", art));
            // Replaces the world's story asset with one source holding the world's knots followed
            // by the tutorial's, so both sets of encounters can find their knots.
            StoryAsset = new TextAsset(EncountersStory + TutorialStory);

            // The island's one point holds one chain: the watchtower, then the reef.
            var encounters = WorldEncountersOnIsland("WatchtowerCoveEncounters", EncounterID.Encounter_TTR_WATCHTOWER, art);
            // WorldEncountersOnIsland built a one-entry chain holding only the watchtower; this
            // swaps in a two-entry array, so the id passed to the helper only sets the first entry
            // again.
            encounters.EncounterIslandPoints[0].EncounterChains[0].Set("_encounters", new[]
            {
                new EncounterInChainEntry().Set("_encounterID", EncounterID.Encounter_TTR_WATCHTOWER),
                new EncounterInChainEntry().Set("_encounterID", EncounterID.Encounter_TTR_REEF),
            });
            var spot = WorldMarkerSpotPrefab<POISpot>("TutorialPOISpot", MarkerSpot.Type.Disembark, MarkerSpotVisibilityID.Far, art);
            // The prefab name and the scene name passed to WorldObjectScene match, so the
            // registered scene path ends in Island_si_PaleIsland_WeakEmpire.unity.
            var island = WorldIslandPrefab("Island_si_PaleIsland_WeakEmpire", encounters, spot, art);
            WorldObjectsData.Islands.Add(WorldObjectScene(new IslandParams(WorldObjectID.si_PaleIsland_WeakEmpire), island.GetComponent<Island>(),
                "Island_si_PaleIsland_WeakEmpire"));

            // The ship starts in the west cell of the middle row, heading east: the island's landing is 300 m ahead.
            var waters = WorldRegion("TutorialWaters", new[] { WorldOnGrid(WorldObjectID.si_PaleIsland_WeakEmpire, new Vector2Int(2, 8)) });
            // A fixed seed of 1 makes the seed-drawn parts of the map the same in every run.
            var map = Build.Asset<ScenarioMapPreset>("TutorialMap")
                .Set("_scenarioGroupID", ScenarioRegionID.TUTORIAL)
                .Set("_hardcodedSeed", 1)
                .Set("_startGameTime", new GameTime(1, 8, 0));
            map.ScenarioRegions.Add(WorldRegionWrapper(ScenarioRegionID.Tutorial, "The Sound", waters, new Vector2(0.5f, 0.5f), art));

            // For 7 steps: i = 0 gives 100 exp and unlocks TTR_OpenCrewView; i = 6 gives 20 exp
            // and, since 7 < 7 is false, unlocks nothing.
            for (int i = 0; i < TutorialSteps.Length; i++)
            {
                var step = TutorialSteps[i];
                // The goal text is passed as both goal and description; the two Sets after it
                // override the 20 exp and empty unlock list that WorldQuest sets.
                QuestsData.ScenarioQuests.Add(WorldQuest(step.Id, step.Name, step.Goal, step.Goal, art)
                    .Set("_captainExpGain", (ushort)(i == 0 ? 100 : 20))
                    .Set("_newScenarioQuestsOnComplete", i + 1 < TutorialSteps.Length ? new[] { TutorialSteps[i + 1].Id } : new QuestScenarioID[0]));
            }

            var tutorial = Build.Asset<GameScenario>("Tutorial")
                .Set("_scenarioMapPreset", map)
                .Set("_name", "The Tutorial")
                .Set("_questsSet", new System.Collections.Generic.List<QuestWrapper>
                {
                    new QuestWrapper().Set("_scenarioQuest", TutorialSteps[0].Id).Set("_isStartQuest", true),
                })
                .Set("_scenarioGoals", "Learn to command the ship, then leave the sound to the east.")
                .Set("_scenarioDescription", "A quiet sound with one island, to learn the ropes.")
                .Set("_onScenarioCompleteDescription", "You leave the sound a captain.")
                .Set("_onScenarioDefeatDescription_ByHull", "Your ship sank in the sound.")
                .Set("_onScenarioDefeatDescription_BySailors", "Your crew was lost in the sound.")
                .Set("_scenarioSprite", art);
            tutorial.IsAvailableInDemo = true;
            // Enumerable.Append throws on a null source, so CreateWorldScenario must have filled
            // Scenarios first; the tutorial ends up last in the rebuilt array.
            Scenarios = Scenarios.Append(tutorial).ToArray();
        }
    }
}
