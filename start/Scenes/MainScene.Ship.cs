/*
 * Assembles ships out of bare GameObjects and components whose serialized fields are filled by
 * name. BuildShip makes what every ship shares: a refs root at the origin with ShipRoot and
 * XZRotatableRoot beneath it, crew systems, deck grid, body, props, sails, workplaces, buoyancy,
 * targets, portrait corner and sailor prefabs. It returns the pieces that later steps hook into,
 * and NpcShipPrefab reuses it along with BuildGuns and Seal. BuildPlayerShip adds the player's
 * systems, motor, guns, cargo and camera on an inactive root before switching it on. BuildShip
 * stores the asset set in _shipAssets, which Point reads, so points can only be made after it.
 */
using System.Collections.Generic;
using System.Linq;
using CameraControl;
using CaptainExp;
using Combat.Naval;
using CYNOVIA;
using EldaTro;
using Initializers;
using Interactables;
using POILoot;
using Rations;
using Sailors;
using Ship;
using Ship.Buoyancy;
using ShipPartsHiding;
using ShipResources;
using ShipShooting;
using Skills;
using Stats;
using Tasks;
using Tasks.SubTasks;
using TMPro;
using Traits;
using UnityEngine;
using WorkingMode;
using Workplaces;

namespace Start
{
    // The player's ship as its prefab holds it: the refs root with the ship's systems, the moving hull with its deck
    // grid, workplaces and interactable points, the sails, guns, buoyancy and camera, and the sailor prefabs.
    public static partial class MainScene
    {
        /// <summary>
        /// Height of the deck above XZRotatableRoot. The grid, sailors root, props, workplaces and
        /// portrait studio all stand at it, so changing it moves them together.
        /// </summary>
        private const float DeckY = 1f;

        /// <summary>
        /// Set at the start of each BuildShip call and read by Point when it looks up interactable
        /// data. It holds the assets of the last ship built.
        /// </summary>
        private static GameData.ShipPrefabAssets _shipAssets;

        static partial void BuildPlayerShip(GameData data)
        {
            GameData.ShipPrefabAssets assets = data.ShipAssets;

            GameObject root = Start.Build.Object("PlayerShip");
            // Kept inactive until every component below has its fields, so Awake and OnEnable run
            // on the whole ship only once everything is wired.
            root.SetActive(false);
            ShipParts ship = BuildShip<PlayerShipRefs>(root, data);
            Transform shipRoot = ship.ShipRoot, xzRoot = ship.XZRoot;
            root.AddComponent<PlayerShipInitializer>();
            AddShipSystems(root, data);
            // The body is a sibling of ShipRoot rather than under it, so it is given its own
            // pointer to the refs.
            ship.Body.AddComponent<ShipRefForTrigger>().Set("_shipRefs", ship.Refs);

            // Must follow BuildShip, because the motor looks up ShipBody by name under the refs
            // root.
            BuildMotor(shipRoot, data);
            shipRoot.gameObject.AddComponent<PlayerShipFlagSetter>().Set("_flagRenderers", new Renderer[] { ship.Flag.GetComponent<MeshRenderer>() });
            // Finds CabinRoof by name under xzRoot, which BuildDeckProps made. BuildCamera later
            // reads this hider from shipRoot, so the hider must exist before the camera is built.
            // No grids are marked as inside the ship.
            shipRoot.gameObject.AddComponent<ShipPartsHider>()
                .Set("_partsToHide", new Renderer[] { xzRoot.Find("CabinRoof").GetComponent<MeshRenderer>() })
                .Set("_gridsInsideShip", new GridID[0]);
            // BuildGuns returns the added PlayerShipCannons, so the fire-command audio source can
            // be chained onto it.
            BuildGuns<PlayerShipCannons>(shipRoot, data, ship.Workplaces).Set("_audioFireCommand", shipRoot.gameObject.AddComponent<AudioSource>());
            // Defaults to round shot against the hull stat. The ammo sprite comes from the first
            // CannonAmmo entry, so that list must hold at least one.
            shipRoot.gameObject.AddComponent<PlayerShipShootingController>()
                .Set("_shipTargetsInfo", data.ShipTargetsInfo).Set("_ammoTypesSO", assets.CannonAmmo)
                .Set("_systemToAttack", StatID.ShipHull).Set("_ammoTypeToAttack", InteractableObjectID.RoundShot)
                .Set("_ammoSprite", assets.CannonAmmo.CannonAmmo[0].AmmoSprite);
            BuildCargo(root, xzRoot);
            // The MainCamera tag makes this the camera Unity returns from Camera.main.
            Camera camera = BuildCamera(root, shipRoot, xzRoot, assets);
            camera.tag = "MainCamera";
            root.SetActive(true);

            // The scene's entry point looks at the world through the ship's camera.
            Object.FindObjectOfType<Game.SceneEntryPoint>(true)?.Set("_camera", camera);
        }

        // What the player's ship and the NPC ships have alike.
        private class ShipParts
        {
            /// <summary>
            /// The refs component added to the root, typed as the base class so both player and NPC
            /// refs fit.
            /// </summary>
            public ShipRefs Refs;
            /// <summary>
            /// ShipRoot carries the ship's position and XZRoot sits beneath it with the deck. Flag
            /// is the flag prop that BuildPlayerShip hands to the flag setter.
            /// </summary>
            public Transform ShipRoot, XZRoot, Flag;
            public GameObject Body;
            /// <summary>
            /// Every workplace built on deck, keyed by ID. BuildGuns reads the six cannon entries
            /// from it.
            /// </summary>
            public Dictionary<WorkplaceID, Workplace> Workplaces;
        }

