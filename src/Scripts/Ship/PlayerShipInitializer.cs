/*
 * Brings the player ship's components up in dependency order, with every component fetched by type
 * from PlayerShipRefs. SetData must run first: it caches the ship, sailors and tasks save data and
 * finds the refs that both init methods read. FirstInit is a coroutine that initializes movement,
 * tasks, flag and interactables, then waits for the sailors coroutine. After that it registers
 * workplaces, restores saved resources and pending tasks, and finishes with combat pieces.
 * SecondInit then applies the current sails state and starts buoyancy.
 */
using System.Collections;
using System.Linq;
using CaptainExp;
using UnityEngine;
using Combat.Naval;
using CaptainSkills;
using SaveSystem;
using Sailors;
using CameraControl;
using ShipPartsHiding;
using ShipResources;
using ShipShooting;
using Stats;
using Tasks;
using UniRx;
using Workplaces;
using World;
using POILoot;
using EldaTro;
using Interactables;
using Initializers;
using Data;
using Rations;

namespace Ship
{
    public class PlayerShipInitializer : MonoBehaviour
    {
        private PlayerShip _playerShip;
        private ShipData _shipData;
        private SailorsData _sailorsData;
        private TasksData _tasksData;

        private ShipResourcesHolder _shipResourcesHolder;
        private CaptainSkillsHolder _captainSkillsHolder;

        private Resourcer _resourcer;

        public PlayerShipRefs ShipRefs { get; private set; }
        public FlagInfo FlagInfo { get; private set; }

        /// <summary>
        /// Only caches references; nothing is initialized here. FindObjectOfType returns whichever
        /// active PlayerShipRefs Unity finds first in the scene.
        /// </summary>
        public void SetData(PlayerShip playerShip)
        {
            _playerShip = playerShip;
            _shipData = _playerShip.ShipData;
            _sailorsData = _playerShip.SailorsData;
            _tasksData = _playerShip.TasksData;

            ShipRefs = FindObjectOfType<PlayerShipRefs>();
        }


