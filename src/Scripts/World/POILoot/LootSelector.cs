/*
 * Resolves a click on a world loot box into one reward and applies it straight away. Init stores
 * the game systems and subscribes to the static LootBox click event, and OnDisable unsubscribes.
 * On each click, GetLoot picks at most one outcome and reports it through one of three callbacks,
 * which stage it in the _current fields. OnTakeLoot then grants the staged experience, sailor and
 * resources, raises the matching events and clears the stage. A staged sailor is already added to
 * the game while it is being staged, which is why discarding it means killing that sailor.
 */
using Combat.Naval;
using Initializers;
using Interactables;
using AlvaNex;
using ShipResources;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using World;

namespace POILoot
{
    public class LootSelector : MonoBehaviour
    {
        public event Action<ushort> OnLootExp = delegate { };
        public event Action<Sailor> OnLootSailor = delegate { };
        /// <summary>
        /// Resource types and amounts are sent as two parallel arrays with the same index.
        /// </summary>
        public event Action<ResourceInCollection[], int[]> OnLootResource = delegate { };    

        /// <summary>
        /// Staged resources by ID; OnResource keeps only the first amount seen for each ID.
        /// </summary>
        private Dictionary<InteractableObjectID, int> _currentResourcesToLoot = new Dictionary<InteractableObjectID, int>();

        private GameSetup.SailorsBackgroundsData _sailorsBackgroundsData;

        private LootData _lootData;

        private Sailors.WorkersRegistry _playerWorkersRegistry;

        private Interactables.InteractableObjectsRegistry _interactableObjectsRegistry;

        private SailorsInitializer _sailorsInitializer;

        private ShipResourcesHolder _shipResourcesHolder;

        private CaptainExp.CaptainExp _captainExp;

        /// <summary>
        /// Zero means no experience is staged; OnTakeLoot checks for greater than zero.
        /// </summary>
        private ushort _currentExpToLoot;
        private Sailor _currentSailorToLoot;

        public void Init(
            GameSetup.SailorsBackgroundsData sailorsBackgroundsData,
            LootData lootData,
            Sailors.WorkersRegistry playerWorkersRegistry,
            Interactables.InteractableObjectsRegistry interactableObjectsRegistry,
            SailorsInitializer sailorsInitializer,
            ShipResourcesHolder shipResourcesHolder,
            CaptainExp.CaptainExp captainExp)
        {
            _sailorsBackgroundsData = sailorsBackgroundsData;
            _lootData = lootData;
            _playerWorkersRegistry = playerWorkersRegistry;
            _interactableObjectsRegistry = interactableObjectsRegistry;
            _sailorsInitializer = sailorsInitializer;
            _shipResourcesHolder = shipResourcesHolder;
            _captainExp = captainExp;

            // The event is static, so any loot box raises it without a reference to this object.
            LootBox.OnLootBoxClick += OnLootBoxClick;
        }

        private void OnDisable()
        {
            LootBox.OnLootBoxClick -= OnLootBoxClick;
        }

        private void Clear()
        {
            _currentExpToLoot = 0;
            _currentSailorToLoot = null;
            _currentResourcesToLoot.Clear();
        }

        /// <summary>
        /// Looting has no confirmation step: the reward is staged and granted in the same call.
        /// </summary>
        private void OnLootBoxClick(LootBox lootBox)
        {
            GetLoot(lootBox, OnSailor, OnExp, OnResource);

            OnTakeLoot();
        }
        
        private void OnTakeLoot()
        {
            if (_currentExpToLoot > 0)
            {
                // The captain gets the experience before listeners are told about it.
                _captainExp.AddExp(_currentExpToLoot);
                OnLootExp(_currentExpToLoot);
            }

            // Uses Unity object truthiness, so a destroyed sailor counts as absent.
            if (_currentSailorToLoot)
            {
                OnLootSailor(_currentSailorToLoot);
            }

            if (_currentResourcesToLoot.Count > 0)
            {
                ResourceInCollection[] res = new ResourceInCollection[_currentResourcesToLoot.Count];
                int[] values = new int[_currentResourcesToLoot.Count];
                int i = 0;
                // Each staged ID is added to the ship and its collection entry is stored at the
                // same index as its amount. For example, one staged log of 5 gives res with the
                // log entry and values [5].
                foreach (var item in _currentResourcesToLoot)
                { 
                    _shipResourcesHolder.AddResource(item.Key, item.Value); 
                    res[i] = _shipResourcesHolder.ResourcesCollection.Resources.Find(t => t.InteractableObjectType == item.Key);                
                    values[i] = item.Value;
                    i++;
                }
                OnLootResource(res, values);                
            }

            Clear();
        }

        private void OnDiscardLoot()
        {
            if (_currentSailorToLoot)
            {
                // The sailor joined the crew when it was staged, so discarding must kill it
                // quietly instead of just clearing the reference.
                _currentSailorToLoot.SailorStats.SilentKill();
            }
            Clear();
        }

