using System.Reflection;
using BranoTo;
using CaptainSkills;
using Combat.Naval;
using Empire;
using Encounters;
using Game;
using Pathfinding;
using Quests;
using Scenario;
using TMPro;
using Trade;
using UnityEngine;
using UnityEngine.UI;
using Weather;
using World;
using WorldMap;
using Make = Start.Build;

namespace Start
{
    // The game scene's systems: the sea, time, weather, the world and its regions, travel, encounters, quests, captain
    // skills, combat bookkeeping, and the SceneEntryPoint that wires them.
    public static partial class MainScene
    {
        public const int TerrainLayer = 8;

        static partial void BuildSystems(GameData data)
        {
            var worldRoot = Make.Object("WorldRoot").transform;

            Make.Add<SceneEntryPoint>("SceneEntryPoint")
                .Set("_worldRoot", worldRoot);

            // The sea (a flat one at height 0) that the ship and loot float on and the encounter screens dim.
            Make.Add<Crest.OceanRenderer>("Ocean");
            BuildSettingsTargets();
            // At travel speed a game day passes in a second: a voyage between regions takes seconds, not minutes.
            Make.Add<GameTimeManager>("GameTimeManager").Set("_travelSpeedFactor", 720f);
            Make.Add<GameMode>("GameMode");
            Make.Add<WeatherManager>("WeatherManager")
                .Set("_queueLength", 3)
                .Set("_nextWindHours_min", 6)
                .Set("_nextWindHours_average", 12)
                .Set("_nextWindHours_maxFactor", 2)
                .Set("_windDirections", new[] { 0, 45, 90, 135, 180, 225, 270, 315 });

            Make.Add<TravelSystem>("TravelSystem")
                .Set("_allTravelEvents", new[]
                {
                    new TravelEvent().Set("_event", data.CrewEventData).Set("_meanHoursToHappen", 72),
                });
            Make.Add<CombatHandler>("CombatHandler").Set("_boardingEventData", data.BoardingEventData);

            BuildWorldSystems(worldRoot);

            Make.Add<EncountersHolder>("EncountersHolder");
            Make.Add<EncounterProcessor>("EncounterProcessor");
            Make.Add<InkEncounterController>("InkEncounterController").Set("_inkJSONAsset", data.StoryAsset);
            Make.Add<QuestsHolder>("QuestsHolder");
            Make.Add<CaptainSkillsHolder>("CaptainSkillsHolder");
            Make.Add<EmpiresFury>("EmpiresFury")
                .Set("_numberOfLevelsInTier", 3)
                .Set("_levelStepsInTiers", new ushort[] { 10, 20, 40, 80 });
            Make.Add<ShipCombatDamageDealer>("ShipCombatDamageDealer");
            Make.Add<ScoreData>("ScoreData").Set("_scoreItems", SystemsScoreItems());
            Make.Add<TradePortsRegistry>("TradePortsRegistry");
            Make.Add<SailorsAnimationsHolder>("SailorsAnimationsHolder").Animations = SystemsSailorAnimations();
            BuildSystemsIntroPlayer();
        }

        // The world's parts that live under the player ship (PlayerShipRefs registers them from its children):
        // the floating origin that follows the ship, and the mutiny check of its crew.
        public static void AddWorldPartsToPlayerShip(GameData data, Transform playerShip)
        {
            Make.Add<CYNOVIA.FloatingOriginMC>("FloatingOrigin", playerShip).Set("_maxDistanceFromOrigin", 2000f);
            Make.Add<PlayerMutiny>("PlayerMutiny", playerShip).Set("_mutinyEncounterData", data.MutinyEventData);
        }

