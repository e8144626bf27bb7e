/*
 * Registers a ship's gameplay components in its entity reference registry, keyed by type, so other
 * code fetches them with calls such as Get<FloatingBody>(), as ShipMotor and ShipSails do. Each
 * entry is the first matching component GetComponentInChildren finds on this object or its
 * children; when none exists, null is what gets passed to Add. The class is abstract, so concrete
 * ship kinds derive from it.
 */
using Combat.Naval;
using Ship.Buoyancy;
using Initializers;
using Interactables;
using EldaTro;
using Rations;
using Sailors;
using ShipResources;
using ShipShooting;
using Stats;
using Ship;
using Tasks;
using WorkingMode;
using Workplaces;

namespace Ship
{
	public abstract class ShipRefs : EntityRefs
	{
		/// <summary>
		/// Base registration runs first, then every ship-specific component is added under its own
		/// type, so a later Get for any of these types returns whatever was found here.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			
			Add(typeof(CombatOrders), GetComponentInChildren<CombatOrders>());
			Add(typeof(CombatWorkplacesController),GetComponentInChildren<CombatWorkplacesController>());
			Add(typeof(EntityEquipment), GetComponentInChildren<EntityEquipment>());
			Add(typeof(EntityEquipmentEffectsApplier), GetComponentInChildren<EntityEquipmentEffectsApplier>());
			Add(typeof(FloatingBody), GetComponentInChildren<FloatingBody>());
			Add(typeof(FloatingData), GetComponentInChildren<FloatingData>());
			Add(typeof(GenerateSailorsPortraits), GetComponentInChildren<GenerateSailorsPortraits>());
			Add(typeof(InteractableObjectsRegistry), GetComponentInChildren<InteractableObjectsRegistry>());
			Add(typeof(PathfindingManager), GetComponentInChildren<PathfindingManager>());
			Add(typeof(PathfindingMultithreading), GetComponentInChildren<PathfindingMultithreading>());
			Add(typeof(PersonalTaskAssigner), GetComponentInChildren<PersonalTaskAssigner>());
			Add(typeof(RationOnShip), GetComponentInChildren<RationOnShip>());
			Add(typeof(SailorStatsModifier), GetComponentInChildren<SailorStatsModifier>());
			Add(typeof(SailorStatsRegistry), GetComponentInChildren<SailorStatsRegistry>());
			Add(typeof(SailorsInitializer), GetComponentInChildren<SailorsInitializer>());
			Add(typeof(ShipCannons), GetComponentInChildren<ShipCannons>());
			Add(typeof(ShipCollisionChecker), GetComponentInChildren<ShipCollisionChecker>());
			Add(typeof(ShipMotor), GetComponentInChildren<ShipMotor>());
			Add(typeof(ShipResourcesHolder), GetComponentInChildren<ShipResourcesHolder>());
			Add(typeof(ShipSails), GetComponentInChildren<ShipSails>());
			Add(typeof(ShipStats), GetComponentInChildren<ShipStats>());
			Add(typeof(ShipTargetsCollection), GetComponentInChildren<ShipTargetsCollection>());
			Add(typeof(TaskManager), GetComponentInChildren<TaskManager>());
			Add(typeof(TasksForLoafersCreator), GetComponentInChildren<TasksForLoafersCreator>());
			Add(typeof(WorkersRegistry), GetComponentInChildren<WorkersRegistry>());
			Add(typeof(WorkingModeOnShip), GetComponentInChildren<WorkingModeOnShip>());
			Add(typeof(WorkplacesRegistry), GetComponentInChildren<WorkplacesRegistry>());
		}
	}
}
