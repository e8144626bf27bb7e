/*
 * Registers the fort's components in the shared type lookup. After the base registration, each
 * listed type is stored with the first matching component that GetComponentInChildren finds on
 * this object or its active children. A type with no such component is stored as null, so Get
 * returns null for it without logging the missing-type error.
 */
using Combat.Naval;
using Sailors;
using ShipResources;
using UnityEngine;
using Workplaces;
using Initializers;
using Misc;
using Interactables;
using Pathfinding;
using EldaTro;
using Stats;
using Tasks;
using ShipShooting;

namespace Ship
{
    public class FortRefs : EntityRefs
    {
        protected override void Init()
        {
            // The base call runs first so that its EntityStats entry is in place before the fort's
            // own types.
            base.Init();

            Add(typeof(CombatWorkplacesController), GetComponentInChildren<CombatWorkplacesController>());
            Add(typeof(DynamicMarkerSpotSpawnParams), GetComponentInChildren<DynamicMarkerSpotSpawnParams>());
            Add(typeof(EntityEquipment), GetComponentInChildren<EntityEquipment>());
            Add(typeof(EntityEquipmentEffectsApplier), GetComponentInChildren<EntityEquipmentEffectsApplier>());
            Add(typeof(ExperienceGainOnKill), GetComponentInChildren<ExperienceGainOnKill>());
            Add(typeof(FortInitializer), GetComponentInChildren<FortInitializer>());
            Add(typeof(FortStats), GetComponentInChildren<FortStats>());
            Add(typeof(GenerateSailorsPortraits), GetComponentInChildren<GenerateSailorsPortraits>());
            Add(typeof(InteractableObjectsRegistry), GetComponentInChildren<InteractableObjectsRegistry>());
            Add(typeof(NPCRepairSystemsController), GetComponentInChildren<NPCRepairSystemsController>());
            Add(typeof(NPCShipShootingController), GetComponentInChildren<NPCShipShootingController>());
            Add(typeof(NPCShipShootingController), GetComponentInChildren<NPCShipShootingController>());
            // The NPC ship stats and stats-modifier types are also registered here; a fort without
            // those components gets null entries, which the initializer's ?. calls skip.
            Add(typeof(NPCShipStats), GetComponentInChildren<NPCShipStats>());
            Add(typeof(NPCShipStatsModifier), GetComponentInChildren<NPCShipStatsModifier>());
            // Registered under the EldaTro PathfindingManager type, which matches the Get call in
            // the fort initializer.
            Add(typeof(EldaTro.PathfindingManager), GetComponentInChildren<EldaTro.PathfindingManager>());
            Add(typeof(PathfindingMultithreading), GetComponentInChildren<PathfindingMultithreading>());
            Add(typeof(PersonalTaskAssigner), GetComponentInChildren<PersonalTaskAssigner>());
            Add(typeof(SailorStatsModifier), GetComponentInChildren<SailorStatsModifier>());
            Add(typeof(SailorStatsRegistry), GetComponentInChildren<SailorStatsRegistry>());
            Add(typeof(SailorsInitializer), GetComponentInChildren<SailorsInitializer>());
            Add(typeof(ShipCannons), GetComponentInChildren<ShipCannons>());
            // The fort's resources are held by the same ShipResourcesHolder type that ships use.
            Add(typeof(ShipResourcesHolder), GetComponentInChildren<ShipResourcesHolder>());
            Add(typeof(ShipTargetsCollection), GetComponentInChildren<ShipTargetsCollection>());
            Add(typeof(TaskManager), GetComponentInChildren<TaskManager>());
            Add(typeof(TasksForLoafersCreator), GetComponentInChildren<TasksForLoafersCreator>());
            Add(typeof(WorkersRegistry), GetComponentInChildren<WorkersRegistry>());
            Add(typeof(WorkplacesRegistry), GetComponentInChildren<WorkplacesRegistry>());
        }
    }
}
