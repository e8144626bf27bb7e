/*
 * Fills the post-combat screen: Show writes both sides' accuracy, crit rate, lost sailors and
 * damage, rebuilds the loot list, and lays out surviving sailors as portraits in a water area.
 * Clicking a portrait moves it and its sailor between the water and taken sides, keeping the data
 * lists and the GUI entry lists in step; the bulk methods repeat that click. Okay hands the taken
 * sailors to the CombatHandler saved by Show, so Show must run before Okay.
 */
using System.Collections.Generic;
using System.Linq;
using Expeditions;
using Interactables;
using Pathfinding;
using ShipResources;
using TMPro;
using UnityEngine;
using Workplaces;
using Random = UnityEngine.Random;

namespace Combat.Naval
{
    public class GUIPostCombat : ScreenGUI
    {
        [SerializeField] private GUILootEntry _lootEntryPrefab;
        [SerializeField] private RectTransform _lootRoot;

        [SerializeField] private TextMeshProUGUI _playerAccuracy;
        [SerializeField] private TextMeshProUGUI _playerCritAccuracy;
        [SerializeField] private TextMeshProUGUI _playerSailorsLost;
        [SerializeField] private TextMeshProUGUI _playerDealtDamage_Hull;
        [SerializeField] private TextMeshProUGUI _playerDealtDamage_Guns;
        [SerializeField] private TextMeshProUGUI _playerDealtDamage_Sailing;
        [SerializeField] private TextMeshProUGUI _playerDealtDamage_Morale;
        
        [SerializeField] private TextMeshProUGUI _enemyAccuracy;
        [SerializeField] private TextMeshProUGUI _enemyCritAccuracy;
        [SerializeField] private TextMeshProUGUI _enemySailorsLost;
        [SerializeField] private TextMeshProUGUI _enemyDealtDamage_Hull;
        [SerializeField] private TextMeshProUGUI _enemyDealtDamage_Guns;
        [SerializeField] private TextMeshProUGUI _enemyDealtDamage_Sailing;
        [SerializeField] private TextMeshProUGUI _enemyDealtDamage_Morale;
        
        /// <summary>
        /// Spawned loot rows from the previous Show, destroyed and replaced on the next call.
        /// </summary>
        private List<GUILootEntry> _lootEntries = new List<GUILootEntry>();

        private CombatHandler _combatHandler;

