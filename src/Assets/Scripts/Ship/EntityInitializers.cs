/*
 * Builds a spawned NPC ship or fort from a preset in a fixed order. Callers pass the preset and
 * sailor data to SetData, then run Init as a coroutine; IsInitialized becomes true only after the
 * last step. Init fetches each component from the entity's refs and sets up equipment, pathfinding
 * and tasks, resources, interactables, stats, workplaces and combat. It then waits for the sailors
 * to spawn before running their second pass and disabling their pointer interaction. The fort path
 * follows the ship path but has no sails, buoyancy, motor, AI rudder or collision checker.
 */
using Data;
using SaveSystem;
using System.Collections;
using Combat.Naval;
using GameSetup;
using EldaTro;
using Stats;
using UnityEngine;
using UnityEngine.ProBuilder;
using Object = UnityEngine.Object;
using Interactables;
using ShipResources;
using TMPro;
using Workplaces;
using Sailors;
using CameraControl;
using ShipShooting;
using Pathfinding;
using Misc;
using Ship;
using Ship.Buoyancy;
using Tasks;
using System.Linq;
using Initializers;

namespace Ship
{
    /// <summary>
    /// Shared contract for entity setup: SetData must come before Init, because Init reads the
    /// preset and data that SetData stores.
    /// </summary>
    public abstract class EntityInitializer : MonoBehaviour
    {
        public bool IsInitialized { get; protected set; }
        public abstract void SetData(EntityPreset entityPreset, SailorsData sailorsData);
        public abstract IEnumerator Init(EntityRefs entityRefs, string entityName, Resourcer resourcer, CombatHandler combatHandler);
    }

    public class NPCShipInitializer : EntityInitializer
    {
        private ShipData _shipData;
        private SailorsData _sailorsData;
        private NPCShipRefs _shipRefs;
        private EntityPreset _shipPreset;

        /// <summary>
        /// The ship data is derived from the preset once here and reused throughout Init.
        /// </summary>
        public override void SetData(EntityPreset shipPreset, SailorsData sailorsData)
        {
            _shipPreset = shipPreset;
            _shipData = _shipPreset.GetShipData();
            _sailorsData = sailorsData;
        }