        // A ship on its refs root: the roots the refs name, the crew's systems, the deck with its props, sails and
        // workplaces, the physics body, buoyancy, the targets enemy gunners aim at and the crew's prefabs.
        private static ShipParts BuildShip<TRefs>(GameObject root, GameData data) where TRefs : ShipRefs
        {
            // Also stores the assets statically before any Point call below, since Point has no
            // assets parameter.
            GameData.ShipPrefabAssets assets = _shipAssets = data.ShipAssets;

            // The refs root stays at the origin; ShipRoot is moved by the motor after the physics body ShipBody.
            Transform shipRoot = Start.Build.Object("ShipRoot", root.transform).transform;
            Transform eventsRoot = Start.Build.Object("EventsWorldRoot", shipRoot).transform;
            // The deck, props, sails, workplaces, camera anchors and portrait studio all hang
            // here.
            Transform xzRoot = Start.Build.Object("XZRotatableRoot", shipRoot).transform;
            // Raised to deck height so that sailors spawned under it stand on the grid's plane.
            Transform sailorsRoot = Start.Build.Object("Sailors", xzRoot).transform;
            sailorsRoot.localPosition = new Vector3(0f, DeckY, 0f);
            var entityName = Start.Build.Add<TextMeshPro>("EntityName", shipRoot);
            entityName.transform.localPosition = new Vector3(0f, 12f, 0f);

            // Set returns the component, so the refs' root fields are chained on in one
            // expression.
            var refs = root.AddComponent<TRefs>()
                .Set("_entityTransform", shipRoot).Set("_eventsWorldRoot", eventsRoot).Set("_xzRotatableRoot", xzRoot)
                .Set("_sailorsRoot", sailorsRoot).Set("_entityName", entityName);
            AddCrewSystems(root, assets);

            // Order matters here. BuildSails must run before BuildWorkplaces, whose riggers take
            // the sail groups, and BuildDeckProps must make CabinRoof before BuildPlayerShip looks
            // it up.
            BuildDeck(xzRoot, assets);
            // The body goes under the refs root, not ShipRoot, so it is a sibling of the transform
            // the motor moves.
            GameObject body = BuildBody(root);
            Transform flag = BuildDeckProps(xzRoot);
            var sailsGroups = BuildSails(xzRoot);
            var workplaces = BuildWorkplaces(xzRoot, assets, sailsGroups);
            BuildBuoyancy(shipRoot);
            BuildTargets(shipRoot);
            BuildPortraitStudio(root, xzRoot);
            BuildSailors(root, data);
            return new ShipParts { Refs = refs, ShipRoot = shipRoot, XZRoot = xzRoot, Flag = flag, Body = body, Workplaces = workplaces };
        }

        // The systems every ship's refs find among its children: registries, tasks, crew, cargo, equipment, pathfinding.
        private static void AddCrewSystems(GameObject root, GameData.ShipPrefabAssets assets)
        {
            root.AddComponent<InteractableObjectsRegistry>();
            root.AddComponent<WorkplacesRegistry>();
            root.AddComponent<WorkersRegistry>();
            root.AddComponent<TaskManager>();
            // The three task IDs this assigner is given as personal tasks.
            root.AddComponent<PersonalTaskAssigner>().Set("_personalTasksID", new[] { TaskID.IdleStand, TaskID.Eat, TaskID.KillYourself });
            root.AddComponent<TasksForLoafersCreator>();
            root.AddComponent<SailorStatsRegistry>();
            root.AddComponent<SailorStatsModifier>().Set("_workplacesExpData", assets.WorkplacesExp);
            root.AddComponent<EntityEquipment>();
            root.AddComponent<EntityEquipmentEffectsApplier>();
            root.AddComponent<ShipResourcesHolder>();
            root.AddComponent<CombatWorkplacesController>();
            root.AddComponent<PathfindingManager>();
            root.AddComponent<PathfindingMultithreading>();
            root.AddComponent<SailorsAnimationsHolder>().Animations = assets.SailorAnimations;
        }

        // The player ship's own systems: traits, captain, working modes, rations, loot, orders, stats, the world's parts.
        private static void AddShipSystems(GameObject root, GameData data)
        {
            GameData.ShipPrefabAssets assets = data.ShipAssets;
            root.AddComponent<SailorsTraitsModifier>();
            root.AddComponent<CaptainExp.CaptainExp>();
            root.AddComponent<WorkingModeOnShip>();
            root.AddComponent<RationOnShip>();
            root.AddComponent<LootSelector>();
            root.AddComponent<PlayerCombatOrders>().Set("_combatAbilitiesHolder", assets.CombatOrders);
            // The stats asset is cast to EntityStatsParams, the type the field is set as.
            root.AddComponent<PlayerShipStats>().Set("_shipStatsParams", (EntityStatsParams)assets.ShipStats);
            root.AddComponent<PlayerShipStatsModifier>();
            AddWorldPartsToPlayerShip(data, root.transform);
            root.AddComponent<ShipInteractor>();
        }

        // The main deck: a 6 x 16 grid of 1 m walkable nodes at deck height.
        private static void BuildDeck(Transform xzRoot, GameData.ShipPrefabAssets assets)
        {
            // 6 nodes across by 16 along, 96 in all, each 1 unit square.
            const int width = 6, length = 16;
            var grid = Start.Build.Add<ShipGrid>("MainDeck", xzRoot);
            // Centres the nodes on xzRoot. With width 6 the x offset is -(6 - 1) / 2 = -2.5, so
            // nodes sit from x -2.5 to 2.5. With length 16 the z offset is -7.5, giving z -7.5 to
            // 7.5.
            grid.transform.localPosition = new Vector3(-(width - 1) / 2f, DeckY, -(length - 1) / 2f);
            var nodes = new Node[width * length];
            for (int x = 0; x < width; x++)
                for (int z = 0; z < length; z++)
                    nodes[x * length + z] = new Node { LocalAtGridPosition = new Vector3(x, 0f, z), NodeState = NodeStateID.Enabled, XGridID = x, ZGridID = z };
            // The node counts and grid size reuse width and length, so changing the constants
            // keeps the array and the counts in step.
            grid.Set("_gridID", GridID.MainDeck).Set("_movementType", assets.DeckMovement)
                .Set("_gridSize", new Vector3(width, 1f, length)).Set("_cellSize", 1f).Set("_nodes", nodes)
                .Set("_xNodesCount", width).Set("_zNodesCount", length);
        }

