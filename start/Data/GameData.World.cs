/*
 * Builds the world's data assets in code. CreateWorldData first makes the encounters, the ink
 * story, the tooltips and the one-encounter data sets, then hands the hermit's cove data to
 * CreateWorldObjects and goes on to the scenarios, quests, captain skills, loot and prices. Each
 * world object is built as an in-memory prefab and passed through WorldObjectScene, which gives
 * its params a scene path and records path and prefab in WorldObjectScenes. Regions place objects
 * only by WorldObjectID; the params carrying those ids are the ones CreateWorldObjects adds to
 * WorldObjectsData.
 */
using System.Collections.Generic;
using CaptainExp;
using CaptainSkills;
using Encounters;
using GameSetup;
using Interactables;
using POILoot;
using Quests;
using Scenario;
using Ship;
using Ship.Buoyancy;
using Trade;
using UnityEngine;
using World;
using WorldMap;

namespace Start
{
    // The world's assets: the scenario and its map, the world objects and their prefabs, encounters, quests,
    // captain skills, loot and prices.
    public partial class GameData
    {
        /// <summary>
        /// CreateWorldScenario assigns a two-entry array here, and CreateTutorialData appends to
        /// it.
        /// </summary>
        public GameScenario[] Scenarios;
        public WorldObjectsData WorldObjectsData;
        public EncountersData EncountersData;
        /// <summary>
        /// Each tooltip's key matches a link name in the ink text, as "hermit" matches the
        /// &lt;link&gt; in hermit_cove.
        /// </summary>
        public EncountersTooltipsData EncountersTooltipsData;
        public QuestsData QuestsData;
        /// <summary>
        /// Holds the experience per level, set to 100 in CreateWorldCaptainSkills.
        /// </summary>
        public CaptainExpData CaptainExpData;
        public CaptainSkillsData CaptainSkillsData;
        /// <summary>
        /// Lists the skills a captain holds at the start: only Crew_Fitness_Bonus, the root of the
        /// skill tree.
        /// </summary>
        public CaptainSkillsPreset CaptainSkillsPreset;
        public LootData LootData;
        public PricesCollection PricesCollection;

        // The events of travels, boardings and mutinies (one encounter each).
        public WorldObjectEncountersData CrewEventData, BoardingEventData, MutinyEventData;

        // The NPC ship that the patrol's trigger zone spawns, and its preset and crew: ships are the ship part's.
        public GameObject NpcShipPrefab;
        /// <summary>
        /// CreateWorldObjects copies this and NpcCrewPreset into the patrol's params, so both must
        /// hold their values before it runs.
        /// </summary>
        public EntityPreset NpcShipPreset;
        public CrewPreset NpcCrewPreset;
        // The marker spot that follows an enemy ship (its DynamicMarkerSpotSpawnParams' prefab).
        public MarkerSpot EnemyShipMarkerSpot;

        // The scenes that SceneSpawner loads for world objects: scene path -> the prefab the scene holds.
        public readonly Dictionary<string, GameObject> WorldObjectScenes = new Dictionary<string, GameObject>();

        /// <summary>
        /// The scene the patrol's EnemyShipTriggerZone spawns; it differs from the patrol's own
        /// world-object scene path that WorldObjectScene builds.
        /// </summary>
        public const string NpcShipScenePath = "Assets/Scenes/WorldObjects/NPCShip_Imperial_Patrol_0.unity";