        /// <summary>
        /// Each call discards earlier loot and sailor entries and the taken list before building
        /// new ones, so the screen can be reopened for another battle.
        /// </summary>
        public void Show(CombatHandler combatHandler, CombatStatistics playerStatistics, CombatStatistics enemyStatistics, List<Resource> resources, List<Sailor> aliveSailors)
        {
            _combatHandler = combatHandler;
            
            // Player
            var playerAccuracyText = playerStatistics.ShotsCount > 0 ? $"{playerStatistics.HitsCount}/{playerStatistics.ShotsCount} ({(float)playerStatistics.HitsCount / playerStatistics.ShotsCount * 100:F0}%)" : "0/0 (0%)";
            // For 7 hits from 10 shots this reads "7/10 (70%)"; F0 rounds, so 2 of 3 shows 67%.
            // Zero shots gives fixed text instead of a NaN percentage.
            _playerAccuracy.text = playerAccuracyText;
            
            var playerCritAccuracyText = playerStatistics.HitsCount > 0 ? $"{playerStatistics.HitsCriticalCount}/{playerStatistics.HitsCount} ({(float)playerStatistics.HitsCriticalCount / playerStatistics.HitsCount * 100:F0}%)" : "0/0 (0%)";
            // Crit rate is measured against hits, not shots, and falls back to the same fixed text
            // when there are no hits.
            _playerCritAccuracy.text = playerCritAccuracyText;

            // Negative lost counts are shown as 0.
            _playerSailorsLost.text = $"{(playerStatistics.LostSailorsCount > 0 ? playerStatistics.LostSailorsCount : 0)}";
            
            _playerDealtDamage_Hull.text = $"{(int)playerStatistics.DamageDealt_Hull}";
            _playerDealtDamage_Guns.text = $"{(int)playerStatistics.DamageDealt_Guns}";
            _playerDealtDamage_Sailing.text = $"{(int)playerStatistics.DamageDealt_Sails}";
            // Morale damage adds 3 per sailor the enemy lost; with 12.5 dealt and 4 lost that is
            // 24.5, and the int cast truncates it to "24".
            _playerDealtDamage_Morale.text = $"{(int)(playerStatistics.DamageDealt_Morale + (enemyStatistics.LostSailorsCount > 0 ? enemyStatistics.LostSailorsCount : 0) * 3)}";

            // Enemy
            var enemyAccuracyText = enemyStatistics.ShotsCount > 0 ? $"{enemyStatistics.HitsCount}/{enemyStatistics.ShotsCount} ({(float)enemyStatistics.HitsCount / enemyStatistics.ShotsCount * 100:F0}%)" : "0/0 (0%)";
            _enemyAccuracy.text = enemyAccuracyText;
            
            var enemyCritAccuracyText = enemyStatistics.HitsCount > 0 ? $"{enemyStatistics.HitsCriticalCount}/{enemyStatistics.HitsCount} ({(float)enemyStatistics.HitsCriticalCount / enemyStatistics.HitsCount * 100:F0}%)" : "0/0 (0%)";
            _enemyCritAccuracy.text = enemyCritAccuracyText;
            
            _enemySailorsLost.text = $"{(enemyStatistics.LostSailorsCount > 0 ? enemyStatistics.LostSailorsCount : 0)}";

            _enemyDealtDamage_Hull.text = $"{(int)enemyStatistics.DamageDealt_Hull}";
            _enemyDealtDamage_Guns.text = $"{(int)enemyStatistics.DamageDealt_Guns}";
            _enemyDealtDamage_Sailing.text = $"{(int)enemyStatistics.DamageDealt_Sails}";
            // The enemy's morale figure counts the player's lost sailors, mirroring the player
            // side.
            _enemyDealtDamage_Morale.text = $"{(int)(enemyStatistics.DamageDealt_Morale + (playerStatistics.LostSailorsCount > 0 ? playerStatistics.LostSailorsCount : 0) * 3)}";

            // Loot            
            _lootEntries.ForEach(t => Destroy(t.gameObject));
            // Emptying the list after destroying its objects keeps it tracking only the rows built
            // below.
            _lootEntries.Clear();
            
            for (var index = 0; index < resources.Count; index++)
            {
                var lootEntry = Instantiate(_lootEntryPrefab, _lootRoot);
                lootEntry.Init(resources[index]);
                _lootEntries.Add(lootEntry);
            }
            
            // Sailors
            _guiSailorsInWaterEntries.ForEach(t => Destroy(t.gameObject));
            // Both portrait areas are cleared, so every sailor starts under the water root again.
            _guiSailorsInWaterEntries.Clear();
            _guiSailorsTakenEntries.ForEach(t => Destroy(t.gameObject));
            _guiSailorsTakenEntries.Clear();

            _sailorsTaken.Clear();
            // The caller's list is held by reference, not copied, so moving sailors later removes
            // from and adds to that same list.
            _sailorsInWater = aliveSailors;

            for (var index = 0; index < _sailorsInWater.Count; index++)
            {
                InitSailorEntry(_sailorsInWater[index]);
            }
            
            Show();
        }

        [SerializeField] private GUISailorInteractablePostCombat _guiSailorPortraitPrefab;
        [SerializeField] private RectTransform _sailorsInWaterRoot;

        [SerializeField] private RectTransform _sailorsTakenRoot;
        