        // The physics body that the motor pushes; its collider is the one world triggers see.
        private static GameObject BuildBody(GameObject root)
        {
            GameObject body = Start.Build.Object("ShipBody", root.transform);
            var rigidbody = body.AddComponent<Rigidbody>();
            // A 1000 kg body that ignores gravity. Y position and all rotation are frozen, so
            // physics only slides it across the horizontal plane.
            rigidbody.mass = 1000f;
            rigidbody.useGravity = false;
            rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            // A capsule along Z (direction 2), 16 long and 6 wide from its radius of 3, matching
            // the 6 x 16 deck grid.
            var collider = body.AddComponent<CapsuleCollider>();
            collider.radius = 3f;
            collider.height = 16f;
            collider.direction = 2;
            body.AddComponent<ShipCollisionChecker>();
            return body;
        }

        private static void BuildMotor(Transform shipRoot, GameData data)
        {
            GameObject ship = shipRoot.gameObject;
            ship.AddComponent<PlayerRudder>().Set("_rotateSpeed", 1f).Set("_maxTurnBackSpeed", 2f);
            ship.AddComponent<PlayerShipSails>().Set("_defaultPlayerShipSailsParams", data.ShipAssets.Sails)
                .Set("_badSailColor", new Color(0.5f, 0.4f, 0.3f));
            // The motor's Rigidbody is found as ShipBody under ShipRoot's parent, the refs root,
            // where BuildBody put it. Renaming either breaks the lookup.
            ship.AddComponent<PlayerShipMotor>().Set("_rigidbody", shipRoot.parent.Find("ShipBody").GetComponent<Rigidbody>())
                .Set("_stepMagnitude", 10f);
        }

        // Masts, cabin, flag, idle points, the mess table and the food shelf.
        private static Transform BuildDeckProps(Transform xzRoot)
        {
            // The hull sits at xzRoot's origin. The cabin roof must keep the name CabinRoof
            // because the player ship's part hider finds it by that name.
            Prop("Hull", xzRoot, Vector3.zero);
            Prop("CabinRoof", xzRoot, new Vector3(0f, 3f, -6f));
            Prop("ForeMast", xzRoot, new Vector3(0f, DeckY, 4f));
            Prop("MainMast", xzRoot, new Vector3(0f, DeckY, 0f));
            // The pole stands 14 up. The flag prop sits at the pole's origin and the Flag
            // component on the pole points at it; that prop is what this method returns.
            Transform flagRoot = Start.Build.Object("FlagPole", xzRoot).transform;
            flagRoot.localPosition = new Vector3(0f, 14f, 0f);
            Transform flag = Prop("Flag", flagRoot, Vector3.zero);
            flagRoot.gameObject.AddComponent<Flag>().Set("_flagRoot", flag);

            // Each point's last argument is the key into the assets' interactable data. The food
            // shelf is a TakeFoodPoint, and the mess table reuses the idle point type with its own
            // key.
            Point<IdlePointFloorWall>("IdlePoint_Quarterdeck", xzRoot, new Vector3(0f, DeckY, -4f), "IdlePoint");
            Point<IdlePointFloorWall>("IdlePoint_Rail", xzRoot, new Vector3(-2f, DeckY, 2f), "IdlePoint");
            Point<IdlePointFloorWall>("IdlePoint_Bow", xzRoot, new Vector3(1f, DeckY, 6f), "IdlePoint");
            Point<IdlePointFloorWall>("IdlePoint_Mast", xzRoot, new Vector3(1f, DeckY, 0f), "IdlePoint");
            Point<TakeFoodPoint>("FoodShelf", xzRoot, new Vector3(-2f, DeckY, -5f), "FoodShelf");
            Point<IdlePointFloorWall>("MessTable", xzRoot, new Vector3(-1f, DeckY, -5f), "MessTable");
            return flag;
        }

        // The sails the riggers set: the lower sails and the bowsprit with the first state, the top sails and mizzen with the second.
        private static SailsGroup[] BuildSails(Transform xzRoot)
        {
            // Makes one sail with a renderer and an Animator. It also makes a separate rolled sail
            // 2 units higher, as a sibling under xzRoot, and the wrapper ties both to the sail's
            // index.
            SailWrapper Sail(int index, string name, Vector3 position)
            {
                GameObject sail = Start.Build.Object("Sail_" + name, xzRoot);
                sail.transform.localPosition = position;
                AddRenderer(sail);
                var animator = sail.AddComponent<Animator>();
                GameObject rolled = Start.Build.Object("Sail_" + name + "_Rolled", xzRoot);
                rolled.transform.localPosition = position + Vector3.up * 2f;
                AddRenderer(rolled);
                return new SailWrapper().Set("_sailIndex", index).Set("_animator", animator).Set("_rolledSail", rolled);
            }

            // Indices are spread across the groups: the first state holds 0, 1 and 3 and the
            // second holds 2, 4 and 5, so each index from 0 to 5 appears once.
            return new[]
            {
                new SailsGroup().Set("_sailsRaisedStateID", SailsRaisedStateID.First).Set("_sails", new[]
                {
                    Sail(0, "Bowsprit", new Vector3(0f, 4f, 8f)), Sail(1, "ForeLow", new Vector3(0f, 5f, 4f)), Sail(3, "MainLow", new Vector3(0f, 5f, 0f)),
                }),
                new SailsGroup().Set("_sailsRaisedStateID", SailsRaisedStateID.Second).Set("_sails", new[]
                {
                    Sail(2, "ForeTop", new Vector3(0f, 9f, 4f)), Sail(4, "MainTop", new Vector3(0f, 10f, 0f)), Sail(5, "Mizzen", new Vector3(0f, 6f, -5f)),
                }),
            };
        }