        private void OnSailor(GameSetup.SailorBackgroundID sailorPresetID)
        {
            var background = _sailorsBackgroundsData.Backgrounds.Find(t => t.SailorBackgroundID == sailorPresetID);
            // An unknown background ID stages nothing, so no sailor is looted.
            if (background == null) return;
            UnityEngine.Debug.Log("loot sailor");
            _sailorsInitializer.AddNewSailorInGame(background, _interactableObjectsRegistry);
            // Takes the last living worker as the sailor that AddNewSailorInGame just created.
            Sailor sailorToLoot = _playerWorkersRegistry.AliveWorkers[_playerWorkersRegistry.AliveWorkers.Count - 1].Sailor;
            _currentSailorToLoot = sailorToLoot;
        }

        private void OnExp (ushort exp)
        {
            UnityEngine.Debug.Log($"loot exp {exp}");
            _currentExpToLoot = exp;
        }

        private void OnResource (InteractableObjectID resourceID, int amount)
        {
            UnityEngine.Debug.Log($"Loot {resourceID} {amount}");
            // A later amount for an ID that is already staged is dropped and not added to the
            // first.
            if (_currentResourcesToLoot.ContainsKey(resourceID) == false)
            {
                _currentResourcesToLoot.Add(resourceID, amount);               
            }            
        }

        /// <summary>
        /// Chooses one outcome by priority: a raft sailor if the crew has room, then the fixed log
        /// reward, then a weighted pick from the barrel or chest table. Exactly one callback is
        /// invoked, or none when nothing applies.
        /// </summary>
        private void GetLoot(LootBox lootBox, Action<GameSetup.SailorBackgroundID> onLootSailor,
                                              Action<ushort> onLootExp,                         
                                              Action<InteractableObjectID, int> onLootResource)
        {
            // A raft found when the crew is full fails this check, and the later checks don't
            // match it, so it ends in "Loot nothing".
            if ((_playerWorkersRegistry.AliveWorkers.Count < Sailors.WorkersRegistry.MAX_SAILORS_DEFAULT) && (lootBox.WorldObjectMarker.WorldObjectParams.WorldObjectID == WorldObjectID.SailorOnRaft))
            {                
                onLootSailor?.Invoke(_lootData.SailorBackgroundID);
                return;
            }

            if (lootBox.WorldObjectMarker.WorldObjectParams.WorldObjectID == WorldObjectID.Log)
            {
                onLootResource?.Invoke(_lootData.LogID, _lootData.LogAmount);
                return;
            }

            List<POILootResourceData> lootDescription = null;

            if (lootBox.WorldObjectMarker.WorldObjectParams.WorldObjectID == WorldObjectID.Barrel)
                lootDescription = _lootData.ResourcesInBarrel;
            
            if (lootBox.WorldObjectMarker.WorldObjectParams.WorldObjectID == WorldObjectID.Chest)
                lootDescription = _lootData.ResourcesInChest;
                        
            if (lootDescription != null)
            {
                POILootResourceData lootResource = null;
                // Cumulative roulette pick: the table's chances are added up in order until the
                // roll falls inside one.
                float random = Randomizer.GetRandom(0f, 1f);
                float chance = 0f;
                for (int i = 0; i < lootDescription.Count; i++)
                {
                    // The last entry's cumulative value is overwritten with 1, so any roll up to 1
                    // matches it. With chances 0.5, 0.3 and 0.2, a roll of 0.65 fails 0.5 and
                    // passes 0.8, picking the second entry. A roll of 0.95 reaches the last entry,
                    // where 0.95 is at most 1 + 0.2.
                    if (i == lootDescription.Count - 1)  chance = 1f;
                    if (random <= (lootDescription[i].Chance + chance))
                    {
                        lootResource = lootDescription[i];
                        break;
                    } else
                    {
                        chance += lootDescription[i].Chance;
                    }
                }

                // Because the last entry always matches, this happens only when the table is
                // empty.
                if (lootResource == null)
                {
                    UnityEngine.Debug.Log("Trying to loot resource, but random is broken");
                    return;
                }

                // Captain journal entries go to the experience callback, with the rolled amount
                // cast to ushort, and not to the resource path.
                if (lootResource.ResourceID == InteractableObjectID.CaptainJournalExp)
                {                  
                    onLootExp?.Invoke((ushort)Randomizer.GetRandom(lootResource.AmountMinMax.x, lootResource.AmountMinMax.y));
                    return;
                }
                                
                onLootResource?.Invoke(lootResource.ResourceID, Randomizer.GetRandom(lootResource.AmountMinMax.x, lootResource.AmountMinMax.y));
                return;
            }

            UnityEngine.Debug.Log("Loot nothing");
        }
    }
}