        // The encounters' ink source, in the Story stand-in's text format.
        public const string EncountersStory = @"// The encounters of the Pale Islands. Sailors among 20 (the Marines workplace): the landing party; among 0: the whole
// crew; sailor -1: each of them. A choice's markup: \[icon\] and \{who,action or skill,difficulty\} before its text.
EXTERNAL save_features_data(v)
EXTERNAL backend_add_captain_exp(v)
EXTERNAL backend_add_sailors_exp(among, sailor, exp)
EXTERNAL backend_change_morale(among, sailor, amount)
EXTERNAL backend_change_health(among, sailor, amount)
EXTERNAL backend_get_sailor_names(among, sailor)
EXTERNAL backend_spend_item(in_squad, item, amount)
EXTERNAL backend_gain_item(item, amount)
EXTERNAL backend_generate_new_sailor(background, amount)
EXTERNAL boarding_get_ship_speed()
EXTERNAL boarding_get_ship_distance()
EXTERNAL boarding_has_grapeshot_in_guns()
EXTERNAL backend_boarding_set_enemy_sailors_sleft(amount)
EXTERNAL backend_get_disloyal_sailors_amount()
EXTERNAL backend_set_all_sailors_as_actors_based_on_loyalty(is_loyal)
EXTERNAL backend_kill_sailors(among, sailor, action, amount)
EXTERNAL backend_change_loyalty(among, sailor, amount)

=== hermit_cove ===
The landing party follows a trail into a quiet cove. Smoke rises from a hut among the palms, behind a thicket of thorns.
* [\[talk\]Call out to the hut]
    An old <link=""hermit"">hermit</link> steps out and offers your sailors water.
    ~ save_features_data(3)
    ~ backend_add_captain_exp(20)
    He has watched the imperial patrols for years: they sail the waters to the east.
* [\[axe\]\{foragers,harvest_wood,4\}Cut a path through the thicket]
    {backend_get_sailor_names(20, -1)} hack through the thorns with their axes and eat a biscuit on the way.
    ~ backend_spend_item(true, ""Biscuit"", 1)
    ~ backend_change_health(20, -1, -10)
    ~ backend_add_sailors_exp(20, -1, 5)
    Behind the hut they find fruit trees and fill a sack: {backend_gain_item(""Fruit"", 4)} fruit.
    ~ save_features_data(3)
    The startled hermit tells them that the imperial patrols sail the waters to the east.
* [Wait in the palms until dusk]
    Nobody comes out of the hut. The sailors grow restless and the light fades.
    ~ backend_change_morale(20, -1, -5)
- The party walks back to the boats. # finishEncounter
-> END

=== harbor_the_dying ===
The lookout spots a castaway clinging to wreckage, more dead than alive.
* [Haul him aboard]
    The surgeon does what he can. The man mumbles thanks and asks to sign on.{backend_generate_new_sailor(""Beggar"", 1)}
    ~ backend_add_sailors_exp(0, -1, 5)
* [Sail on]
    The crew watch the wreckage fall behind in silence.
    ~ backend_change_morale(0, -1, -5)
- The ship sails on. # finishEncounter
-> END

=== boarding ===
The ship closes in at {boarding_get_ship_speed()} knots; at {boarding_get_ship_distance()} m the grappling hooks fly.
* {boarding_has_grapeshot_in_guns()} [Sweep her deck with grapeshot, then board]
    The grapeshot clears her deck and the boarders meet little resistance.
    ~ backend_boarding_set_enemy_sailors_sleft(3)
* [Board her with cutlasses]
    The fight on her deck is hard and bloody.
    ~ backend_change_health(0, -1, -10)
    ~ backend_boarding_set_enemy_sailors_sleft(2)
- The enemy strikes her colours; her last sailors jump into the water. # finishEncounter
-> END

=== mutiny ===
The disloyal sailors gather at the mainmast and refuse their orders; {backend_get_disloyal_sailors_amount()} of them speak for the rest.
~ backend_set_all_sailors_as_actors_based_on_loyalty(false)
* [Hang the ringleader]
    {backend_kill_sailors(-1, -1, """", 1)} swings from the yardarm. The crew go back to work in silence.
    ~ backend_change_morale(0, -1, -10)
* [Promise the mutineers a share of the next prize]
    ~ backend_change_loyalty(-1, -1, 5)
    The mutineers go back to work, grumbling.
- The ship sails on. # finishEncounter
-> END
";

        /// <summary>
        /// The order matters: the encounters and hermitCove must exist before CreateWorldObjects
        /// puts them on the island, and CreateWorldScenario assigns Scenarios before the tutorial
        /// appends to it.
        /// </summary>
        partial void CreateWorldData()
        {
            var art = Build.BlankSprite("WorldArt");

            var encountersStory = new TextAsset(EncountersStory);
            EncountersData = Build.Asset<EncountersData>("EncountersData");
            // EncounterID.SCENARIO is tied to the quest S_PI_FindInformation, the start quest that
            // CreateWorldScenario also lists for the Outer Isles region.
            EncountersData.Encounters.Add(WorldEncounter(EncounterID.SCENARIO, QuestScenarioID.S_PI_FindInformation, "The hermit's cove",
                "hermit_cove", "A trail leads from the beach to a hut among the palms.", art));
            EncountersData.Encounters.Add(WorldEncounter(EncounterID.Encounter_9_HARBOR_THE_DYING, QuestScenarioID.None, "Harbor the dying",
                "harbor_the_dying", "A castaway drifts on the waves.", art));
            // Boarding and mutiny use the cast ids 100 and 101, with knots of the same names as in
            // EncountersStory.
            EncountersData.Encounters.Add(WorldEncounter(BoardingEncounter, QuestScenarioID.None, "Boarding", "boarding", "The enemy ship alongside.", art));
            EncountersData.Encounters.Add(WorldEncounter(MutinyEncounter, QuestScenarioID.None, "Mutiny", "mutiny", "The crew refuse their orders.", art));
            // At this point the asset holds only the world's knots; CreateTutorialData later
            // replaces it with the world's knots plus the tutorial's.
            StoryAsset = encountersStory;

            EncountersTooltipsData = Build.Asset<EncountersTooltipsData>("EncountersTooltipsData");
            // The key "hermit" must equal the link name in the hermit_cove text for this tooltip
            // to be found.
            var hermitTooltip = new EncounterTooltipParams().Set("_key", "hermit")
                .Set("_tooltipData", new GUITooltipData { Header = "Hermit", Body = "A man who lives alone on the island." });
            EncountersTooltipsData.TooltipParams.Add(hermitTooltip);

            // The hermit's cove data goes to the island; the other three are flagged with _isEvent
            // and kept in fields of their own.
            var hermitCove = WorldEncountersOnIsland("HermitCoveEncounters", EncounterID.SCENARIO, art);
            CrewEventData = WorldEncountersOnIsland("CrewEventData", EncounterID.Encounter_9_HARBOR_THE_DYING, art).Set("_isEvent", true);
            BoardingEventData = WorldEncountersOnIsland("BoardingEventData", BoardingEncounter, art).Set("_isEvent", true);
            MutinyEventData = WorldEncountersOnIsland("MutinyEventData", MutinyEncounter, art).Set("_isEvent", true);

            CreateWorldObjects(hermitCove, art);
            CreateWorldScenario(art);
            CreateWorldQuests(art);
            CreateWorldCaptainSkills(art);
            CreateWorldLootAndPrices();
        }

        // The game's EncounterID names no boarding or mutiny: they take numbers of their own.
        private const EncounterID BoardingEncounter = (EncounterID)100, MutinyEncounter = (EncounterID)101;

        // The ink source as the encounter controller's TextAsset holds it.
        public TextAsset StoryAsset;

        /// <summary>
        /// Every encounter starts from the same features preset array { 1 } and uses one sprite for
        /// both states; the tooltip repeats the name and description.
        /// </summary>
        private static EncounterParams WorldEncounter(EncounterID id, QuestScenarioID quest, string name, string knot, string description, Sprite art) =>
            new EncounterParams(id)
                .Set("_questScenarioID", quest)
                .Set("_name", name)
                .Set("_questKnotName", knot)
                .Set("_startFeaturesStatePresets_Reversed", new[] { 1 })
                .Set("_spritePassed", art)
                .Set("_spriteAvailable", art)
                .Set("_description", description)
                .Set("_tooltipHeader", name)
                .Set("_tooltipBody", description);

        // One point with one chain of one encounter.
        private static WorldObjectEncountersData WorldEncountersOnIsland(string name, EncounterID encounter, Sprite art)
        {
            // Built from the inside out: entry, then chain, then point, then the data asset that
            // holds the one point.
            var entry = new EncounterInChainEntry().Set("_encounterID", encounter);
            var chain = new EncounterChain().Set("_encounters", new[] { entry });
            var point = new IslandEncounterPoint("Point 0").Set("_encounterChains", new[] { chain });
            point.UpdatePositionOnCanvas(new Vector3(200f, 100f, 0f));
            // _minMaxPoints of (1, 1) matches the single point in the array.
            var data = Build.Asset<WorldObjectEncountersData>(name)
                .Set("_minMaxPoints", Vector2Int.one)
                .Set("_bgSprite", art)
                .Set("_encounterIslandPoints", new[] { point });
            // Places the ship's marker on the encounter canvas, down and to the left of the point
            // at (200, 100).
            data.UpdateShipPositionOnCanvas(new Vector3(-300f, -150f, 0f));
            return data;
        }

        private void CreateWorldObjects(WorldObjectEncountersData hermitCove, Sprite art)
        {
            WorldObjectsData = Build.Asset<WorldObjectsData>("WorldObjectsData");

            // Three marker spot prefabs: the loot spot is shared by barrel and chest, and the ship
            // spot becomes EnemyShipMarkerSpot.
            var poiSpot = WorldMarkerSpotPrefab<POISpot>("POISpot", MarkerSpot.Type.Disembark, MarkerSpotVisibilityID.Far, art);
            var lootSpot = WorldMarkerSpotPrefab<LootBoxSpot>("LootBoxSpot", MarkerSpot.Type.LootBox, MarkerSpotVisibilityID.Medium, art);
            var shipSpot = WorldMarkerSpotPrefab<POISpot>("EnemyShipSpot", MarkerSpot.Type.EnemyShip, MarkerSpotVisibilityID.Far, art);

            var island = WorldIslandPrefab("Island_si_Tutorial", hermitCove, poiSpot, art);
            WorldObjectsData.Islands.Add(WorldObjectScene(new IslandParams(WorldObjectID.si_Tutorial), island.GetComponent<Island>(), "Island_si_Tutorial"));

            var barrel = WorldLootBoxPrefab("LootBox_Barrel", lootSpot);
            WorldObjectsData.Lootboxes.Add(WorldObjectScene(new LootBoxParams(WorldObjectID.Barrel), barrel.GetComponent<LootBox>(), "LootBox_Barrel"));
            var chest = WorldLootBoxPrefab("LootBox_Chest", lootSpot);
            WorldObjectsData.Lootboxes.Add(WorldObjectScene(new LootBoxParams(WorldObjectID.Chest), chest.GetComponent<LootBox>(), "LootBox_Chest"));

            EnemyShipMarkerSpot = shipSpot;
            var patrol = WorldPatrolPrefab("Ship_Imperial_Patrol_0");
            // The patrol's params take the prefab's EnemyShipTriggerZone as their world object,
            // and the NPC ship's preset and crew.
            var patrolParams = WorldObjectScene(new World.Ship(WorldObjectID.Imperial_Patrol_0), patrol.GetComponent<EnemyShipTriggerZone>(), "Ship_Imperial_Patrol_0")
                .Set("_shipPreset", NpcShipPreset)
                .Set("_crewPreset", NpcCrewPreset);
            WorldObjectsData.Ships.Add(patrolParams);
            // The patrol is added before the trader ship, so Ships holds them in that order.
            WorldObjectsData.Ships.Add(TraderShip(art));
        }

        /// <summary>
        /// For sceneName "Island_si_Tutorial" the path is
        /// "Assets/Scenes/WorldObjects/Island_si_Tutorial.unity". The dictionary indexer overwrites
        /// an existing entry, so two objects with one scene name leave only the later prefab
        /// registered.
        /// </summary>
        private T WorldObjectScene<T>(T worldObjectParams, WorldObject prefab, string sceneName) where T : WorldObjectParams
        {
            string path = $"Assets/Scenes/WorldObjects/{sceneName}.unity";
            worldObjectParams.InjectPrefab(prefab);
            worldObjectParams.Set("_scenePrefab", new SceneReference { ScenePath = path });
            WorldObjectScenes[path] = prefab.gameObject;
            return worldObjectParams;
        }

        // The spot shown on screen, the compass and the map where the ship can interact.
        private static T WorldMarkerSpotPrefab<T>(string name, MarkerSpot.Type type, MarkerSpotVisibilityID visibility, Sprite art) where T : MarkerSpot
        {
            // The serialized fields go through Set; MarkerType and TooltipHeader are assigned
            // afterwards through their properties, and the header is the prefab's name.
            var spot = Build.Prefab(name).AddComponent<T>()
                .Set("_markerSpotVisibilityID", visibility)
                .Set("_baseColor", Color.white)
                .Set("_spriteOnScreen", art)
                .Set("_spriteOnCompass", art)
                .Set("_spriteOnMap", art);
            spot.MarkerType = type;
            spot.TooltipHeader = name;
            return spot;
        }

        // The zone where the ship stops to interact: its trigger relays the player ship's collider.
        private static PlayerInteractZone WorldInteractZone(Transform parent, Vector3 localPosition, float size, MarkerSpot spotPrefab)
        {
            // The zone object sits at localPosition under the parent, with the marker point 10 up
            // and the trigger box as children.
            var zone = Build.Object("InteractZone", parent);
            zone.transform.localPosition = localPosition;
            var spotPoint = Build.Object("MarkerSpotPoint", zone.transform);
            spotPoint.transform.localPosition = new Vector3(0f, 10f, 0f);

            var trigger = Build.Object("Trigger", zone.transform);
            var box = trigger.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // The box is size by size on the ground and 40 high; the island's zone is 120 a side,
            // the loot box's 60.
            box.size = new Vector3(size, 40f, size);
            trigger.AddComponent<TriggerMediator>();
            trigger.AddComponent<ShipTriggerMediator>();

            // The trader ship passes null for spotPrefab, so its zone gets no marker spot prefab;
            // islands and loot boxes pass theirs.
            return zone.AddComponent<PlayerInteractZone>()
                .Set("_markerSpotPrefab", spotPrefab)
                .Set("_markerSpotTransform", spotPoint.transform);
        }

        // A small island: its map grid, its saved walkable grid, the terrain drawn on the map, and the disembark zone.
        private static GameObject WorldIslandPrefab(string name, WorldObjectEncountersData encounters, MarkerSpot spotPrefab, Sprite art)
        {
            var root = Build.Prefab(name);
            var grid = root.AddComponent<EldaTro.Grid>();

            var presenterObject = Build.Object("TerrainOnMap", root.transform);
            var rotatable = Build.Object("Rotatable", presenterObject.transform);
            // One TerrainData of 300 x 60 x 300 is shared by the Terrain component and the map
            // presenter's default.
            var terrainData = new TerrainData { size = new Vector3(300f, 60f, 300f) };
            var terrain = Build.Object("Terrain", rotatable.transform);
            terrain.AddComponent<Terrain>().terrainData = terrainData;
            // The shoals around the island's heart: a ship that runs onto them takes hull damage.
            terrain.AddComponent<BoxCollider>().size = new Vector3(200f, 20f, 200f);
            var presenter = presenterObject.AddComponent<TerrainOnMapPresenter>()
                .Set("_defaultTerrainData", terrainData)
                .Set("_terrainSprite", art)
                .Set("_terrainSpriteWater", art)
                .Set("_rotatableRoot", rotatable.transform);

            // The zone sits 120 west of the island's centre, so its 120-wide box spans x from -180
            // to -60.
            var zone = WorldInteractZone(root.transform, new Vector3(-120f, 0f, 0f), 120f, spotPrefab);

            // The same zone serves both as the player interact zone and as the disembark zone.
            root.AddComponent<Island>()
                .Set("_worldObjectEncountersData", encounters)
                .Set("_playerInteractZone", zone)
                .Set("_mapGrid", grid)
                .Set("_savedGridData", new TextAsset("8 8 25\n00000000\n00111100\n01111110\n01111110\n01111110\n01111110\n00111100\n00000000\n"))
                .Set("_disembarkZone", zone)
                .Set("_islandPOISSlots_Params", new List<Island_POI_SlotGroup_Params>())
                .Set("_terrainOnMapPresenters", new List<TerrainOnMapPresenter> { presenter });
            return root;
        }

        // A floating barrel or chest: its buoyancy on the root (the loot box starts it in Awake) and its pick-up zone.
        private static GameObject WorldLootBoxPrefab(string name, MarkerSpot spotPrefab)
        {
            var root = Build.Prefab(name);
            var xz = Build.Object("XZRotatable", root.transform);
            Build.Object("Model", xz.transform);

            // One quadrant per direction at a unit offset, plus the centre, gives FloatingData
            // five sample points.
            var quadrants = new List<Quadrant>();
            foreach (var (type, offset) in new[]
                     {
                         (QuadrantType.N, new Vector3(0f, 0f, 1f)), (QuadrantType.S, new Vector3(0f, 0f, -1f)),
                         (QuadrantType.E, new Vector3(1f, 0f, 0f)), (QuadrantType.W, new Vector3(-1f, 0f, 0f)),
                         (QuadrantType.Center, Vector3.zero)
                     })
                quadrants.Add(new Quadrant().Set("_quadrantType", type).Set("_localOffsets", new[] { offset }));
            root.AddComponent<FloatingData>().Set("_quadrants", quadrants.ToArray());
            var verticality = root.AddComponent<Verticality>();
            // Pitch and roll share one BoatDimension of 1.5, and FloatingBody links them with the
            // Verticality component.
            var pitch = WorldRollPitchSettings(root.AddComponent<Pitch>(), 1.5f);
            var roll = WorldRollPitchSettings(root.AddComponent<Roll>(), 1.5f);
            root.AddComponent<FloatingBody>()
                .Set("_pitch", pitch)
                .Set("_roll", roll)
                .Set("_verticality", verticality);

            // The xz-rotatable child serves both as the rotatable root and as the root for world
            // events.
            root.AddComponent<LootBoxRefs>()
                .Set("_entityTransform", root.transform)
                .Set("_xzRotatableRoot", xz.transform)
                .Set("_eventsWorldRoot", xz.transform);

            var zone = WorldInteractZone(root.transform, Vector3.zero, 60f, spotPrefab);
            root.AddComponent<LootBox>().Set("_playerInteractZone", zone);
            return root;
        }

        // How much of the waves' slope the pitch or roll follows, over the floating object's length.
        private static T WorldRollPitchSettings<T>(T behaviour, float boatDimension) where T : RollPitchBase
        {
            // The settings sit in a non-public field of RollPitchBase, so they are written through
            // reflection; if the field or the public fields Equilibrium and BoatDimension are
            // renamed, GetField returns null and the calls throw.
            var field = typeof(RollPitchBase).GetField("_settings", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // The settings are held as object, so the SetValue calls below change this one
            // instance even if the type is a struct, and the last SetValue stores it in the
            // behaviour.
            object settings = System.Activator.CreateInstance(field.FieldType);
            field.FieldType.GetField("Equilibrium").SetValue(settings, 0.5f);
            field.FieldType.GetField("BoatDimension").SetValue(settings, boatDimension);
            field.SetValue(behaviour, settings);
            return behaviour;
        }

        // The patrol's trigger zone: it spawns the NPC ship (its own scene) when the player comes near.
        private static GameObject WorldPatrolPrefab(string name)
        {
            var root = Build.Prefab(name);
            // The patrol spawns its NPC ship at 700, farther than the trader's 400; both use a
            // _borderMax of 2000.
            root.AddComponent<EnemyShipTriggerZone>()
                .Set("_npcPrefab", new SceneReference { ScenePath = NpcShipScenePath })
                .Set("_spawnDistance", 700f)
                .Set("_borderMax", 2000f);
            return root;
        }

        private void CreateWorldScenario(Sprite art)
        {
            // The ship starts in cell (0, 8) of the first region, a short sail west of the island; a ship from there comes into
            // the second region in cell (0, 7). The loot floats where the seed puts it: the barrel at the centre of a cell of the
            // small grid (8 a side), the chest in a cell of the tiny one. Placing an object draws the seed's numbers (amount,
            // kind and, in the tiny grid, an offset in x and z) and a free cell one more: the two draw as many as in fixed
            // tiny cells, so the wind, drawn after the world, stays the seed's.
            var outerIsles = WorldRegion("OuterIsles", new[]
            {
                WorldOnGrid(WorldObjectID.si_Tutorial, new Vector2Int(1, 8)),
                WorldOnGrid(WorldObjectID.Barrel, AnyCell, MapGridSizeID.Small),
                // Off the course from the start to the island: a battle only for a ship that turns toward it.
                WorldOnGrid(WorldObjectID.Imperial_Patrol_0, new Vector2Int(1, 11)),
                // Three cells to port of the start, out of the other courses: a trader's ship that sells, buys and hires.
                WorldOnGrid(WorldObjectID.TradeShip_0, new Vector2Int(0, 5)),
            });
            // The Renegade Waters hold only the chest, in a seed-drawn free cell of the tiny grid.
            var renegadeWaters = WorldRegion("RenegadeWaters", new[]
            {
                WorldOnGrid(WorldObjectID.Chest, AnyCell),
            });

            // With a hardcoded seed of 1, the seed-drawn cells of the barrel and chest are the
            // same in every run.
            var mapPreset = Build.Asset<ScenarioMapPreset>("PaleIslandsMap")
                .Set("_scenarioGroupID", ScenarioRegionID.PALEISLAND)
                .Set("_hardcodedSeed", 1)
                .Set("_startGameTime", new GameTime(1, 8, 0));
            // Only the Outer Isles list a quest, S_PI_FindInformation; the Renegade Waters get an
            // empty quest list.
            mapPreset.ScenarioRegions.Add(WorldRegionWrapper(ScenarioRegionID.PI_OuterIsles, "Outer Isles", outerIsles,
                new Vector2(0.3f, 0.5f), art, QuestScenarioID.S_PI_FindInformation));
            mapPreset.ScenarioRegions.Add(WorldRegionWrapper(ScenarioRegionID.PI_Renegades, "Renegade Waters", renegadeWaters,
                new Vector2(0.7f, 0.45f), art));

            // The same list instance serves both scenarios, so changing it changes the quests of
            // both.
            var questsSet = new List<QuestWrapper>
            {
                new QuestWrapper().Set("_scenarioQuest", QuestScenarioID.S_PI_FindInformation).Set("_isStartQuest", true),
            };
            var scenario = Build.Asset<GameScenario>("PaleIslands")
                .Set("_scenarioMapPreset", mapPreset)
                .Set("_name", "The Pale Islands")
                .Set("_questsSet", questsSet)
                .Set("_scenarioGoals", "Find out where the imperial patrols sail, then leave the islands to the east.")
                .Set("_scenarioDescription", "A small archipelago on the edge of the Empire's waters.")
                .Set("_onScenarioCompleteDescription", "You leave the Pale Islands with what you came for.")
                .Set("_onScenarioDefeatDescription_ByHull", "Your ship sank in the Pale Islands.")
                .Set("_onScenarioDefeatDescription_BySailors", "Your crew was lost in the Pale Islands.")
                .Set("_scenarioSprite", art);
            scenario.IsAvailableInDemo = true;

            // The locked scenario shares the Pale Islands' map preset and quests and sets no
            // completion or defeat texts.
            var lockedScenario = Build.Asset<GameScenario>("TheLongVoyage")
                .Set("_scenarioMapPreset", mapPreset)
                .Set("_name", "The Long Voyage")
                .Set("_questsSet", questsSet)
                .Set("_scenarioGoals", "Cross the ocean.")
                .Set("_scenarioDescription", "The full game's voyage.")
                .Set("_scenarioSprite", art);
            lockedScenario.IsAvailableInDemo = false;
            // The locked scenario comes first and the Pale Islands second.
            Scenarios = new[] { lockedScenario, scenario };
        }

        // A 4000 x 4000 region with the four grids of the map: 2, 4, 8 and 16 cells a side.
        private static RegionPreset WorldRegion(string name, WorldObjectToSpawnOnGrid[] objects)
        {
            var worldSize = new Vector2(4000f, 4000f);
            var gridNets = new List<GridNet>();
            for (var size = MapGridSizeID.Big; size <= MapGridSizeID.Tiny; size++)
            {
                // The shift doubles the side per grid size: size 2 gives 2 << 2 = 8 cells, size 3
                // gives 16.
                int cells = 2 << (int)size;
                var net = new GridNet((int)size).Set("_cellsCounts", new Vector2Int(cells, cells));
                net.UpdateCellSize(worldSize);
                gridNets.Add(net);
            }

            // Each object's grids are updated against this region's nets, replacing the empty list
            // that WorldOnGrid gave it.
            foreach (var toSpawn in objects)
                toSpawn.UpdateGrids(ref gridNets);

            // The objects array is copied into a new list; no POIs are spawned on islands.
            return Build.Asset<RegionPreset>(name)
                .Set("_worldSize", worldSize)
                .Set("_gridNets", gridNets)
                .Set("_objectsToSpawnOnGrid", new List<WorldObjectToSpawnOnGrid>(objects))
                .Set("_poisToSpawnOnIslands", new WorldObjectToSpawn[0]);
        }

        // One object placed in a given cell of a grid (the tiny one unless told), or in any free cell that the seed draws.
        private static WorldObjectToSpawnOnGrid WorldOnGrid(WorldObjectID id, Vector2Int cell, MapGridSizeID grid = MapGridSizeID.Tiny)
        {
            // The empty list passed here only satisfies the constructor; WorldRegion later calls
            // UpdateGrids with the region's nets.
            var nets = new List<GridNet>();
            return new WorldObjectToSpawnOnGrid(id, ref nets, Vector2Int.one)
                .Set("_gridSizeID", grid)
                .Set("_cellID", cell);
        }

        // No cell: WorldCreator draws a free one of the grid.
        private static readonly Vector2Int AnyCell = new Vector2Int(-1, -1);

        /// <summary>
        /// With no quests passed, params gives an empty array and the region lists no quests; one
        /// sprite serves every state.
        /// </summary>
        private static ScenarioRegionWrapper WorldRegionWrapper(ScenarioRegionID id, string name, RegionPreset preset, Vector2 canvasPosition,
            Sprite art, params QuestScenarioID[] quests) =>
            new ScenarioRegionWrapper(id)
                .Set("_regionPreset", preset)
                .Set("_name", name)
                .Set("_canvasPositionRelative", canvasPosition)
                .Set("_spriteCurrent", art)
                .Set("_spriteSelected", art)
                .Set("_spriteNotSelected", art)
                .Set("_spriteNameText", art)
                .Set("_scenariosInRegion", new List<QuestScenarioID>(quests));

        private void CreateWorldQuests(Sprite art)
        {
            QuestsData = Build.Asset<QuestsData>("QuestsData");
            // This quest's id is also the hermit cove encounter's quest, the Outer Isles' quest
            // and the scenario's start quest.
            QuestsData.ScenarioQuests.Add(WorldQuest(QuestScenarioID.S_PI_FindInformation, "Find information",
                "Land on the island of the Outer Isles and learn where the patrols sail.",
                "Somebody on these islands must know the Empire's routes.", art));
            QuestsData.ScenarioQuests.Add(WorldQuest(QuestScenarioID._FinishQuestDONTTOUCH, "Leave the islands",
                "Sail out of the region to the east.", "Everything is done here: time to go.", art));
        }

        /// <summary>
        /// The defaults: one goal iteration to complete, 20 captain experience and no follow-up
        /// quests; the tutorial overrides experience and follow-ups.
        /// </summary>
        private static QuestParams_Scenario WorldQuest(QuestScenarioID id, string name, string goal, string description, Sprite art) =>
            new QuestParams_Scenario(id)
                .Set("_name", name)
                .Set("_goal", goal)
                .Set("_description", description)
                .Set("_goalIterationToComplete", (ushort)1)
                .Set("_captainExpGain", (ushort)20)
                .Set("_icon", art)
                .Set("_showNotification", true)
                .Set("_newScenarioQuestsOnComplete", new QuestScenarioID[0])
                .Set("_newSideQuestsOnComplete", new QuestSideID[0]);

        // Every captain skill (one per CaptainSkillID; the id names its class), as a tree rooted in the starting skill.
        private void CreateWorldCaptainSkills(Sprite art)
        {
            // 100 points per level, the same amount the tutorial's first step gives.
            CaptainExpData = Build.Asset<CaptainExpData>("CaptainExpData").Set("_expPointToLevelUp", 100f);

            CaptainSkillsData = Build.Asset<CaptainSkillsData>("CaptainSkillsData");
            // Makes one skill per enum value between None and COUNT, both left out. For
            // Crew_Fitness_Bonus the ink key is "crew_fitness_bonus" and the description "Captain
            // skill: Crew Fitness Bonus.".
            for (var id = CaptainSkillID.None + 1; id < CaptainSkillID.COUNT; id++)
            {
                var skill = new CaptainSkillParams(id)
                    .Set("_inkKey", id.ToString().ToLowerInvariant())
                    .Set("_description", $"Captain skill: {id.ToString().Replace('_', ' ')}.")
                    .Set("_cost", (byte)1)
                    .Set("_icon", art);
                CaptainSkillsData.CaptainSkills.Add(skill);
            }

            // Each pair is source then target: Crew_Fitness_Bonus has four children, and each
            // other skill here hangs under exactly one parent.
            var tree = new (CaptainSkillID, CaptainSkillID)[]
            {
                (CaptainSkillID.Crew_Fitness_Bonus, CaptainSkillID.Crew_Combat_Bonus),
                (CaptainSkillID.Crew_Fitness_Bonus, CaptainSkillID.Crew_Perception_Bonus),
                (CaptainSkillID.Crew_Fitness_Bonus, CaptainSkillID.Ship_Speed_Boost),
                (CaptainSkillID.Crew_Fitness_Bonus, CaptainSkillID.Crew_Limit_Bonus),
                (CaptainSkillID.Crew_Combat_Bonus, CaptainSkillID.BetterOrder_FastReloading),
                (CaptainSkillID.BetterOrder_FastReloading, CaptainSkillID.BetterOrder_MakeEveryShotCount),
                (CaptainSkillID.BetterOrder_FastReloading, CaptainSkillID.DamageBonus_RoundShot),
                (CaptainSkillID.Crew_Combat_Bonus, CaptainSkillID.Expedition_Combat_Bonus_Sniff),
                (CaptainSkillID.Expedition_Combat_Bonus_Sniff, CaptainSkillID.Expedition_Combat_Reload_Fasta),
                (CaptainSkillID.Crew_Perception_Bonus, CaptainSkillID.Expedition_Bargain_Bonus),
                (CaptainSkillID.Expedition_Bargain_Bonus, CaptainSkillID.Expedition_Diplomacy_Bonus),
                (CaptainSkillID.Expedition_Diplomacy_Bonus, CaptainSkillID.EncounterBoolBonus),
                (CaptainSkillID.Crew_Perception_Bonus, CaptainSkillID.Decrease_Shoals_Damage),
                (CaptainSkillID.Decrease_Shoals_Damage, CaptainSkillID.Decrease_Headwind_Penalty),
                (CaptainSkillID.Decrease_Headwind_Penalty, CaptainSkillID.Decrease_Hunters_Level),
                (CaptainSkillID.Ship_Speed_Boost, CaptainSkillID.BetterOrder_Maneuver),
                (CaptainSkillID.Ship_Speed_Boost, CaptainSkillID.Hull_Bonus),
                (CaptainSkillID.Hull_Bonus, CaptainSkillID.Repair_Efficiency_Bonus),
            };
            foreach (var (source, target) in tree)
                CaptainSkillsData.Connections.Add(new CaptainSkillConnection(null).Set("_source", source).Set("_target", target));

            // The tree's root is the only skill received at the start; every skill costs 1 point.
            CaptainSkillsPreset = Build.Asset<CaptainSkillsPreset>("CaptainSkillsPreset")
                .Set("_receivedSkillsOnStart", new List<CaptainSkillID> { CaptainSkillID.Crew_Fitness_Bonus });
        }

        private void CreateWorldLootAndPrices()
        {
            // The log entry gives 3 planks; each barrel or chest entry holds a chance of 0.5 and a
            // min-max amount, such as water from 3 to 6.
            LootData = Build.Asset<LootData>("LootData")
                .Set("_logID", InteractableObjectID.Plank)
                .Set("_logAmount", 3)
                .Set("_resourcesInBarrel", new List<POILootResourceData>
                {
                    WorldLoot(InteractableObjectID.Water, 0.5f, new Vector2Int(3, 6)),
                    WorldLoot(InteractableObjectID.Biscuit, 0.5f, new Vector2Int(2, 5)),
                })
                .Set("_resourcesInChest", new List<POILootResourceData>
                {
                    WorldLoot(InteractableObjectID.CaptainJournalExp, 0.5f, new Vector2Int(20, 40)),
                    WorldLoot(InteractableObjectID.Medicine, 0.5f, new Vector2Int(1, 3)),
                });

            // Six resources get a listed price, and DefaultPrice holds 20 beside them.
            PricesCollection = Build.Asset<PricesCollection>("PricesCollection")
                .Set("_resourcesPrices", new List<ResourcePrice>
                {
                    WorldPrice(InteractableObjectID.Water, 2), WorldPrice(InteractableObjectID.Biscuit, 4),
                    WorldPrice(InteractableObjectID.Medicine, 30), WorldPrice(InteractableObjectID.Plank, 10),
                    WorldPrice(InteractableObjectID.RoundShot, 5), WorldPrice(InteractableObjectID.Rum, 15),
                });
            PricesCollection.DefaultPrice = 20;
        }

        private static POILootResourceData WorldLoot(InteractableObjectID id, float chance, Vector2Int amount) =>
            new POILootResourceData().Set("_resourceID", id).Set("_chance", chance).Set("_amountMinMax", amount);

        private static ResourcePrice WorldPrice(InteractableObjectID id, int price) =>
            new ResourcePrice().Set("_resourceType", id).Set("_price", price);
    }
}