        /// <summary>
        /// The refs passed in must be NPCShipRefs, because the result of the as-cast is used
        /// without a check.
        /// </summary>
        public override IEnumerator Init(EntityRefs npcShipRefs, string shipName, Resourcer resourcer, CombatHandler combatHandler)
        {
            _shipRefs = npcShipRefs as NPCShipRefs;

            // Equipment is filled from the ship data before the applier subscribes to its slots.
            _shipRefs.Get<EntityEquipment>().Init(_shipData);
            _shipRefs.Get<EntityEquipmentEffectsApplier>().Init(_shipRefs, resourcer.ResourcesCollection);

            _shipRefs.Get<EldaTro.PathfindingManager>().Init(_shipRefs.XZRotatableRoot.GetComponentsInChildren<ShipGrid>().ToList(), _shipRefs.XZRotatableRoot);
            _shipRefs.Get<TaskManager>().Init(_shipRefs);
            _shipRefs.Get<PersonalTaskAssigner>().Init(_shipRefs);
            _shipRefs.Get<TasksForLoafersCreator>().Init(_shipRefs);

            _shipRefs.Get<WorkersRegistry>().Init(_shipRefs);

            _shipRefs.Get<AIRudder>().Init(_shipRefs.Get<NPCShipStats>());

            var shipRes = _shipRefs.Get<ShipResourcesHolder>();
            // Capacity comes from the preset, and the first Kitchen under the rotatable root is
            // passed along with it; resources are added only after this Init.
            shipRes.Init(_shipPreset.BaseCapacity, _shipRefs.XZRotatableRoot.GetComponentInChildren<Kitchen>());

            // ResourcesTypesID and ResourcesAmounts are parallel arrays, with entry i of one
            // paired with entry i of the other. The amounts array must therefore be at least as
            // long as the types array.
            for (int i = 0; i < _shipData.ResourcesTypesID.Value.Length; i++)
            {
                shipRes.AddResource((InteractableObjectID)_shipData.ResourcesTypesID.Value[i], _shipData.ResourcesAmounts.Value[i]);
            }

            _shipRefs.EntityName.text = shipName.RemoveUnderScoreAndNums();

            ShipSails sails = _shipRefs.Get<ShipSails>();
            sails.Init(_shipRefs, _shipPreset.ShipSailsData.SailsData, new SaveSystemHelpers.BoolID[6]);

            _shipRefs.Get<SailorStatsModifier>().Init(_shipRefs);

            var interactables = _shipRefs.Get<InteractableObjectsRegistry>();
            foreach (InteractableObject interactable in _shipRefs.XZRotatableRoot.GetComponentsInChildren<InteractableObject>())
            {
                interactable.Init(interactables, _shipRefs);
            }

            var floatingBody = _shipRefs.Get<FloatingBody>();
            _shipRefs.Get<FloatingData>().Init();
            floatingBody.Init();
            var shipMotor = _shipRefs.Get<ShipMotor>();
            shipMotor.Init(null, _shipRefs);

            var npcStats = _shipRefs.Get<NPCShipStats>();
            npcStats.SetStatParams(_shipPreset.StatsParams);
            npcStats.Init(_shipRefs, _shipData);
            var npcStatsModifier = _shipRefs.Get<NPCShipStatsModifier>();

            // The ?. calls skip components that Get returns as null. Get still logs an error for
            // any type the refs never registered.
            _shipRefs.Get<CombatOrders>()?.Init(_shipRefs);

            // Workplaces
            var workplacesRegistry = _shipRefs.Get<WorkplacesRegistry>();
            workplacesRegistry.Init();

            // Every workplace is registered before any Init runs. The motor's riggers and the
            // collision checker's steering wheel are then looked up by ID, and the as-casts give
            // null if the workplace under that ID has a different type.
            Workplace[] workplaces = _shipRefs.XZRotatableRoot.GetComponentsInChildren<Workplace>();
            foreach (Workplace workplace in workplaces)
            {
                workplacesRegistry.RegisterWorkplace(workplace);
            }
            foreach (Workplace workplace in workplaces)
            {
                workplace.Init();
            }
            shipMotor.SetRiggers(workplacesRegistry.GetWorkplaceByID(WorkplaceID.Riggers) as Riggers);

            _shipRefs.Get<ShipCollisionChecker>().Init(npcStatsModifier, null, workplacesRegistry.GetWorkplaceByID(WorkplaceID.SteeringWheelControlling) as SteeringWheelControlling);
            sails.SecondInit(0);
            _shipRefs.Get<NPCRepairSystemsController>()?.Init(_shipRefs);

            var cameraController = Object.FindObjectOfType<CameraControl.CameraControl>();
            _shipRefs.Get<ShipCannons>()?.Init(_shipRefs, resourcer, combatHandler);
            _shipRefs.Get<NPCShipStatsModifier>()?.Init(_shipRefs);
            _shipRefs.Get<NPCShipShootingController>()?.Init(_shipRefs, cameraController);
            _shipRefs.Get<CombatWorkplacesController>()?.Init(_shipRefs);

            _shipRefs.Get<ExperienceGainOnKill>().Set(_shipPreset.CaptainXpGainOnKill);

            var sailorsInitializer = _shipRefs.Get<SailorsInitializer>();
            // Sailor spawning runs as a nested coroutine, and the second passes of the stats and
            // the sailors wait until it completes.
            yield return StartCoroutine(sailorsInitializer.FirstInit(_sailorsData, _shipRefs));
            npcStats.SecondInit();
            sailorsInitializer.SecondInit();
            var sailorsRegistry = _shipRefs.Get<WorkersRegistry>();
            _shipRefs.Get<AIDestinationSetterMC>()?.Init();
            // Disables the PointerInteractable on each alive worker; every worker must carry one,
            // because the GetComponent result is used unchecked.
            foreach (var sailor in sailorsRegistry.AliveWorkers)
            {
                sailor.GetComponent<PointerInteractable>().enabled = false;
            }

            // This is set only at the very end, after the awaited sailor setup, so anything
            // polling it sees a fully built ship.
            IsInitialized = true;
        }
    }
    public class FortInitializer : EntityInitializer
    {
        private ShipData _shipData;
        private SailorsData _sailorsData;
        private FortRefs _fortRefs;
        private EntityPreset _shipPreset;