        // The workplaces on deck, each with its params, stand-by points and the points its tasks are done at.
        private static Dictionary<WorkplaceID, Workplace> BuildWorkplaces(Transform xzRoot, GameData.ShipPrefabAssets assets, SailsGroup[] sailsGroups)
        {
            var result = new Dictionary<WorkplaceID, Workplace>();

            // Builds a workplace named after its ID at a deck position and yaw, moves its
            // interactable points under it and adds numbered stand-by points. It reads its params
            // from assets.Workplaces by ID and records it in result, where a repeated ID replaces
            // the earlier entry.
            T Place<T>(WorkplaceID id, Vector3 position, float yaw, InteractableObject[] points, params Vector3[] standBy) where T : Workplace
            {
                var workplace = Start.Build.Add<T>(id.ToString(), xzRoot);
                workplace.transform.localPosition = position;
                workplace.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
                // SetParent with worldPositionStays false keeps each point's local position, so
                // positions given to At become offsets from the workplace. For example, the wheel
                // at (0, 0, -0.8) under the helm at (0, 1, -6) ends up at (0, 1, -6.8) on xzRoot.
                foreach (InteractableObject point in points)
                    point.transform.SetParent(workplace.transform, false);
                var standByPoints = new List<WorkplaceStandByPoint>();
                // Stand-by points are named StandBy_1, StandBy_2 and so on. A cannon's use the
                // CannonStandBy data key and all others use StandBy.
                for (int i = 0; i < standBy.Length; i++)
                    standByPoints.Add(Point<WorkplaceStandByPoint>($"StandBy_{i + 1}", workplace.transform, standBy[i],
                        workplace is Cannon ? "CannonStandBy" : "StandBy"));
                workplace.Set("_workplaceParams", assets.Workplaces[id]).Set("_interactables", points)
                    .Set("_workplaceStandByPoints", standByPoints.ToArray());
                result[id] = workplace;
                return workplace;
            }

            // Creates an interactable under xzRoot for Place to adopt, so its position is read as
            // an offset from the workplace it goes to.
            InteractableObject At<T>(string name, Vector3 position, string data) where T : InteractableObject =>
                Point<T>(name, xzRoot, position, data);

            // At returns the base type, so the wheel is cast back to SteeringWheel for the helm's
            // field.
            var wheel = (SteeringWheel)At<SteeringWheel>("SteeringWheel", new Vector3(0f, 0f, -0.8f), "SteeringWheel");
            var helm = Place<SteeringWheelControlling>(WorkplaceID.SteeringWheelControlling, new Vector3(0f, DeckY, -6f), 0f, new[] { wheel }, new Vector3(1f, 0f, -1f));
            // Set returns the helm, so its HelmAnimator is assigned in the same expression to a
            // new animator child named HelmWheel.
            helm.Set("_steeringWheel", wheel).HelmAnimator = Start.Build.Add<Animator>("HelmWheel", helm.transform);

            // Two paddle points and a stand-by point on each side. Set gives the riggers the sail
            // groups that BuildSails made.
            Place<Riggers>(WorkplaceID.Riggers, new Vector3(0f, DeckY, 2f), 0f,
                    new[] { At<PaddlePoint>("Paddle_MainLow", new Vector3(-1f, 0f, -2f), "Paddle"), At<PaddlePoint>("Paddle_ForeLow", new Vector3(1f, 0f, 2f), "Paddle") },
                    new Vector3(-2f, 0f, 0f), new Vector3(2f, 0f, 0f))
                .Set("_sailsGroups", sailsGroups);

            // Each supply spot is a WorkplaceStandByPoint with its own data key, placed around the
            // workplace origin with one stand-by point beside them.
            Place<Kitchen>(WorkplaceID.Kitchen, new Vector3(-1.5f, DeckY, -3f), 0f,
                new[] { At<WorkplaceStandByPoint>("Stove", Vector3.zero, "Stove"), At<WorkplaceStandByPoint>("FishBarrel", new Vector3(-1f, 0f, 0.5f), "FishBarrel"),
                    At<WorkplaceStandByPoint>("MeatBarrel", new Vector3(-1f, 0f, -0.5f), "MeatBarrel") },
                new Vector3(1f, 0f, 0f));
            Place<BlacksmithStation>(WorkplaceID.BlacksmithStation, new Vector3(1.5f, DeckY, -3f), 0f,
                new[] { At<WorkplaceStandByPoint>("Anvil", Vector3.zero, "Anvil"), At<WorkplaceStandByPoint>("IronCrate", new Vector3(1f, 0f, 0.5f), "IronCrate") },
                new Vector3(-1f, 0f, -0.5f));
            Place<Carpentry>(WorkplaceID.Carpentry, new Vector3(1.5f, DeckY, 3.5f), 0f,
                new[] { At<WorkplaceStandByPoint>("HullPatch", new Vector3(1f, 0f, 0f), "HullPatch"), At<WorkplaceStandByPoint>("PlankStack", new Vector3(0f, 0f, 0.5f), "PlankStack") },
                new Vector3(0f, 0f, -0.5f));
            var maintenance = Place<ShipMaintanance>(WorkplaceID.ShipMaintenance, new Vector3(-1.5f, DeckY, 3.5f), 0f,
                new[] { At<WorkplaceStandByPoint>("ShantyPlace", Vector3.zero, "ShantyPlace") }, new Vector3(0f, 0f, -1f));
            // The capstan prop sits 1 ahead of the maintenance workplace and becomes its rotatable
            // root.
            Transform capstan = Prop("Capstan", maintenance.transform, new Vector3(0f, 0f, 1f));
            // No anchor, mop or chain objects are given, only the capstan and a Y angle pair of 0
            // and 180.
            maintenance.Set("_anchorObjects", new AnchorObject[0]).Set("_mopTheDeckPoints", new MopTheDeckPoint[0])
                .Set("_chains", new CabestanChainMovement[0]).Set("_rotatableRoot", capstan).Set("yAngleDropRaise", new Vector2(0f, 180f));
            // A bed for each sailor of the crew: every sailor no longer fit is admitted.
            Place<Infirmary>(WorkplaceID.Infirmary, new Vector3(-1.5f, DeckY, 6f), 0f, new InteractableObject[0],
                new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f), new Vector3(0f, 0f, -1f), new Vector3(1f, 0f, -1f));
            Place<Marines>(WorkplaceID.Marines, new Vector3(1f, DeckY, 6.5f), 0f, new InteractableObject[0],
                new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(-1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f));

