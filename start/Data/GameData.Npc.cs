using GameSetup;
using Interactables;
using ShipResources;
using Ship;
using Workplaces;

namespace Start
{
    // The NPC ship of the imperial patrol: its preset (a damaged hull, ammunition and some loot in the hold), its crew
    // (a captain, a helmsman, a rigger and a gunner a side), and its prefab, built from the same parts as the player's ship.
    public partial class GameData
    {
        partial void CreateNpcShipPresets()
        {
            // The gun that every ship preset mounts in its six slots: what one of its shots deals.
            ResourceInCollection gun = ResourcesCollection.Resources.Find(r => r.InteractableObjectType == InteractableObjectID.GameStatItemCannon0);
            gun.ResourceOptions.ItemAssignments[0].Set("_equipmentEffects", new[]
            {
                new EquipmentEffect().Set("_equipmentEffectID", EquipmentEffectID.CannonDamage).Set("_effectValue", 6f),
            });

            NpcShipPreset = ShipPreset("PatrolShipPreset", 0.2f,
                Cargo(InteractableObjectID.RoundShot, 30), Cargo(InteractableObjectID.ChainShot, 10), Cargo(InteractableObjectID.Gold, 60),
                Cargo(InteractableObjectID.Rum, 6), Cargo(InteractableObjectID.Plank, 10));
            NpcCrewPreset = Crew("PatrolCrew", "An imperial patrol",
                Sailor(SailorTypeID.Able, WorkplaceID.None, SailorBackgroundID.None),
                Sailor(SailorTypeID.Seaman, WorkplaceID.SteeringWheelControlling, SailorBackgroundID.None),
                Sailor(SailorTypeID.Seaman, WorkplaceID.Riggers, SailorBackgroundID.None),
                Sailor(SailorTypeID.Able, WorkplaceID.CannonLeft1, SailorBackgroundID.None),
                Sailor(SailorTypeID.Able, WorkplaceID.CannonRight1, SailorBackgroundID.None));
        }

        // After the world's data: the prefabs' marker spots are the world's ship spots; the trader's ship has its own scene.
        partial void CreateNpcShipPrefab()
        {
            NpcShipPrefab = MainScene.NpcShipPrefab<NPCShipRefs>(this, "NPCShip", EnemyShipMarkerSpot);
            WorldObjectScenes[TraderShipScenePath] = MainScene.NpcShipPrefab<TraderShipRefs>(this, "TraderShip", TraderShipMarkerSpot);
        }
    }
}
