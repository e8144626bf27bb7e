using Combat.Naval;
using Pathfinding;
using Ship;
using ShipShooting;
using Stats;
using UnityEngine;

namespace Start
{
    // The NPC ship that an enemy patrol's (or a trader's) trigger zone spawns from its scene: the parts every ship has, with
    // the AI's helm, sails, motor and course, its guns and gunner, its orders, and what the trigger zone and CombatHandler ask for.
    public static partial class MainScene
    {
        public static GameObject NpcShipPrefab<TRefs>(GameData data, string name, World.MarkerSpot markerSpot) where TRefs : NPCShipRefs
        {
            GameObject root = Start.Build.Prefab(name);
            ShipParts ship = BuildShip<TRefs>(root, data);
            GameObject shipRoot = ship.ShipRoot.gameObject;

            // CombatHandler.ConfirmEndBattle removes a sunk ship from its initializer's parent: the refs root.
            shipRoot.AddComponent<NPCShipInitializer>();
            root.AddComponent<NPCShipStats>();
            root.AddComponent<NPCShipStatsModifier>();
            root.AddComponent<EnemyCombatOrders>().Set("_combatAbilitiesHolder", data.ShipAssets.CombatOrders);
            root.AddComponent<AICombatOrdersController>();
            root.AddComponent<ExperienceGainOnKill>();
            root.AddComponent<DynamicMarkerSpotSpawnParams>().Set("_markerSpotPrefab", markerSpot).Set("_followTransform", ship.ShipRoot);

            shipRoot.AddComponent<AIRudder>().Set("_rotateSpeed", 1f).Set("_drag", 1f).Set("_warmupTime", 1f)
                .Set("_warmupCurve", AnimationCurve.Linear(0f, 0.5f, 1f, 1f));
            shipRoot.AddComponent<EnemyShipSails>();
            shipRoot.AddComponent<ShipMotor>().Set("_rigidbody", ship.Body.GetComponent<Rigidbody>());
            shipRoot.AddComponent<AIPathMC>();
            shipRoot.AddComponent<AIDestinationSetterMC>();
            BuildGuns<ShipCannons>(ship.ShipRoot, data, ship.Workplaces);
            shipRoot.AddComponent<NPCShipShootingController>().Set("_shipTargetsInfo", data.ShipTargetsInfo);

            Seal(root);
            return root;
        }
    }
}