        // The world: the root the world objects live under (the floating origin moves it), the region borders,
        // the loaders of world objects and marker spots around the player, and the grids.
        private static void BuildWorldSystems(Transform worldRoot)
        {
            var world = Make.Object("World");
            world.AddComponent<ObjectsLoaderAroundPlayer>();
            world.AddComponent<WorldInitializer>().Set("_root", worldRoot);
            world.AddComponent<WorldGridForDynamicSpawn>();
            world.AddComponent<GridsGenerator>();

            // The region's borders stand under the world root, which the floating origin moves with the markers.
            var region = Make.Object("RegionInitializer", worldRoot);
            region.AddComponent<MapBorders>();
            region.AddComponent<RegionInitializer>().Set("_mapBorderPrefab", WorldMapBorderPrefab());

            // The marker spots too: out past 2000 m from the origin (a region's corners) the floating origin moves the
            // world, and a spot left behind would no longer stand at its object.
            Make.Add<MarkersSpotsSpawner>("MarkersSpotsSpawner", worldRoot);
            // Marker spots hide behind the islands' terrain (its layer), seen from the camera.
            Make.Add<MarkersSpotsDistanceChecker>("MarkersSpotsDistanceChecker")
                .Set("_raycastMaskForMarkerSpots", (LayerMask)(1 << TerrainLayer));
        }

        // One side of the region's border: a pre-trigger, then the trigger that turns the ship back (or ends the game).
        // Scaled to the region's side, they stop short of the corners where the other sides run.
        private static GameObject WorldMapBorderPrefab()
        {
            var border = Make.Prefab("MapBorder");
            var triggers = Make.Object("Triggers", border.transform);
            foreach (bool pre in new[] { true, false })
            {
                var trigger = Make.Object(pre ? "PreTrigger" : "Trigger", triggers.transform);
                var box = trigger.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(9f, 60f, 4f);
                trigger.AddComponent<MapBorderTrigger>().Set("isPretrigger", pre);
            }
            return border;
        }

        private static ScoreItemData[] SystemsScoreItems()
        {
            ScoreItemData Item(ScoreItemData.ItemType type, string label, float pointsPerUnit)
            {
                var item = Make.Asset<ScoreItemDataFunction>(label);
                item.Type = type;
                item.DisplayLabel = label;
                item.DescriptionText = label;
                item.ValueCurve = AnimationCurve.Linear(0f, 0f, 100000f, 100000f * pointsPerUnit);
                return item;
            }

            return new[]
            {
                Item(ScoreItemData.ItemType.DaysPassed, "Days at sea", 1f),
                Item(ScoreItemData.ItemType.CrewSize, "Crew", 10f),
                Item(ScoreItemData.ItemType.Gold, "Wealth", 0.1f),
                Item(ScoreItemData.ItemType.BattlesWon, "Battles won", 50f),
                Item(ScoreItemData.ItemType.ItemsBoughtFromTrader, "Bought from traders", 5f),
            };
        }

        // The sailors' animation clips: placeholders, one per clip the animation set names.
        private static SailorAnimationsHolderSO SystemsSailorAnimations()
        {
            var animations = Make.Asset<SailorAnimationsHolderSO>("SailorAnimations");
            foreach (FieldInfo field in typeof(SailorAnimationsHolderSO).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (field.FieldType == typeof(AnimationClip))
                    field.SetValue(animations, new AnimationClip { name = field.Name });
            return animations;
        }

        // The intro: slides of the captain's story shown over the loaded scene.
        private static void BuildSystemsIntroPlayer()
        {
            var canvas = Make.AddUi<Canvas>("IntroCanvas", null);
            canvas.enabled = false;
            var intro = canvas.gameObject.AddComponent<IntroPlayer>();
            intro.UseIntro = true;

            var coloured = Make.AddUi<Image>("IntroColoured", canvas.transform);
            var line = Make.AddUi<Image>("IntroLineArt", canvas.transform);
            TextMeshProUGUI text = Make.Text("IntroText", canvas.transform);
            var next = Make.Button("IntroContinue", canvas.transform, "Continue", intro.NextTextOnSlide);
            var skip = Make.Button("IntroSkipAll", canvas.transform, "Skip", intro.SkipAll);

            intro.Set("_canvas", canvas)
                .Set("_colouredImage", coloured)
                .Set("_lineImage", line)
                .Set("_text", text)
                .Set("_continueRect", (RectTransform)next.transform)
                .Set("_skipAllRect", (RectTransform)skip.transform)
                .Set("_visibleColor", Color.white)
                .Set("_transparentColor", new Color(1f, 1f, 1f, 0f))
                .Set("_intermedColor", new Color(1f, 1f, 1f, 0.5f));
        }
    }
}