            // Side is -1 for the left guns and 1 for the right. The left guns stand at x -2.4 with
            // yaw -90 and the right ones at x 2.4 with yaw 90, so each faces outboard, at z -3, -1
            // and 1.
            foreach ((WorkplaceID id, float side, float z) in Guns)
            {
                var cannon = Place<Cannon>(id, new Vector3(2.4f * side, DeckY, z), 90f * side,
                    new[] { At<WorkplaceStandByPoint>("GunPlace", new Vector3(0f, 0f, -1f), "Cannon") }, new Vector3(1f, 0f, -1.5f));
                // The muzzle is 0.5 up and 0.5 along the cannon's own forward, which the yaw turns
                // outboard. The shoot point, its sound and its smoke all live on it.
                Transform muzzle = Start.Build.Object("Muzzle", cannon.transform).transform;
                muzzle.localPosition = new Vector3(0f, 0.5f, 0.5f);
                cannon.Set("_cannonShootPoint", muzzle).Set("_audioShoot", muzzle.gameObject.AddComponent<AudioSource>())
                    .Set("_psSmoke", muzzle.gameObject.AddComponent<ParticleSystem>());
            }
            return result;
        }

        // The guns on deck, three a side: their workplaces, sides and places along the deck.
        private static readonly (WorkplaceID Id, float Side, float Z)[] Guns =
        {
            (WorkplaceID.CannonLeft1, -1f, -3f), (WorkplaceID.CannonLeft2, -1f, -1f), (WorkplaceID.CannonLeft3, -1f, 1f),
            (WorkplaceID.CannonRight1, 1f, -3f), (WorkplaceID.CannonRight2, 1f, -1f), (WorkplaceID.CannonRight3, 1f, 1f),
        };

        // The broadside guns: a battery a side, each with its three guns, and the ammunition they fire.
        private static T BuildGuns<T>(Transform shipRoot, GameData data, Dictionary<WorkplaceID, Workplace> workplaces) where T : ShipCannons
        {
            // Builds one side's battery, where gun i of the list gets equipment slot firstSlot +
            // i: the left guns take slots 0 to 2 and the right 3 to 5. Each ID's entry in
            // workplaces must be a Cannon for the cast, which BuildWorkplaces makes for all six
            // gun IDs.
            CannonsBattery Battery(CannonBatteryShipSideID side, int firstSlot, params WorkplaceID[] guns) =>
                new CannonsBattery().Set("_cannonBatteryShipSide", side).Set("_shipCannons", guns.Select((gun, i) =>
                    new ShipCannon().Set("_cannonWorkplace", (Cannon)workplaces[gun]).Set("_equipmentSlotID", firstSlot + i)).ToArray());

            // Generic so the player ship adds PlayerShipCannons and NPC ships add ShipCannons. The
            // added component is returned for further Set calls.
            return shipRoot.gameObject.AddComponent<T>()
                .Set("_shipTransform", shipRoot).Set("_shipCannonsParams", data.ShipAssets.CannonsParams)
                .Set("_cannonsBatteries", new List<CannonsBattery>
                {
                    Battery(CannonBatteryShipSideID.Left, 0, WorkplaceID.CannonLeft1, WorkplaceID.CannonLeft2, WorkplaceID.CannonLeft3),
                    Battery(CannonBatteryShipSideID.Right, 3, WorkplaceID.CannonRight1, WorkplaceID.CannonRight2, WorkplaceID.CannonRight3),
                })
                .Set("_cannonAmmo", data.ShipAssets.CannonAmmo);
        }

        // Buoyancy: water sampled at the bow, stern, sides and middle; pitch, roll and height follow it.
        private static void BuildBuoyancy(Transform shipRoot)
        {
            GameObject buoyancy = Start.Build.Object("Buoyancy", shipRoot);
            Quadrant Quadrant(QuadrantType type, Vector3 offset) =>
                new Quadrant().Set("_quadrantType", type).Set("_gizmoColor", new Color(0f, 1f, 1f)).Set("_localOffsets", new[] { offset });
            // Bow and stern at z 7 and -7, sides at x 2.5 and -2.5, and one at the centre, all
            // inside the 16 x 6 hull.
            buoyancy.AddComponent<FloatingData>().Set("_quadrants", new[]
            {
                Quadrant(QuadrantType.N, new Vector3(0f, 0f, 7f)), Quadrant(QuadrantType.S, new Vector3(0f, 0f, -7f)),
                Quadrant(QuadrantType.E, new Vector3(2.5f, 0f, 0f)), Quadrant(QuadrantType.W, new Vector3(-2.5f, 0f, 0f)),
                Quadrant(QuadrantType.Center, Vector3.zero),
            });
            var pitch = buoyancy.AddComponent<Pitch>();
            var roll = buoyancy.AddComponent<Roll>();
            var verticality = buoyancy.AddComponent<Verticality>();
            // Pitch gets a boat dimension of 16, the hull's length, and roll gets 5.
            foreach (RollPitchBase behaviour in new RollPitchBase[] { pitch, roll })
                behaviour.Set("_settings", Settings(behaviour == pitch ? 16f : 5f));
            buoyancy.AddComponent<FloatingBody>().Set("_pitch", pitch).Set("_roll", roll).Set("_verticality", verticality);
        }