        /// <summary>
        /// Must be started with StartCoroutine; it finishes only after the sailors coroutine has
        /// finished.
        /// </summary>
        public IEnumerator FirstInit(Resourcer resourcer, TravelSystem travelSystem, CombatHandler combatHandler)
        {
            _resourcer = resourcer;
            _captainSkillsHolder = FindObjectOfType<CaptainSkillsHolder>();

            ShipRefs.Get<EntityEquipment>().Init(_shipData);
            ShipRefs.Get<EntityEquipmentEffectsApplier>().Init(ShipRefs, _resourcer.ResourcesCollection);
            ShipRefs.Get<WorkingMode.WorkingModeOnShip>().Init(_playerShip.ShipData, ShipRefs, _resourcer.WorkingModesData);

            // The pathfinding manager receives every ShipGrid found under XZRotatableRoot, so
            // grids must be parented there to be used.
            ShipRefs.Get<EldaTro.PathfindingManager>().Init(ShipRefs.XZRotatableRoot
                .GetComponentsInChildren<EldaTro.ShipGrid>().ToList(), ShipRefs.XZRotatableRoot);

            // Null goes in for the params argument; PlayerShipSails first sets its own serialized
            // default params, then calls the base Init.
            ShipRefs.Get<PlayerShipSails>().Init(_captainSkillsHolder, ShipRefs, null,
                _shipData.SailsRaisedState.Value);

            ShipRefs.Get<TaskManager>().Init(ShipRefs);
            ShipRefs.Get<PersonalTaskAssigner>().Init(ShipRefs);
            ShipRefs.Get<TasksForLoafersCreator>().Init(ShipRefs);
            
            var workersRegistry = ShipRefs.Get<WorkersRegistry>();
            workersRegistry.Init(ShipRefs, _captainSkillsHolder);

            var captainExp = ShipRefs.Get<CaptainExp.CaptainExp>();
            captainExp.Init(_sailorsData);

            ShipRefs.EntityName.text = _shipData.ShipName.Value;
            // The saved flag ID is cast to int and used as an array index, so an ID outside the
            // Flags array throws IndexOutOfRangeException.
            FlagInfo = resourcer.Flags.Flags[(int) _shipData.FlagID.Value];
            ShipRefs.Get<PlayerShipFlagSetter>().SetFlag(FlagInfo, _shipData.FlagID.Value);
            ShipRefs.Get<ShipPartsHider>().Init();

            var interactableObjects = ShipRefs.XZRotatableRoot.GetComponentsInChildren<InteractableObject>();
            var interactableObjectsRegistry = ShipRefs.Get<InteractableObjectsRegistry>();
            foreach (var part in interactableObjects)
            {
                part.Init(interactableObjectsRegistry, ShipRefs);
            }

            // The variable named shipHider holds the PlayerShipMotor; its Riggers reference is
            // injected later, once workplaces exist.
            var shipHider = ShipRefs.Get<PlayerShipMotor>();
            shipHider.Init(_shipData, ShipRefs, travelSystem);

            var playerStats = ShipRefs.Get<PlayerShipStats>();
            playerStats.Init(ShipRefs, _shipData, _captainSkillsHolder);

            // Fetched now because ShipCollisionChecker receives it below, but its own Init only
            // runs after saved tasks are restored.
            var shipStatsModifier = ShipRefs.Get<PlayerShipStatsModifier>();

            var combatOrders = ShipRefs.Get<CombatOrders>();
            combatOrders.Init(ShipRefs);

            var cameraControl = ShipRefs.Get<CameraControl.CameraControl>();
            cameraControl.Init();

            var sailorsInitializer = ShipRefs.Get<SailorsInitializer>();
            // yield return on StartCoroutine suspends this coroutine until sailor setup completes,
            // so playerStats.SecondInit runs only once sailors exist.
            yield return StartCoroutine(sailorsInitializer.FirstInit(_sailorsData, ShipRefs, _captainSkillsHolder));
            playerStats.SecondInit();

            var workplacesRegistry = ShipRefs.Get<WorkplacesRegistry>();
            workplacesRegistry.Init();

            var workplaces = ShipRefs.XZRotatableRoot.GetComponentsInChildren<Workplace>();
            // All workplaces are registered in a first pass before any Init runs in the second
            // pass, so every workplace is in the registry when any of them initializes.
            foreach (var leftWorkplace in workplaces)
            {
                workplacesRegistry.RegisterWorkplace(leftWorkplace);
            }

            foreach (var workplace in workplaces)
            {
                workplace.Init();
            }

            //Injecting references after workplaces initialized
            shipHider.SetRiggers(workplacesRegistry.GetWorkplaceByID(WorkplaceID.Riggers) as Riggers);

            _shipResourcesHolder = ShipRefs.Get<ShipResourcesHolder>();
            // The as-cast yields null if the Kitchen slot holds another Workplace type.
            _shipResourcesHolder.Init(_shipData.PlayerShipCapacity.Value,
                ShipRefs.Get<WorkplacesRegistry>().GetWorkplaceByID(WorkplaceID.Kitchen) as Kitchen);
            
            // ResourcesTypesID and ResourcesAmounts are parallel arrays bounded by the types
            // length. For example, types [3, 7] with amounts [10, 5] give
            // AddResource((InteractableObjectID)3, 10) and then
            // AddResource((InteractableObjectID)7, 5).
            for (int i = 0; i < _shipData.ResourcesTypesID.Value.Length; i++)
            {
                _shipResourcesHolder.AddResource((InteractableObjectID) _shipData.ResourcesTypesID.Value[i],
                    _shipData.ResourcesAmounts.Value[i]);
            }

            ShipRefs.Get<LootSelector>().Init(
                resourcer.SailorsBackgroundsData,
                resourcer.LootData,
                workersRegistry,
                ShipRefs.Get<InteractableObjectsRegistry>(),
                ShipRefs.Get<SailorsInitializer>(),
                _shipResourcesHolder, captainExp);

            // Unlike WorkplacesPanelGUI below, this has no null-conditional, so a ShipResourcesGUI
            // must exist in the scene.
            FindObjectOfType<ShipResourcesGUI>().Init(_shipResourcesHolder);
            // Visualisers are searched under this initializer's own GameObject, not under
            // XZRotatableRoot.
            var shipResourceVisualisers = GetComponentsInChildren<ShipResourceVisualiser>();
            foreach (var visualiser in shipResourceVisualisers)
            {
                visualiser.Init(_shipResourcesHolder);
            }

            ShipRefs.Get<ShipCollisionChecker>().Init(shipStatsModifier, _captainSkillsHolder,
                workplacesRegistry.GetWorkplaceByID(WorkplaceID.SteeringWheelControlling) as SteeringWheelControlling);
            ShipRefs.Get<RationOnShip>().Init(_playerShip.ShipData, ShipRefs, _resourcer.RationModesData);
            ShipRefs.Get<SailorStatsModifier>().Init(ShipRefs);

            // The ?. skips Init when no WorkplacesPanelGUI is found.
            FindObjectOfType<WorkplacesPanelGUI>()?.Init(_captainSkillsHolder, workplacesRegistry,
                workersRegistry, ShipRefs.Get<ShipResourcesHolder>(), ShipRefs.Get<ShipStats>(), _tasksData);

            // Restores pending task requests from four parallel arrays indexed by i. For example,
            // workplace Kitchen with task T, repeat 3 and times left 1 calls AddTaskRequest(T, 3)
            // on the kitchen, then writes 1 into its CurrentTaskRequest.
            for (int i = 0; i < _tasksData.PlayerWorkplacesIDsWithTasks.Value.Length; i++)
            {
                var workpalceID = (WorkplaceID) _tasksData.PlayerWorkplacesIDsWithTasks.Value[i];
                var workpalce = workplacesRegistry.GetWorkplaceByID(workpalceID);

                workpalce.AddTaskRequest((TaskID) _tasksData.PlayerTasksIDs.Value[i],
                    _tasksData.PlayerTasksRepeatTimes.Value[i]);
                workpalce.CurrentTaskRequest.Value.InjectTimesLeft(_tasksData.PlayerTasksTimesLeft.Value[i]);
            }

            shipStatsModifier.Init(ShipRefs);

            ShipRefs.Get<ShipCannons>().Init(ShipRefs, resourcer, combatHandler);
            ShipRefs.Get<PlayerShipShootingController>().Init(ShipRefs, cameraControl);
            ShipRefs.Get<CombatWorkplacesController>().Init(ShipRefs);

            sailorsInitializer.SecondInit();

            ShipRefs.Get<SailorsTraitsModifier>().Init(ShipRefs, resourcer);
        }

        /// <summary>
        /// Uses _shipData and ShipRefs, so it depends on SetData having run.
        /// </summary>
        public void SecondInit()
        {
            ShipRefs.Get<PlayerShipSails>().SecondInit(_shipData.ShipCurrentSailsRaisedStateID.Value);

            var floatingBody = ShipRefs.Get<Buoyancy.FloatingBody>();

            // FloatingData is initialized before the FloatingBody that is fetched from the same
            // refs.
            ShipRefs.Get<Buoyancy.FloatingData>().Init();
            floatingBody.Init();
            ShipRefs.Get<ShipRefForTrigger>().Init();
        }
    }
}
