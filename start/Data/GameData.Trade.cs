using GameSetup;
using Interactables;
using Ship;
using Trade;
using UnityEngine;
using World;
using WorldMap;
using Workplaces;

namespace Start
{
    // The trader's ship: its trigger zone spawns the NPC ship (TraderShipRefs) and holds, beside the ship, the interact
    // zone whose action is StartTrade with the trader's goods (TradeConfig_Ship), priced by the world's PricesCollection.
    public partial class GameData
    {
        public const string TraderShipScenePath = "Assets/Scenes/WorldObjects/NPCShip_TradeShip_0.unity";

        public MarkerSpot TraderShipMarkerSpot;
        public TradeConfig_Ship TraderConfig;

        private World.Ship TraderShip(Sprite art)
        {
            TraderShipMarkerSpot = WorldMarkerSpotPrefab<POISpot>("TraderShipSpot", MarkerSpot.Type.Port, MarkerSpotVisibilityID.Far, art);
            TraderConfig = Build.Asset<TradeConfig_Ship>("TraderGoods").Set("_resources", new System.Collections.Generic.List<ResourceInSet>
            {
                Cargo(InteractableObjectID.Water, 20), Cargo(InteractableObjectID.Biscuit, 20), Cargo(InteractableObjectID.Rum, 10),
                Cargo(InteractableObjectID.Medicine, 4), Cargo(InteractableObjectID.SailorAsInteractable, 2),
            });
            var startTrade = Build.Asset<StartTrade>("StartTrade").Set("_name", "Trade").Set("_tradeConfig", TraderConfig);

            var root = Build.Prefab("Ship_TradeShip_0");
            // South of the ship, the side a ship from the start comes from; the ship itself stays out of the zone.
            var zone = WorldInteractZone(root.transform, new Vector3(0f, 0f, -100f), 160f, null).Set("_action", startTrade);
            var trader = root.AddComponent<TraderTriggerZone>()
                .Set("_npcPrefab", new SceneReference { ScenePath = TraderShipScenePath })
                .Set("_spawnDistance", 400f)
                .Set("_borderMax", 2000f)
                .Set("_playerInteractZone", zone);

            var preset = ShipPreset("TraderShipPreset", 1f, Cargo(InteractableObjectID.Gold, 100));
            var crew = Crew("TraderCrew", "A trader",
                Sailor(SailorTypeID.Able, WorkplaceID.None, SailorBackgroundID.None),
                Sailor(SailorTypeID.Seaman, WorkplaceID.SteeringWheelControlling, SailorBackgroundID.None),
                Sailor(SailorTypeID.Seaman, WorkplaceID.Riggers, SailorBackgroundID.None));
            return WorldObjectScene(new World.Ship(WorldObjectID.TradeShip_0), trader, "Ship_TradeShip_0")
                .Set("_shipPreset", preset)
                .Set("_crewPreset", crew);
        }
    }
}