        private static object Settings(float boatDimension)
        {
            // Settings is a non-public type nested in RollPitchBase, so it is reached through
            // reflection.
            System.Type type = typeof(RollPitchBase).GetNestedType("Settings", System.Reflection.BindingFlags.NonPublic);
            // Activator.CreateInstance returns a boxed copy if Settings is a struct. Setting
            // fields through FieldInfo changes that box, so the returned object carries both
            // values either way.
            object settings = System.Activator.CreateInstance(type);
            // GetField without binding flags finds only public instance fields, so Equilibrium and
            // BoatDimension must be public. Equilibrium is 0.5 for both behaviours.
            type.GetField("Equilibrium").SetValue(settings, 0.5f);
            type.GetField("BoatDimension").SetValue(settings, boatDimension);
            return settings;
        }

        // What enemy gunners aim at, and the boxes their shots hit: the hull, the guns and the sails.
        private static void BuildTargets(Transform shipRoot)
        {
            ShipTarget Target(string name, ShipTargetTagsID tags, Vector3 position, Vector3 size)
            {
                // The target ID is derived from its tags by GameData.ShipTargetIDOf, and the
                // object goes on the ship-target layer.
                var target = Start.Build.Add<ShipTarget>(name, shipRoot).Set("_shipTargetID", GameData.ShipTargetIDOf(tags)).Set("_shipTargetTagsID", tags);
                target.transform.localPosition = position;
                target.gameObject.layer = GameData.ShipTargetLayer;
                var box = target.gameObject.AddComponent<BoxCollider>();
                // A trigger, so it reports overlaps without blocking anything physically.
                box.isTrigger = true;
                box.size = size;
                return target;
            }

            // The hull box spans y -1 to 3 and z -8 to 8. The guns box spans z -5 to 3. The sails
            // box rises from y 3 to 11 over z -5 to 7.
            shipRoot.gameObject.AddComponent<ShipTargetsCollection>().Set("_shipTargets", new[]
            {
                Target("Target_Hull", ShipTargetTagsID.Hull, new Vector3(0f, 1f, 0f), new Vector3(6f, 4f, 16f)),
                Target("Target_Guns", ShipTargetTagsID.Guns, new Vector3(0f, 1.5f, -1f), new Vector3(6f, 2f, 8f)),
                Target("Target_Sails", ShipTargetTagsID.Sails, new Vector3(0f, 7f, 1f), new Vector3(6f, 8f, 12f)),
            });
        }

        // Crates and balls on deck that show how much cargo the ship holds.
        private static void BuildCargo(GameObject root, Transform xzRoot)
        {
            // Puts the visualiser on the refs root and three props under xzRoot, 0.6 apart along
            // z, so the props ride on the deck. perObject is passed as the amount per object.
            void Visualiser(InteractableObjectID resource, Vector3 position, int perObject)
            {
                var visualiser = Start.Build.Add<ShipResourceVisualiser>("Cargo_" + resource, root.transform);
                var objects = new GameObject[3];
                for (int i = 0; i < objects.Length; i++)
                    objects[i] = Prop($"Cargo_{resource}_{i + 1}", xzRoot, position + new Vector3(0f, 0f, 0.6f * i)).gameObject;
                visualiser.Set("_resourceType", resource).Set("_amountPerObject", perObject).Set("_cargoObjects", objects);
            }

            // Round shot sits at x -2, z -2, -1.4 and -0.8. Planks sit at x 2, z 4.5, 5.1 and 5.7.
            // Both use 10 per object.
            Visualiser(InteractableObjectID.RoundShot, new Vector3(-2f, DeckY, -2f), 10);
            Visualiser(InteractableObjectID.Plank, new Vector3(2f, DeckY, 4.5f), 10);
        }

