/*
 * Extends the ship component lookup with AI navigation, steering, combat, repair and NPC stats
 * components, each found with GetComponentInChildren.
 */
using Combat.Naval;
using Sailors;
using ShipResources;
using ShipShooting;
using UnityEngine;
using Workplaces;
using World;
using Initializers;
using Misc;
using Interactables;
using Pathfinding;
using Stats;

namespace Ship
{
    public class NPCShipRefs : ShipRefs
    {
        protected override void Init()
        {
            // The ship registration runs first; because Add keeps the first value for each type,
            // any type that ShipRefs already registered keeps that entry.
            base.Init();

            Add(typeof(AICombatOrdersController), GetComponentInChildren<AICombatOrdersController>());
            Add(typeof(AIDestinationSetterMC), GetComponentInChildren<AIDestinationSetterMC>());
            Add(typeof(AIPathMC), GetComponentInChildren<AIPathMC>());
            Add(typeof(AIRudder), GetComponentInChildren<AIRudder>());
            Add(typeof(DynamicMarkerSpotSpawnParams), GetComponentInChildren<DynamicMarkerSpotSpawnParams>());
            // EnemyShipSails is stored under its own type, separate from anything stored under
            // ShipSails.
            Add(typeof(EnemyShipSails), GetComponentInChildren<EnemyShipSails>());
            Add(typeof(ExperienceGainOnKill), GetComponentInChildren<ExperienceGainOnKill>());
            Add(typeof(NPCRepairSystemsController), GetComponentInChildren<NPCRepairSystemsController>());
            Add(typeof(NPCShipInitializer), GetComponentInChildren<NPCShipInitializer>());
            Add(typeof(NPCShipStats), GetComponentInChildren<NPCShipStats>());
            Add(typeof(NPCShipStatsModifier), GetComponentInChildren<NPCShipStatsModifier>());
            Add(typeof(NPCShipShootingController), GetComponentInChildren<NPCShipShootingController>());
        }
    }
}