        public override void SetData(EntityPreset entityPreset, SailorsData sailorsData)
        {
            _shipPreset = entityPreset;
            _shipData = _shipPreset.GetShipData();
            _sailorsData = sailorsData;
        }

        public override IEnumerator Init(EntityRefs entityRefs, string entityName, Resourcer resourcer, CombatHandler combatHandler)
        {
            // Follows the same order as the ship path, minus sails, buoyancy, motor, AI rudder and
            // collision checks; the refs must be FortRefs.
            _fortRefs = entityRefs as FortRefs;

            _fortRefs.Get<EntityEquipment>().Init(_shipData);
            _fortRefs.Get<EntityEquipmentEffectsApplier>().Init(entityRefs, resourcer.ResourcesCollection);

            // Grids and interactables are collected under EntityTransform, while workplaces and
            // the kitchen come from XZRotatableRoot.
            _fortRefs.Get<EldaTro.PathfindingManager>().Init(_fortRefs.EntityTransform.GetComponentsInChildren<ShipGrid>().ToList(), _fortRefs.XZRotatableRoot);
            _fortRefs.Get<TaskManager>().Init(_fortRefs);
            _fortRefs.Get<PersonalTaskAssigner>().Init(_fortRefs);
            _fortRefs.Get<TasksForLoafersCreator>().Init(_fortRefs);
            _fortRefs.Get<WorkersRegistry>().Init(_fortRefs);

            var shipRes = _fortRefs.Get<ShipResourcesHolder>();
            shipRes.Init(_shipPreset.BaseCapacity, _fortRefs.XZRotatableRoot.GetComponentInChildren<Kitchen>());

            for (int i = 0; i < _shipData.ResourcesTypesID.Value.Length; i++)
            {
                shipRes.AddResource((InteractableObjectID)_shipData.ResourcesTypesID.Value[i], _shipData.ResourcesAmounts.Value[i]);
            }

            _fortRefs.EntityName.text = entityName.RemoveUnderScoreAndNums();

            _fortRefs.Get<SailorStatsModifier>().Init(_fortRefs);

            var interactables = _fortRefs.Get<InteractableObjectsRegistry>();
            foreach (InteractableObject interactable in _fortRefs.EntityTransform.GetComponentsInChildren<InteractableObject>())
            {
                interactable.Init(interactables, _fortRefs);
            }

            var fortStats = _fortRefs.Get<FortStats>();
            fortStats.SetStatParams(_shipPreset.StatsParams);
            fortStats.Init(_fortRefs, _shipData);

            // Workplaces
            var workplacesRegistry = _fortRefs.Get<WorkplacesRegistry>();
            workplacesRegistry.Init();

            Workplace[] workplaces = _fortRefs.XZRotatableRoot.GetComponentsInChildren<Workplace>();
            foreach (Workplace workplace in workplaces)
            {
                workplacesRegistry.RegisterWorkplace(workplace);
            }
            foreach (Workplace workplace in workplaces)
            {
                workplace.Init();
            }
            _fortRefs.Get<NPCRepairSystemsController>()?.Init(_fortRefs);

            _fortRefs.Get<ExperienceGainOnKill>().Set(_shipPreset.CaptainXpGainOnKill);

            var cameraController = Object.FindObjectOfType<CameraControl.CameraControl>();
            _fortRefs.Get<ShipCannons>()?.Init(_fortRefs, resourcer, combatHandler);
            _fortRefs.Get<NPCShipStatsModifier>()?.Init(_fortRefs);
            _fortRefs.Get<NPCShipShootingController>()?.Init(_fortRefs, cameraController);
            _fortRefs.Get<CombatWorkplacesController>()?.Init(_fortRefs);

            // Unlike the ship path, no stats second pass follows sailor spawning.
            var sailorsInitializer = _fortRefs.Get<SailorsInitializer>();
            yield return StartCoroutine(sailorsInitializer.FirstInit(_sailorsData, _fortRefs));
            sailorsInitializer.SecondInit();
            var sailorsRegistry = _fortRefs.Get<WorkersRegistry>();
            foreach (var sailor in sailorsRegistry.AliveWorkers)
            {
                sailor.GetComponent<PointerInteractable>().enabled = false;
            }

            IsInitialized = true;
        }
    }
}