        /// <summary>
        /// _sailorsInWater and _sailorsTaken hold the sailors; the two entry lists hold the
        /// matching portraits, and a click moves an item in each pair together.
        /// </summary>
        private List<Sailor> _sailorsInWater = new List<Sailor>();
        private List<GUISailorInteractablePostCombat> _guiSailorsInWaterEntries = new List<GUISailorInteractablePostCombat>();

        private List<Sailor> _sailorsTaken = new List<Sailor>();
        private List<GUISailorInteractablePostCombat> _guiSailorsTakenEntries = new List<GUISailorInteractablePostCombat>();

        [SerializeField] private GUIFilterButton _filterSum;
        [SerializeField] private GUIFilterButton _filterCraft;
        [SerializeField] private GUIFilterButton _filterFitness;
        [SerializeField] private GUIFilterButton _filterCombat;
        [SerializeField] private GUIFilterButton _filterPerception;

        private System.Action _lastSortOperation;
        
        /// <summary>
        /// Portraits are created under the water root and registered in the water entry list,
        /// matching where Show puts their sailors.
        /// </summary>
        private void InitSailorEntry(Sailor sailor)
        {
            var workerEntry = Instantiate(_guiSailorPortraitPrefab, _sailorsInWaterRoot);
            workerEntry.Init(null, sailor.TaskWorker, OnWorkerEntryClick, new GUISailorInteractableParams(false, false, true));
            _guiSailorsInWaterEntries.Add(workerEntry);
        }
        
        /// <summary>
        /// Direction comes from where the sailor is now: a sailor in the water moves to taken,
        /// anything else moves to the water. The portrait's side is decided separately from the
        /// entry lists, then the portrait is reparented under the opposite root.
        /// </summary>
        private void OnWorkerEntryClick(GUISailorInteractable entry)
        {
            var guiSailorPostCombat = entry as GUISailorInteractablePostCombat;
            
            var fromCollection = _sailorsInWater.Contains(entry.AssignedWorker.Sailor) ? _sailorsInWater : _sailorsTaken;
            var toCollection = fromCollection == _sailorsInWater ? _sailorsTaken : _sailorsInWater;
            
            var sailor = entry.AssignedWorker.Sailor;
            fromCollection.Remove(sailor);
            toCollection.Add(sailor);
            
            var rootTransform = _guiSailorsInWaterEntries.Contains(guiSailorPostCombat) ? _sailorsTakenRoot : _sailorsInWaterRoot;
            var entriesCollectionFrom = _guiSailorsInWaterEntries.Contains(guiSailorPostCombat) ? _guiSailorsInWaterEntries : _guiSailorsTakenEntries;
            var entriesCollectionTo = entriesCollectionFrom == _guiSailorsInWaterEntries ? _guiSailorsTakenEntries : _guiSailorsInWaterEntries;
                        
            entriesCollectionFrom.Remove(guiSailorPostCombat);
            entriesCollectionTo.Add(guiSailorPostCombat);
            
            guiSailorPostCombat.transform.SetParent(rootTransform);
        }

        public void AllSailorsToShip()
        {
            // Walking backwards matters because each click removes the current entry from this
            // list; with 3 entries it visits 2, 1, 0 without skipping any.
            for (int i = _guiSailorsInWaterEntries.Count - 1; i >= 0; i--)
            {
                OnWorkerEntryClick(_guiSailorsInWaterEntries[i]);
            }
        }

        public void AllSailorsToWater()
        {
            // Same reverse walk over the taken portraits, sending each back to the water.
            for (int i = _guiSailorsTakenEntries.Count - 1; i >= 0; i--)
            {
                OnWorkerEntryClick(_guiSailorsTakenEntries[i]);
            }
        }
        
        public void Okay()
        {
            // Only sailors in the taken list are passed on; those left in the water are not.
            _combatHandler.ConfirmEndBattle(_sailorsTaken);
            Hide();
        }
        
    }
}