        // The ship's camera rig: the manoeuvre and free look points and the rails along the deck.
        private static Camera BuildCamera(GameObject root, Transform shipRoot, Transform xzRoot, GameData.ShipPrefabAssets assets)
        {
            // The world parent sits on the refs root, which stays at the origin, while the rig
            // rides on ShipRoot.
            Transform worldParent = Start.Build.Object("CameraWorldParent", root.transform).transform;
            Transform rig = Start.Build.Object("CameraRig", shipRoot).transform;
            var camera = Start.Build.Add<Camera>("Main Camera", rig);
            camera.fieldOfView = 50f;
            camera.farClipPlane = 5000f;

            // Anchors hang under xzRoot, so the camera points follow the deck's transform.
            Transform Anchor(string name, Vector3 position, Vector3 euler)
            {
                Transform t = Start.Build.Object(name, xzRoot).transform;
                t.localPosition = position;
                t.localEulerAngles = euler;
                return t;
            }

            // Each camera point gets its settings asset and anchor, with empty renderer and
            // collider lists to hide.
            CameraPoint Point(string name, CameraPointSettings settings, Transform anchor) =>
                new CameraPoint { DisplayName = name, Settings = settings }
                    .Set("_transformPoint", anchor).Set("_renderersToHide", new Renderer[0]).Set("_collidersToHide", new Collider[0]);

            // The manoeuvre anchor is 10 above the deck origin, pitched 25 down. The free look
            // anchor is 3 up and 2 aft, pitched 15 down.
            Transform maneuver = Anchor("CameraPoint_Maneuver", new Vector3(0f, 10f, 0f), new Vector3(25f, 0f, 0f));
            Transform freeLook = Anchor("CameraPoint_FreeLook", new Vector3(0f, 3f, -2f), new Vector3(15f, 0f, 0f));
            // Two rails, the deck's and the masts' (Up and Down switch them): the free look keeps to the rail's pitch.
            CameraVerticalRails Rail(string name, float y, float minPitch, float maxPitch) =>
                new CameraVerticalRails
                    {
                        Limits = Start.Build.Asset<CameraLimitsSettings>(name + "Limits").Set("_zoomLimit", assets.CameraManeuver.Limits.ZoomLimit)
                            .Set("_rotationLimit_X", new Vector2(minPitch, maxPitch)).Set("_rotationLimit_Y", assets.CameraManeuver.Limits.RotationLimitY),
                    }
                    .Set("_back", Anchor(name + "_Back", new Vector3(0f, y, -7f), Vector3.zero))
                    .Set("_front", Anchor(name + "_Front", new Vector3(0f, y, 7f), Vector3.zero));
            // Index 0 is the deck rail, 4 up with pitch 5 to 40. Index 1 is the masts rail, 10 up
            // with pitch 45 to 80. Both run from z -7 to 7 and copy the manoeuvre zoom and yaw
            // limits.
            var rails = new[] { Rail("CameraRail_Deck", 4f, 5f, 40f), Rail("CameraRail_Masts", 10f, 45f, 80f) };

            // The rig holds the control and takes the hider that BuildPlayerShip added. It starts
            // at the Maneuver point on rail 0, and the quest layer mask is empty.
            rig.gameObject.AddComponent<CameraControl.CameraControl>()
                .Set("_camera", camera).Set("_shipPartsHider", shipRoot.GetComponent<ShipPartsHider>()).Set("_cameraTransform", camera.transform)
                .Set("ShipParent", shipRoot).Set("WorldParent", worldParent).Set("_root", shipRoot).Set("_lookAt", maneuver)
                .Set("_sensitivity", 1f).Set("_truckSpeed", 90f).Set("_tiltSpeed", 45f).Set("_zoomCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f))
                .Set("_horizontalRailsYPosition", AnimationCurve.Linear(0f, 0f, 1f, 0f))
                .Set("_defaultPointID", CameraPointID.Maneuver)
                .Set("_cameraPoints", new[] { Point("Manoeuvre", assets.CameraManeuver, maneuver), Point("Free look", assets.CameraFreeLook, freeLook) })
                .Set("_cameraVerticalRails", rails).Set("_defaultVerticalLevel", 0)
                .Set("_questCameraLayerMask", (LayerMask)0);
            return camera;
        }

        // The corner where the crew's portraits are taken, each sailor standing on the photo point.
        private static void BuildPortraitStudio(GameObject root, Transform xzRoot)
        {
            // The studio sits at deck height over xzRoot's centre, with the photo point at its
            // origin.
            Transform studio = Start.Build.Object("PortraitStudio", xzRoot).transform;
            studio.localPosition = new Vector3(0f, DeckY, 0f);
            Transform photoPoint = Start.Build.Object("PhotoPoint", studio).transform;
            var portraitCamera = Start.Build.Add<Camera>("PortraitCamera", studio);
            // The camera stands 1.6 up and 1.2 ahead and is turned 180 degrees, so it faces back
            // at the photo point.
            portraitCamera.transform.localPosition = new Vector3(0f, 1.6f, 1.2f);
            portraitCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            root.AddComponent<GenerateSailorsPortraits>().Set("_camera", portraitCamera).Set("_photoPoint", photoPoint);
        }

        // The crew: the initializer with the captain, sailor and dead sailor prefabs that it instantiates.
        private static void BuildSailors(GameObject root, GameData data)
        {
            // Two frames per sailor. The default preset is the first in CrewPresets, which must be
            // non-empty, and the dead sailor is built like a plain sailor.
            root.AddComponent<SailorsInitializer>()
                .Set("_framesPerSailor", 2)
                .Set("_captainPrefab", SailorPrefab("Captain", data, true))
                .Set("_sailorPrefab", SailorPrefab("Sailor", data, false))
                .Set("_sailorDeadPrefab", SailorPrefab("DeadSailor", data, false))
                .Set("_defaultCrewPreset", data.CrewPresets[0]);
        }

        /// <summary>
        /// A sailor prefab: its components, random appearance, a skeleton with ragdoll slots, a
        /// disabled animator, a UI anchor and the model's wiring. Only the captain gets a hat, and
        /// the prefab is sealed like the NPC ship prefab.
        /// </summary>
        private static GameObject SailorPrefab(string name, GameData data, bool captain)
        {
            GameData.ShipPrefabAssets assets = data.ShipAssets;
            GameObject sailor = Start.Build.Prefab(name);
            sailor.AddComponent<Sailor>();
            sailor.AddComponent<WorkerTaskManager>();
            sailor.AddComponent<PathfindingUnit>();
            sailor.AddComponent<SailorStats>().Set("_sailorStatsParams", assets.SailorStats);
            sailor.AddComponent<SailorTraits>();
            sailor.AddComponent<SailorAttributes>();
            sailor.AddComponent<PointerInteractable>();
            sailor.AddComponent<SailorAsInteractable>().Set("_gridID", GridID.MainDeck).Set("_interactableObjectData", assets.Interactables["Sailor"]);

            Transform visual = Start.Build.Object("Model", sailor.transform).transform;
            var groups = new List<RandomSailorAppearance.SailorPartGroup>();
            // Four appearance groups with two inactive variants each. Every variant is an empty
            // named mesh with a material of the same name.
            foreach (RandomSailorAppearance.GroupPartID part in new[] { RandomSailorAppearance.GroupPartID.Hair, RandomSailorAppearance.GroupPartID.Head,
                         RandomSailorAppearance.GroupPartID.Torso, RandomSailorAppearance.GroupPartID.Legs })
            {
                var parts = new List<RandomSailorAppearance.SailorPart>();
                for (int i = 0; i < 2; i++)
                {
                    GameObject mesh = Start.Build.Object($"{part}_{i}", visual);
                    mesh.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { name = $"{part}_{i}" };
                    mesh.SetActive(false);
                    parts.Add(new RandomSailorAppearance.SailorPart
                    {
                        Mesh = mesh, IncompatibleParts = new List<GameObject>(), Materials = new[] { new Material((Shader)null) { name = $"{part}_{i}" } },
                    });
                }
                groups.Add(new RandomSailorAppearance.SailorPartGroup().Set("_groupPartID", part).Set("_parts", parts));
            }
            sailor.AddComponent<RandomSailorAppearance>().Set("_visualRoot", visual).Set("_partsGroups", groups);

            Transform skeleton = Start.Build.Object("Skeleton", sailor.transform).transform;
            Transform Bone(string boneName, Transform parent, Vector3 position)
            {
                Transform bone = Start.Build.Object(boneName, parent).transform;
                bone.localPosition = position;
                return bone;
            }
            // Bone offsets add up along each chain. The head sits at 1 + 0.1 + 0.2 + 0.3 + 0.1 =
            // 1.7, the left hand at x -0.7 and y 1.55, and the calves at y 0.45.
            Transform pelvis = Bone("Pelvis", skeleton, new Vector3(0f, 1f, 0f));
            Transform spine = Bone("MiddleSpine", Bone("Spine", pelvis, new Vector3(0f, 0.1f, 0f)), new Vector3(0f, 0.2f, 0f));
            Bone("Head", Bone("Neck", spine, new Vector3(0f, 0.3f, 0f)), new Vector3(0f, 0.1f, 0f));
            Transform leftHand = Bone("LeftHand", Bone("LeftForearm", Bone("LeftShoulder", Bone("LeftClavicle", spine, new Vector3(-0.1f, 0.25f, 0f)), new Vector3(-0.1f, 0f, 0f)), new Vector3(-0.25f, 0f, 0f)), new Vector3(-0.25f, 0f, 0f));
            Transform rightHand = Bone("RightHand", Bone("RightForearm", Bone("RightShoulder", Bone("RightClavicle", spine, new Vector3(0.1f, 0.25f, 0f)), new Vector3(0.1f, 0f, 0f)), new Vector3(0.25f, 0f, 0f)), new Vector3(0.25f, 0f, 0f));
            Bone("LeftCalf", Bone("LeftHip", pelvis, new Vector3(-0.1f, -0.1f, 0f)), new Vector3(0f, -0.45f, 0f));
            Bone("RightCalf", Bone("RightHip", pelvis, new Vector3(0.1f, -0.1f, 0f)), new Vector3(0f, -0.45f, 0f));
            var ragdoll = sailor.AddComponent<SetSailorsRagdoll>().Set("_root", skeleton);
            foreach (string part in new[] { "_pelvis", "_middleSpine", "_head", "_shoulderRight", "_shoulderLeft", "_forearmRight", "_forearmLeft", "_hipRight", "_hipLeft", "_calfRight", "_calfLeft" })
                ragdoll.Set(part, assets.RagdollPart);

            GameObject animatorObject = Start.Build.Object("Animator", sailor.transform);
            var animator = animatorObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = assets.SailorAnimator;
            // The animator starts disabled and holds the assets' controller;
            // SailorAnimatorController is handed it through Anim.
            animator.enabled = false;
            var animatorController = animatorObject.AddComponent<SailorAnimatorController>();
            animatorController.Anim = animator;
            Transform uiAnchor = Start.Build.Object("UIAnchor", sailor.transform).transform;
            // The UI anchor with its tooltip is 2.2 up, above the head at 1.7.
            uiAnchor.localPosition = new Vector3(0f, 2.2f, 0f);
            uiAnchor.gameObject.AddComponent<Tooltip>();

            var outline = sailor.AddComponent<MCOutline.MCOutline>();
            // The pelvis is the model's root X bone. The model also points at the appearance root,
            // at the skeleton as its ragdoll root and at the UI anchor.
            var model = sailor.AddComponent<SailorModel>()
                .Set("_mcOutline", outline).Set("_rootXBone", pelvis).Set("_visualRoot", visual).Set("_ragdollRoot", skeleton).Set("_uiAnchor", uiAnchor);
            model.RightHandBone = rightHand;
            model.LeftHandBone = leftHand;
            model.AnimatorController = animatorController;
            // Hand props are separate prefabs, each a lone renderer, not children of the sailor.
            model.Spoon = HandProp("Spoon");
            model.Scoop = HandProp("Scoop");
            model.Flask = HandProp("Flask");
            model.Axe = HandProp("Axe");
            model.Plate = HandProp("Plate");
            model.CaptainFeather = HandProp("CaptainFeather");
            // The hat anchor is 0.9 above the pelvis, at 1.9 overall, just over the head.
            if (captain)
                Prop("Hat", Bone("HatAnchor", pelvis, new Vector3(0f, 0.9f, 0f)), Vector3.zero);

            Seal(sailor);
            return sailor;
        }

        private static GameObject HandProp(string name)
        {
            GameObject prop = Start.Build.Prefab(name);
            AddRenderer(prop);
            return prop;
        }

        // A prefab's children are assets too: out of the scene's objects, as the root is.
        private static void Seal(GameObject prefab)
        {
            // GetComponentsInChildren includes inactive children and the root's own Transform,
            // which the check skips.
            foreach (Transform child in prefab.GetComponentsInChildren<Transform>(true))
                if (child != prefab.transform)
                    EngineLoop.MakeAsset(child.gameObject);
        }

        private static Transform Prop(string name, Transform parent, Vector3 localPosition)
        {
            GameObject prop = Start.Build.Object(name, parent);
            prop.transform.localPosition = localPosition;
            AddRenderer(prop);
            return prop.transform;
        }

        // A renderer with its own blank material.
        private static MeshRenderer AddRenderer(GameObject go)
        {
            var renderer = go.AddComponent<MeshRenderer>();
            // Each renderer gets a new material named after its object, so no two props share one.
            renderer.material = new Material((Shader)null) { name = go.name };
            return renderer;
        }

        // An interactable point on deck: what it is (its data) and on which grid sailors reach it.
        private static T Point<T>(string name, Transform parent, Vector3 position, string data) where T : InteractableObject
        {
            var point = Start.Build.Add<T>(name, parent);
            point.transform.localPosition = position;
            // Reads _shipAssets, so it must run after BuildShip has stored them. Every point is
            // put on the main deck grid.
            point.Set("_gridID", GridID.MainDeck).Set("_interactableObjectData", _shipAssets.Interactables[data]);
            return point;
        }
    }
}
