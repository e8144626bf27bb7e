/*
 * Describes a ship's starting setup and turns it into fresh save records. GetShipData takes name
 * and flag from a GameSetupData in the scene, then fills six lowered sails, capacity, starting
 * resources, stats scaled from normalized start values, and per-slot equipment lists. GetTasksData
 * returns task data with empty arrays. The stats params and kill XP values are exposed as-is for
 * other code to read.
 */
using ShipResources;
using System.Collections.Generic;
using UnityEngine;

namespace GameSetup
{
    [CreateAssetMenu(menuName = "SO/Entity preset")]
    public class EntityPreset : ScriptableObject
    {
        [SerializeField]
        private int _cannonsCount;
        [SerializeField]
        private StartShipStat[] _shipStats;
        [SerializeField]
        protected int _baseCapacity;
        [SerializeField]
        protected List<ResourceInSet> _resourcesOnStart;
        [SerializeField]
        private ShipSailsData _shipSailsData;
        [SerializeField]
        private Stats.EnemyShipStatsParams _statsParams;
        [SerializeField]
        private float _captainXPGainOnKill;
        [SerializeField]
        private float _sailorXPGainOnKill;
        
        public int BaseCapacity => _baseCapacity;
        public List<ResourceInSet> ResourcesOnStart => _resourcesOnStart;
        public ShipSailsData ShipSailsData => _shipSailsData;
        public Stats.EnemyShipStatsParams StatsParams => _statsParams;
        public float CaptainXpGainOnKill => _captainXPGainOnKill;
        public float SailorXpGainOnKill => _sailorXPGainOnKill;

        public SaveSystem.ShipData GetShipData()
        {
            var shipData = new SaveSystem.ShipData();
            
            // A GameSetupData must be present in the scene, since its ship name and chosen flag
            // are read straight away.
            var gameSetupData = FindObjectOfType<Scenario.GameSetupData>();
            shipData.ShipName.Value = gameSetupData.ShipName;
            shipData.FlagID.Value = gameSetupData.ChosenFlagID;

            // The sail count is fixed at 6 whatever the preset; every sail starts as BoolID.False
            // and the current raised-state ID starts at 0.
            shipData.SailsCount.Value = 6;
            shipData.SailsRaisedState.Value = new SaveSystem.SaveSystemHelpers.BoolID[shipData.SailsCount.Value].Populate(SaveSystem.SaveSystemHelpers.BoolID.False);
            shipData.ShipCurrentSailsRaisedStateID.Value = 0;

            shipData.PlayerShipCapacity.Value = _baseCapacity;
            
            // Resources
            shipData.ResourcesTypesID.Value = new ushort[_resourcesOnStart.Count];
            // Resource types and amounts are parallel arrays, one slot per starting resource in
            // list order.
            shipData.ResourcesAmounts.Value = new int[_resourcesOnStart.Count];
            shipData.RationsCurrentDelta.Value = 0f;
            shipData.RationsCurrentMode.Value = 3;
            shipData.RationsNextFoodIndexToSpend.Value = 0;
            shipData.WorkingCurrentMode.Value = 1;
            int resIndex = 0;
            foreach (var resourceInSet in _resourcesOnStart)
            {
                shipData.ResourcesTypesID.Value[resIndex] = (ushort)resourceInSet.ResourceID;
                shipData.ResourcesAmounts.Value[resIndex] = resourceInSet.Amount;
                resIndex++;
            }
            
            // Stats
            foreach (var stat in _shipStats)
            {
                // Tutorial scenarios start every listed stat at full; otherwise the normalized
                // start value scales MaxValue, e.g. 0.6 with MaxValue 200 gives 120.
                float statNormalizedValueOnStart = (Quests.QuestsAccessor.IsScenarioTutorial ? 1f : stat.ValueOnStartNormalized);
                var statValue = statNormalizedValueOnStart * stat.StatParams.MaxValue;
                switch (stat.Key)
                {
                    case SaveSystem.SaveVarKey.ShipStatHull:
                        shipData.ShipStatHull.Value = statValue;
                        break;
                    case SaveSystem.SaveVarKey.ShipStatGuns:
                        shipData.ShipStatGuns.Value = statValue;
                        break;
                    case SaveSystem.SaveVarKey.ShipStatSailing:
                        shipData.ShipStatSailing.Value = statValue;
                        break;
                    case SaveSystem.SaveVarKey.ShipStatCrewMorale:
                        shipData.ShipStatCrewMorale.Value = statValue;
                        break;
                    // Stats with any other save key are skipped and leave their ShipData field
                    // unset here.
                    default:
                        break;
                }
            }
            
            
            // Items (equipment)
            var playerShipEquipmentItems = new Dictionary<ItemAssignmentID, List<Interactables.InteractableObjectID>>();
            // Every slot from None up to COUNT gets its own list, so the Decoration, Halt and
            // Cannons lookups below find one.
            for (var i = ItemAssignmentID.None; i < ItemAssignmentID.COUNT; i++)
                playerShipEquipmentItems.Add(i, new List<Interactables.InteractableObjectID>());
            // Three identical decoration flags and one storage item are always fitted; the number
            // of cannons comes from _cannonsCount.
            playerShipEquipmentItems[ItemAssignmentID.Decoration].Add(Interactables.InteractableObjectID.GameDecorationFlag0);
            playerShipEquipmentItems[ItemAssignmentID.Decoration].Add(Interactables.InteractableObjectID.GameDecorationFlag0);
            playerShipEquipmentItems[ItemAssignmentID.Decoration].Add(Interactables.InteractableObjectID.GameDecorationFlag0);

            playerShipEquipmentItems[ItemAssignmentID.Halt].Add(Interactables.InteractableObjectID.GameStatItemStorage0);
            
            for (var i = 0; i < _cannonsCount; i++)
                playerShipEquipmentItems[ItemAssignmentID.Cannons].Add(Interactables.InteractableObjectID.GameStatItemCannon0);
            
            // The dictionary is flattened into an array indexed by each slot's int value, with
            // every item ID cast to ushort.
            shipData.ShipEquipmentItemsIDs.Value = new List<ushort>[(int)ItemAssignmentID.COUNT];
            for (var i = ItemAssignmentID.None; i < ItemAssignmentID.COUNT; i++)
            {
                shipData.ShipEquipmentItemsIDs.Value[(int)i] = new List<ushort>();
                for (var j = 0; j < playerShipEquipmentItems[i].Count; j++)
                    shipData.ShipEquipmentItemsIDs.Value[(int)i].Add((ushort)playerShipEquipmentItems[i][j]);
            }

            return shipData;
        }

        /// <summary>
        /// A new game gets empty task arrays and -1 for the cook and blacksmith group task indexes.
        /// </summary>
        public SaveSystem.TasksData GetTasksData()
        {
            var tasksData = new SaveSystem.TasksData
            {
                PlayerWorkplacesIDsWithTasks = {Value = new ushort[0]},
                PlayerTasksIDs = {Value = new ushort[0]},
                PlayerTasksRepeatTimes = {Value = new short[0]},
                PlayerTasksTimesLeft = {Value = new short[0]},
                GroupTaskIndex_Cook = {Value = -1},
                GroupTaskIndex_Blacksmith = {Value = -1}
            };

            return tasksData;
        }
    }
}
