/*
 * Tracks the crew that encounter scripts act on and carries out queries and effects on that crew.
 * The constructor wraps every alive worker except the captain in an EncounterSailor, stored in
 * AllSailors under the sailor's UniqueID. It then subscribes to new workers and to assignment
 * changes on the Marines workplace. Public methods take a group selector ("among"), an optional
 * position in that group and action or skill strings, and return boxed numbers or text. They
 * resolve the group through TargetList, narrow it with FilterIDs and FilteredSailorsByAction, then
 * read or change sailor stats. Equipment bonuses come from SailorItemEffects, which reads either
 * the ship's expedition stock or each sailor's two items, depending on IsCurrentEncounterEvent.
 * Clear must be called to drop every subscription made here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interactables;
using AlvaNex;
using Sailors;
using ShipResources;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using Stats;
using Tasks;
using Traits;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using Workplaces;
using Math = System.Math;
using Random = UnityEngine.Random;

namespace Encounters
{
    public class EncountersSquad
    {
        /// <summary>
        /// Lower bound on squad size. The Marines check in OnMarinesChanged tests for more than
        /// zero occupied slots, which matches this value of 1.
        /// </summary>
        public const int MINIMUM_SAILORS_IN_SQUAD = 1;

        #region ---references---

        /// <summary>
        /// Resolves unique IDs to live workers. RemoveDeadOnShipSailors treats a null result as a
        /// sailor who is gone.
        /// </summary>
        private WorkersRegistry _workersRegistry;
        private WorkplacesRegistry _workplacesRegistry;
        /// <summary>
        /// Ship stock: items are taken from it when an equipped sailor dies, and its expedition
        /// resources supply effects when IsCurrentEncounterEvent is true.
        /// </summary>
        private ShipResourcesHolder _shipResourcesHolder;
        private ResourcesCollectionSO _resourcesCollection;
        private TraitsCollectionSO _traitsCollection;
        /// <summary>
        /// The Marines workplace fetched in the constructor. Its occupied slots make up the squad
        /// used by SetSquadReadinessState and decide SailorsCountInSquadFit.
        /// </summary>
        public Marines Marines { get; protected set; }
        #endregion
        
        /// <summary>
        /// Every registered sailor keyed by Sailor.UniqueID. Most methods index it directly, so any
        /// ID they get from a group list must already be registered here or the indexer throws.
        /// </summary>
        public ReactiveDictionary<ushort, EncounterSailor> AllSailors = new ReactiveDictionary<ushort, EncounterSailor>();
        /// <summary>
        /// Switches SailorItemEffects from the sailor's own two items to all in-stock expedition
        /// resources of the ship.
        /// </summary>
        public bool IsCurrentEncounterEvent { get; set; }
        
        /// <summary>
        /// The sailors currently chosen for a scene. TargetList(-1) reads them, and the
        /// SetRandomSailorsAsActors and SetAllSailorsAsActorsBasedOnLoyalty methods refill it.
        /// </summary>
        public ReactiveDictionary<ushort, EncounterSailor> Actors = new ReactiveDictionary<ushort, EncounterSailor>();
        /// <summary>
        /// True while at least one Marines slot holds a worker. Updated only from OnMarinesChanged,
        /// so it stays false until the first assignment change.
        /// </summary>
        public ReactiveProperty<bool> SailorsCountInSquadFit { get; protected set; } = new ReactiveProperty<bool>();
        
        /// <summary>
        /// Subscriptions made in the constructor, disposed in Clear.
        /// </summary>
        List<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Per-sailor subscriptions keyed by UniqueID, created in OnNewSailor and disposed when the
        /// sailor is purged or on Clear.
        /// </summary>
        Dictionary<ushort, List<IDisposable>> _sailorsInSquadDisposables = new Dictionary<ushort, List<IDisposable>>();

        public int MAXIMUM_SAILORS_IN_SQUAD { get; } = 5;

        public EncountersSquad(WorkersRegistry workersRegistry, WorkplacesRegistry workplacesRegistry, ShipResourcesHolder shipResourcesHolder, 
            ResourcesCollectionSO resourcesCollection, TraitsCollectionSO traitsCollection)
        {
            _workersRegistry = workersRegistry;
            _workplacesRegistry = workplacesRegistry;
            _shipResourcesHolder = shipResourcesHolder;
            _resourcesCollection = resourcesCollection;
            _traitsCollection = traitsCollection;
            
            // The cast to Marines gives null if the registry holds another type under this ID, and
            // the event hookups below would then throw.
            Marines = _workplacesRegistry.GetWorkplaceByID(WorkplaceID.Marines) as Marines;
            
            Marines.OnWorkerAssignedToWorkplaceLocal += OnMarinesChanged;
            Marines.OnWorkerRemovedFromWorkplaceLocal += OnMarinesChanged;
            
            // Registers the crew alive at construction time. The captain is skipped so that
            // encounter effects never pick them from the initial crew.
            foreach (var t in workersRegistry.AliveWorkers)
            {
                if(t == workersRegistry.Captain) continue;
                
                OnNewSailor(t);
            }
            
            // Workers added later go through OnNewSailor as well. The subscription is kept in
            // _disposables so Clear can end it.
            _workersRegistry.AliveWorkers.ObserveAdd().Subscribe(x =>
            {
                OnNewSailor(x.Value);
            }).AddTo(_disposables);
        }

        /// <summary>
        /// Runs on every Marines assign or remove. It first purges sailors whose worker no longer
        /// exists, then resets both desired items of the changed worker's sailor to None, then
        /// recomputes whether the squad has anyone in it.
        /// </summary>
        void OnMarinesChanged(Workplace workplace, TaskWorker worker)
        {
            RemoveDeadOnShipSailors(ref AllSailors);
            
            if (AllSailors.ContainsKey(worker.Sailor.UniqueID))
            {
                AllSailors[worker.Sailor.UniqueID].SetDesiredItem_First(InteractableObjectID.None);
                AllSailors[worker.Sailor.UniqueID].SetDesiredItem_Second(InteractableObjectID.None);
            }
            
            // Counts only slots whose value is non-null. Example: slots [A, null, null] give 1 >
            // 0, so the value is true.
            SailorsCountInSquadFit.Value = Marines.WorkersAssigned.Count(t => t.Value != null) > 0;
        }

        /// <summary>
        /// Lets outside code purge gone sailors without an assignment change.
        /// </summary>
        public void UpdateSailors()
        {
            RemoveDeadOnShipSailors(ref AllSailors);
        }

        /// <summary>
        /// Ignores IDs already registered, so duplicate add notifications create no second entry or
        /// subscription.
        /// </summary>
        private void OnNewSailor(TaskWorker worker)
        {
            if (!AllSailors.ContainsKey(worker.Sailor.UniqueID))
            {
                AllSailors.Add(worker.Sailor.UniqueID, new EncounterSailor(worker.Sailor, _resourcesCollection));
                _sailorsInSquadDisposables.Add(worker.Sailor.UniqueID, new List<IDisposable>());
                
                // Every change of the sailor's InCondition flag re-runs the health check. The
                // subscription is stored per sailor so it can be disposed when that sailor is
                // purged.
                worker.Sailor.SailorStats.InCondition.Subscribe(x =>
                {
                    CheckSquadSailorHealth(worker.Sailor);
                }).AddTo(_sailorsInSquadDisposables[worker.Sailor.UniqueID]);
            }
        }

        /// <summary>
        /// Does nothing while the sailor is in condition. When the sailor is out of condition and
        /// no longer alive, one unit of each item assigned to them is taken from the ship's
        /// resources, so a dead sailor's gear leaves the stock. The AllSailors indexer requires the
        /// sailor to still be registered.
        /// </summary>
        private void CheckSquadSailorHealth(Sailor sailor)
        {
            if(sailor.SailorStats.InCondition.Value == true) return;
            
            if (!sailor.SailorStats.Sailor.SailorStats.IsAlive)
            {
                var squadSailor = AllSailors[sailor.UniqueID];
                
                if (squadSailor.AssignedItem_First.Value != InteractableObjectID.None)
                    _shipResourcesHolder.TakeResource(squadSailor.AssignedItem_First.Value, 1);
                
                if (squadSailor.AssignedItem_Second.Value != InteractableObjectID.None)
                    _shipResourcesHolder.TakeResource(squadSailor.AssignedItem_Second.Value, 1);
            }
        }

        /// <summary>
        /// Walks the dictionary from the last entry down with ElementAt, so removing an entry does
        /// not move the entries still to be visited. A sailor counts as gone when the workers
        /// registry returns null for their ID. Their subscriptions are disposed and dropped before
        /// the entry is removed.
        /// </summary>
        private void RemoveDeadOnShipSailors(ref ReactiveDictionary<ushort, EncounterSailor> _sailors)
        {
            for (int t = _sailors.Count - 1; t >= 0; t--)
            {
                var uniqueIDToSailors = _sailors.ElementAt(t);
                if (_workersRegistry.GetWorkerByUniqueID(uniqueIDToSailors.Key) == null)
                {
                    if (_sailorsInSquadDisposables.ContainsKey(uniqueIDToSailors.Key))
                    {
                        _sailorsInSquadDisposables[uniqueIDToSailors.Key].DisposeAndClear();
                        _sailorsInSquadDisposables.Remove(uniqueIDToSailors.Key);
                    }
                    
                    _sailors.Remove(uniqueIDToSailors.Key);
                }
            }
        }

        /// <summary>
        /// Order: constructor subscriptions first, then per-sailor ones, then the Marines events,
        /// then each EncounterSailor's own Dispose. The AllSailors entries themselves stay in the
        /// dictionary.
        /// </summary>
        public void Clear()
        {
            _disposables.DisposeAndClear();
            
            _sailorsInSquadDisposables.ForEach(t => t.Value.DisposeAndClear());
            _sailorsInSquadDisposables.Clear();
            
            Marines.OnWorkerAssignedToWorkplaceLocal -= OnMarinesChanged;
            Marines.OnWorkerRemovedFromWorkplaceLocal -= OnMarinesChanged;

            foreach (var squadSailor in AllSailors)
            {
                squadSailor.Value.Dispose();
            }
        }

        
        /// <summary>
        /// Null-returning lookup, unlike the direct indexing used elsewhere in this class.
        /// </summary>
        public EncounterSailor GetEncounterSailor(ushort id)
        {
            if (!AllSailors.ContainsKey(id)) return null;
            
            return AllSailors[id];
        }

        /// <summary>
        /// Applies the readiness flag only to sailors in occupied Marines slots. Each such sailor
        /// must be in AllSailors.
        /// </summary>
        public void SetSquadReadinessState(bool v)
        {
            foreach (var task in Marines.WorkersAssigned)
            {
                if(task.Value == null) continue;
                
                AllSailors[task.Value.Sailor.UniqueID].SetReadinessState(v);
            }
        }


        /// <summary>
        /// Sums a skill over the selected group. It returns -1 when the group cannot be resolved,
        /// the skill string is unknown, or an action was named but no one can perform it. With no
        /// action and an empty group it returns 0. Example: fitness values 4 and 6 with no bonuses
        /// give 10.
        /// </summary>
        public object GetSailorsSummarySkill(int among, int specificSailorInListID, string actionString, string skillString)
        {
            var targetList = TargetList(among); if (targetList == null) return -1;
            // FilterIDs and FilteredSailorsByAction both remove items from the list they are
            // given. filteredTargetList and targetList are therefore the same list object.
            targetList = FilterIDs(specificSailorInListID, ref targetList);
            var effect = ActionStringToID(actionString);
            var filteredTargetList = FilteredSailorsByAction(effect, ref targetList);
            if(effect != Ship.EquipmentEffectID.None && filteredTargetList.Count == 0) return -1;
            
            var attribute = StatStringToID(skillString);
            if (attribute == SailorAttributeID.None)
            {
                return -1;
            }

            int skillSummary = 0;
            for (int t = filteredTargetList.Count - 1; t >= 0; t--)
            {
                var sailor = AllSailors[filteredTargetList[t]];
                skillSummary += GetSailorSkillWithAction(sailor, attribute, effect);
            }
            
            return skillSummary;
        }
        
        /// <summary>
        /// Returns the highest skill in the group, counting equipment bonuses for the action. The
        /// running best starts at 0, so an empty group, or one where every value is 0, gives 0.
        /// Failure cases return -1, as in GetSailorsSummarySkill.
        /// </summary>
        public object GetBestSailorSkill(int among, string actionString, string skillString)
        {
            var targetList = TargetList(among); if (targetList == null) return -1;
            var effect = ActionStringToID(actionString);
            var filteredTargetList = FilteredSailorsByAction(effect, ref targetList);
            if(effect != Ship.EquipmentEffectID.None && filteredTargetList.Count == 0) return -1;
            
            var attribute = StatStringToID(skillString);
            if (attribute == SailorAttributeID.None)
            {
                return -1;
            }

            int bestSkillvalue = 0;
            for (int telt = filteredTargetList.Count - 1; telt >= 0; telt--)
            {
                var sailor = AllSailors[filteredTargetList[telt]];
                var skillvalue = GetSailorSkillWithAction(sailor, attribute, effect);
                if (skillvalue > bestSkillvalue)
                {
                    bestSkillvalue = skillvalue;
                }
            }
            
            return bestSkillvalue;
        }

        /// <summary>
        /// Joins SailorStringInfo of each selected sailor with ", " and no trailing separator.
        /// Example: three sailors give "A, B, C". No condition or action filtering happens here,
        /// but dead sailors are already dropped by TargetList.
        /// </summary>
        public object GetSailorsNames(int among, int specificSailorInListID)
        {
            var targetList = TargetList(among); if (targetList == null) return string.Empty;
            targetList = FilterIDs(specificSailorInListID, ref targetList);

            var names = string.Empty;

            for (int t = 0; t < targetList.Count; t++)
            {
                names += AllSailors[targetList[t]].SailorStringInfo() + ((t < targetList.Count - 1) ? (", ") : string.Empty);
            }
            
            return names;
        }

        /// <summary>
        /// Counts sailors in the group who can do the action and whose skill, with bonuses, is at
        /// least minSkillValue. Because noneAllowed is true, an empty or unknown skill string gives
        /// the plain filtered count instead of an error. With the default minimum of 0, every
        /// filtered sailor passes.
        /// </summary>
        public object GetGroupSize(int among, string actionString, string skillString, int minSkillValue = 0)
        {
            var targetList = TargetList(among); if (targetList == null) return 0;
            var effect = ActionStringToID(actionString);
            var filteredTargetList = FilteredSailorsByAction(effect, ref targetList);
            if(effect != Ship.EquipmentEffectID.None && filteredTargetList.Count == 0) return 0;
            
            var attribute = StatStringToID(skillString, true);
            
            if (attribute == SailorAttributeID.None)
            {
                return filteredTargetList.Count;
            }

            int fittedCount = 0;
            for (int t = filteredTargetList.Count - 1; t >= 0; t--)
            {
                var sailor = AllSailors[filteredTargetList[t]];
                
                if (GetSailorSkillWithAction(sailor, attribute, effect) >= minSkillValue)
                {
                    fittedCount++;
                }
            }
            
            return fittedCount;
        }
        
        /// <summary>
        /// Sums loyalty measured from a baseline of 10. Example: loyalties 12 and 7 give 2 + (-3) =
        /// -1, so the result can be negative.
        /// </summary>
        public object GetSailorsLoyalty(int among, int specificSailorInListID)
        {
            var targetList = TargetList(among); if (targetList == null) return 0;
            targetList = FilterIDs(specificSailorInListID, ref targetList);

            int loyaltySummary = 0;
            
            foreach (var id in targetList)
            {
                loyaltySummary += AllSailors[id].Sailor.SailorStats.Loyalty.ValueINT.Value - 10;
            }

            return loyaltySummary;
        }
        

        /// <summary>
        /// Returns the comma-separated names of the sailors picked.
        /// </summary>
        public object KillSailors(int among, int specificSailorInListID, string actionString, int amount)
        {
            var t = DoBadThingsToSailors(among, specificSailorInListID, actionString, amount, true);
            
            return t;
        }
        public object IncapacitateSailors(int among, int specificSailorInListID, string actionString, int amount)
        {
            var t = DoBadThingsToSailors(among, specificSailorInListID, actionString, amount, false);
            
            return t;
        }
        /// <summary>
        /// Picks up to sailorsAmount distinct sailors at random from the filtered group and kills
        /// or incapacitates each one. It returns their names joined by ", ". Example: asking for 5
        /// from a group of 3 affects all 3.
        /// </summary>
        public string DoBadThingsToSailors(int among, int specificSailorInListID, string actionString, int sailorsAmount, bool totallyKill)
        {
            var targetList = TargetList(among); if (targetList == null) return string.Empty;
            targetList = FilterIDs(specificSailorInListID, ref targetList);
            var effect = ActionStringToID(actionString);
            var filteredTargetList = FilteredSailorsByAction(effect, ref targetList);
            if(effect != Ship.EquipmentEffectID.None && filteredTargetList.Count == 0) return "";
            
            // targetList here is the same list object FilteredSailorsByAction already narrowed, so
            // the clamp uses the filtered count.
            var amount = Mathf.Min(sailorsAmount, targetList.Count);
            // Positions not yet chosen. Removing each pick after use prevents the same sailor from
            // being chosen twice.
            var idsAvailableToChoose = new List<int>();
            for (int t = 0; t < targetList.Count; t++)
            {
                idsAvailableToChoose.Add(t);
            }

            var resultStr = string.Empty;
            for (int t = 0; t < amount; t++)
            {
                var randIdID = AlvaNex.Randomizer.GetRandom(0, idsAvailableToChoose.Count);
                var n = idsAvailableToChoose[randIdID];
                var sailor = AllSailors[targetList[n]];
                
                // The separator is written before the damage is applied, so the name text is taken
                // while the sailor is still registered.
                resultStr += AllSailors[targetList[n]].SailorStringInfo() + ((t < amount - 1) ? (", ") : "");

                if(totallyKill) sailor.Sailor.SailorStats.TotallyKill(SailorDamagedFrom.Encounter);
                else sailor.Sailor.SailorStats.Incapacitate(SailorDamagedFrom.Encounter);
                
                idsAvailableToChoose.RemoveAt(randIdID);
            }
            
            return resultStr;
        }
        
        /// <summary>
        /// Deals damage to up to sailorsAmount distinct random sailors from the filtered group and
        /// returns one status line per sailor. The early return covers an action that no one in the
        /// group can perform.
        /// </summary>
        public object DamageRandomSailors(int among, string actionString, int sailorsAmount, int damage)
        {
            var targetList = TargetList(among); if (targetList == null) return string.Empty;
            var effect = ActionStringToID(actionString);
            var filteredTargetList = FilteredSailorsByAction(effect, ref targetList);
            if(effect != Ship.EquipmentEffectID.None && filteredTargetList.Count == 0) return string.Empty;
            
            var amount = Mathf.Min(sailorsAmount, targetList.Count);
            var idsAvailableToChoose = new List<int>();
            for (int t = 0; t < targetList.Count; t++)
            {
                idsAvailableToChoose.Add(t);
            }

            var resultStr = "";
            for (int t = 0; t < amount; t++)
            {
                var randIdID = AlvaNex.Randomizer.GetRandom(0, idsAvailableToChoose.Count);
                var n = idsAvailableToChoose[randIdID];
                idsAvailableToChoose.RemoveAt(randIdID);

                var ID = targetList[n];
                
                // Looks up damage-reduction effects for this sailor; where they come from depends
                // on IsCurrentEncounterEvent.
                var equipmentEffects = SailorItemEffects(AllSailors[ID], Ship.EquipmentEffectID.ENC_DamageReceivedLess);
                var damageAmount = damage;
                // Effect values are added only when there is positive damage to change. Example:
                // damage 10 with one effect of value -3 gives 7.
                if (damageAmount > 0)
                {
                    for (int tt = 0; tt < equipmentEffects.Count; tt++)
            		{
                        damageAmount += (int)equipmentEffects[tt].EffectValue;
            		}
                }


                var sailor = AllSailors[ID];
                if (sailor.Sailor.SailorStats.SailorSpecializationParams.Value != null)
                {
                    if (sailor.Sailor.SailorStats.SailorSpecializationParams.Value
                            .SpecializationID == SailorSpecializationID.Soldier)
                    {
                        // Soldiers take three quarters of the damage, rounded down. Example: 7
                        // becomes FloorToInt(5.25) = 5.
                        damageAmount = Mathf.FloorToInt(damageAmount * 0.75f);
                    }
                }
                // Health is lowered by the final amount. The lookup that follows tells whether the
                // sailor is still registered afterwards.
                sailor.Sailor.SailorStats.ModifyStatValue(StatID.Health, -damageAmount);
                // If the ID has left AllSailors after the health change, the incapacitated text is
                // used instead of the damage amount.
                if (!AllSailors.ContainsKey(ID))
                {
                    resultStr += $"{sailor.Sailor.Name} is incapacitated.";
                }
                else
                {
                    resultStr += $"{sailor.Sailor.Name} received {damageAmount} damage\\n";
                }
                
            }
            
            return resultStr;
        }

        /// <summary>
        /// Applies the same morale change to each selected sailor and sums what ModifyStatValue
        /// returns, cast to int.
        /// </summary>
        public object ChangeSailorsMorale(int among, int specificSailorInListID, int amount)
        {
            var targetList = TargetList(among); if (targetList == null) return 0;
            targetList = FilterIDs(specificSailorInListID, ref targetList);

            int changes = 0;
            
            for (int t = 0; t < targetList.Count; t++)
            {
                changes += (int)AllSailors[targetList[t]].Sailor.SailorStats.ModifyStatValue(StatID.Morale, amount);
            }

            return changes;
        }

        /// <summary>
        /// Adds one loyalty to each alive Pathfinder among all registered sailors. Sailors without
        /// specialization parameters are skipped.
        /// </summary>
        public void AddLoyaltyToPathfinders()
        {
            var squad = TargetList(0);
            if (squad == null) return; 
            
            for (int t = 0; t < squad.Count; t++)
            {
                if (AllSailors[squad[t]].Sailor.SailorStats.SailorSpecializationParams.Value != null &&
                    AllSailors[squad[t]].Sailor.SailorStats.SailorSpecializationParams.Value
                        .SpecializationID == SailorSpecializationID.Pathfinder)
                {
                    AllSailors[squad[t]].Sailor.SailorStats.ModifyStatValue(StatID.Loyalty, 1);
                }
            }
        }
        
        
        /// <summary>
        /// Changes health for each selected sailor. ThickSkinned sailors get a fifth of the amount,
        /// for gains and losses alike. Example: -10 becomes -2.0. The returned sum truncates each
        /// result to int.
        /// </summary>
        public object ChangeSailorsHealth(int among, int specificSailorInListID, int amount)
        {
            var targetList = TargetList(among); if (targetList == null) return 0;
            targetList = FilterIDs(specificSailorInListID, ref targetList);

            int changes = 0;
            
            for (int t = 0; t < targetList.Count; t++)
            {
                float amountToChange = (AllSailors[targetList[t]].Sailor.SailorStats.SkillsAchieved
                                                                 .Contains(SkillID.ThickSkinned))
                                           ? (float)amount * 0.2f
                                           : (float)amount;
                
                changes += (int)AllSailors[targetList[t]].Sailor.SailorStats.ModifyStatValue(StatID.Health, amountToChange);
            }

            return changes;
        }
        
        /// <summary>
        /// Same pattern as ChangeSailorsMorale, but for loyalty.
        /// </summary>
        public object ChangeSailorsLoyalty(int among, int specificSailorInListID, int amount)
        {
            var targetList = TargetList(among); if (targetList == null) return 0;
            targetList = FilterIDs(specificSailorInListID, ref targetList);

            int changes = 0;
            
            for (int t = 0; t < targetList.Count; t++)
            {
                changes += (int)AllSailors[targetList[t]].Sailor.SailorStats.ModifyStatValue(StatID.Loyalty, amount);
            }

            return changes;
        }
        
        /// <summary>
        /// Experience is given at ten times the input, doubled for Pathfinders and Soldiers.
        /// Example: exp 3 gives 30, or 60 for a Soldier.
        /// </summary>
        public void AddExpToSailors(int among, int specificSailorInListID, int exp)
        {
            var targetList = TargetList(among); if (targetList == null) return;
            targetList = FilterIDs(specificSailorInListID, ref targetList);

            for (int t = 0; t < targetList.Count; t++)
            {
                var ex = exp * 10;
                if (AllSailors[targetList[t]].Sailor.SailorStats.SailorSpecializationParams.Value != null)
                {
                    if (AllSailors[targetList[t]].Sailor.SailorStats.SailorSpecializationParams.Value
                            .SpecializationID == SailorSpecializationID.Pathfinder || 
                        AllSailors[targetList[t]].Sailor.SailorStats.SailorSpecializationParams.Value
                            .SpecializationID == SailorSpecializationID.Soldier)
                    {
                        ex *= 2;
                    }
                }

                
                AllSailors[targetList[t]].Sailor.SailorStats.AddExp(ex);
            }
        }
        
        
        /// <summary>
        /// Replaces Actors with amount distinct random sailors from the group. Actors is emptied
        /// first, even when false is then returned for a missing group or too few candidates.
        /// Because of that order, among = -1 reads the emptied Actors, so any amount above 0
        /// returns false.
        /// </summary>
        public object SetRandomSailorsAsActors(int among, int amount)
        {
            Actors.Clear();
            var targetList = TargetList(among); if (targetList == null) return false;
            if(amount > targetList.Count) return false;
            
            for (int t = 0; t < amount; t++)
            {
                var randIdID = AlvaNex.Randomizer.GetRandom(0, targetList.Count);
                AddSailorToActors(targetList[randIdID]);
                // Removing each picked ID from the fresh list returned by TargetList stops a
                // sailor from being added twice, which would make the dictionary Add throw.
                targetList.RemoveAt(randIdID);
            }

            return true;
        }
        
        /// <summary>
        /// With isLoyal true, alive sailors whose loyalty is not critical become actors. With
        /// false, only those whose loyalty is critical do. Returns whether anyone was chosen.
        /// </summary>
        public object SetAllSailorsAsActorsBasedOnLoyalty(bool isLoyal)
        {
            Actors.Clear();
            var targetList = TargetList(0); if (targetList == null) return false;

            foreach (var uniqueID in targetList)
            {
                var encSailor = AllSailors[uniqueID];
                if (encSailor.Sailor.SailorStats.Loyalty.IsCritical != isLoyal)
                {
                    Actors.Add(uniqueID, encSailor);
                }
            }
            
            return Actors.Count > 0;
        }
        
        /// <summary>
        /// Dictionary Add throws if the ID is already an actor or if the ID is not in AllSailors.
        /// </summary>
        public void AddSailorToActors(ushort uniqueID)
        {
            Actors.Add(uniqueID, AllSailors[uniqueID]);
        }
        
        /// <summary>
        /// Finds the trait whose InkKey matches traitID and gives each selected sailor its own
        /// instance from CreateTrait. If no trait matches, an error is logged for each target and
        /// an empty string is returned; otherwise the trait's display name is returned.
        /// </summary>
        public object GiveTraitTo(int among, int specificSailorInListID, string traitID)
        {
            var targetList = TargetList(among); if (targetList == null) return string.Empty;
            targetList = FilterIDs(specificSailorInListID, ref targetList);
            
            var trait = _traitsCollection.TraitParams.Find(t => t.InkKey == traitID);
            
            for (int t = 0; t < targetList.Count; t++)
            {
                // Uses Unity's implicit bool test, so a missing trait asset counts as not found.
                if (!trait)
                {
                    Debug.LogError("Can't find trait " + traitID);
                    continue;
                }
                
                AllSailors[targetList[t]].Sailor.SailorTraits.AddTrait(trait.CreateTrait());
            }
            
            if(trait != null) return trait.TraitName;

            return string.Empty;
        }


        /// <summary>
        /// Reads the base attribute, then adds equipment bonuses only for four action and attribute
        /// pairs: fishing or tree chopping with Deckhand, and melee or ranged combat with Fighter.
        /// Each bonus is clamped to 0–255 after it is added. Example: 250 plus bonuses of 4 and 3
        /// gives 254, then 255.
        /// </summary>
        public byte GetSailorSkillWithAction(EncounterSailor encounterSailor, SailorAttributeID attributeID, Ship.EquipmentEffectID effectID)
        {
            byte attribute = encounterSailor.Sailor.SailorAttributes.GetAtrribute(attributeID);

            if (effectID == Ship.EquipmentEffectID.ENC_FitnessBonus_Fishing && attributeID == SailorAttributeID.Deckhand)
            {
                var effectsList = SailorItemEffects(encounterSailor, Ship.EquipmentEffectID.ENC_FitnessBonus_Fishing);
                for (int t = 0; t < effectsList.Count; t++)
                {
                    attribute = (byte)Math.Clamp(attribute + effectsList[t].EffectValue, 0, 255);
                }
            }
            if (effectID == Ship.EquipmentEffectID.ENC_FitnessBonus_ChopTrees && attributeID == SailorAttributeID.Deckhand)
            {
                var effectsList = SailorItemEffects(encounterSailor, Ship.EquipmentEffectID.ENC_FitnessBonus_ChopTrees);
                for (int t = 0; t < effectsList.Count; t++)
                {
                    attribute = (byte)Math.Clamp(attribute + effectsList[t].EffectValue, 0, 255);
                }
            }
            if (effectID == Ship.EquipmentEffectID.ENC_CombatBonus_MeleeCombat && attributeID == SailorAttributeID.Fighter)
            {
                var effectsList = SailorItemEffects(encounterSailor, Ship.EquipmentEffectID.ENC_CombatBonus_MeleeCombat);
                for (int t = 0; t < effectsList.Count; t++)
                {
                    attribute = (byte)Math.Clamp(attribute + effectsList[t].EffectValue, 0, 255);
                }
            }
            if (effectID == Ship.EquipmentEffectID.ENC_CombatBonus_RangeCombat && attributeID == SailorAttributeID.Fighter)
            {
                var effectsList = SailorItemEffects(encounterSailor, Ship.EquipmentEffectID.ENC_CombatBonus_RangeCombat);
                for (int t = 0; t < effectsList.Count; t++)
                {
                    attribute = (byte)Math.Clamp(attribute + effectsList[t].EffectValue, 0, 255);
                }
            }
            
            Debug.Log($"Sailor skill {encounterSailor.Sailor.Name} with item {effectID} = {attribute}");
            return attribute;
        }

        /// <summary>
        /// Collects the effects with the given ID. In event mode it scans every expedition resource
        /// the ship has in stock, and each item assignment adds at most its first matching effect.
        /// Otherwise it scans the sailor's two outfit items, skipping empty slots, and each
        /// assignment adds all matching effects. An empty result means the sailor cannot use the
        /// action.
        /// </summary>
        private List<Ship.EquipmentEffect> SailorItemEffects(EncounterSailor encounterSailor, Ship.EquipmentEffectID equipmentEffectID)
        {
            var result = new List<Ship.EquipmentEffect>();

            if (IsCurrentEncounterEvent)
            {
                for (int t = 0; t < _shipResourcesHolder.ResourcesAvailableInExpeditions.Count; t++)
                {
                    var resourceId = _shipResourcesHolder.ResourcesAvailableInExpeditions[t];

                    // Resources with zero stock give no effects, so an item the ship has run out
                    // of grants nothing.
                    if (_shipResourcesHolder.AllResourcesAmount[resourceId].Value == 0)
                    {
                        continue;
                    }
                    
                    // Resolves the resource ID to its collection entry to reach the item's
                    // ResourceOptions.
                    var itemIneResource = _shipResourcesHolder.ResourcesCollection.Resources
                        .Find(u => u.InteractableObjectType == resourceId);
                    
                    var itemDescription = itemIneResource.ResourceOptions;
                    for (int t1 = 0; t1 < itemDescription.ItemAssignments.Length; t1++)
                    {
                        var assignment = itemDescription.ItemAssignments[t1];
                        
                        for (int t2 = 0; t2 < assignment.EquipmentEffects.Length; t2++)
                        {
                            var effect = assignment.EquipmentEffects[t2];
                            if(effect.EquipmentEffectID != equipmentEffectID) continue;
                            result.Add(effect);
                            
                            break;
                        }
                    }
                }
            }
            else
            {
                var outfits = new ResourceInCollection[2] { encounterSailor.FirstItemResourceOptions, encounterSailor.SecondItemResourceOptions };
                
                for (int t = 0; t < outfits.Length; t++)
                {
                    if(outfits[t] == null || outfits[t].InteractableObjectType == InteractableObjectID.None) continue;

                    var itemDescription = outfits[t].ResourceOptions;
                    for (int t1 = 0; t1 < itemDescription.ItemAssignments.Length; t1++)
                    {
                        var assignment = itemDescription.ItemAssignments[t1];
                        
                        for (int t2 = 0; t2 < assignment.EquipmentEffects.Length; t2++)
                        {
                            var effect = assignment.EquipmentEffects[t2];
                            if(effect.EquipmentEffectID != equipmentEffectID) continue;
                            result.Add(effect);
                        }
                    }
                }
            }


            return result;
        }


        /// <summary>
        /// Maps the four script skill words to attributes; "fitness" gives Deckhand and "combat"
        /// gives Fighter. Any other string gives None and logs an error unless noneAllowed is true.
        /// </summary>
        public static SailorAttributeID StatStringToID(string s, bool noneAllowed = false)
        {
            var skillID = SailorAttributeID.None;
            
            switch (s)
            {
                case "perception": skillID = SailorAttributeID.Perception; break;
                case "fitness": skillID = SailorAttributeID.Deckhand; break;
                case "combat": skillID = SailorAttributeID.Fighter; break;
                case "marksmanship": skillID = SailorAttributeID.Marksmanship; break;
            }
            
            if (skillID == SailorAttributeID.None && !noneAllowed)
            {
                Debug.LogError($"Undefined skill string {s}");
            }
            return skillID;
        }

        /// <summary>
        /// "basic" and the empty string mean no action. Unknown strings also give None, and callers
        /// then skip equipment filtering.
        /// </summary>
        public static Ship.EquipmentEffectID ActionStringToID(string s)
        {
            if(s == ("basic") || s == string.Empty || s == "") return Ship.EquipmentEffectID.None;
            
            switch (s)
            {
                case "harvest_ore": return Ship.EquipmentEffectID.ENC_CanMineOre;
                case "harvest_wood": return Ship.EquipmentEffectID.ENC_CanChopTrees;
                case "fish": return Ship.EquipmentEffectID.ENC_CanFishing;
                case "dig": return Ship.EquipmentEffectID.ENC_CanDig;
                case "obstacles_crossing": return Ship.EquipmentEffectID.ENC_CanCrossObstacles;
                case "melee_combat": return Ship.EquipmentEffectID.ENC_CombatBonus_MeleeCombat;
                case "ranged_combat": return Ship.EquipmentEffectID.ENC_CombatBonus_RangeCombat;
            }

            return Ship.EquipmentEffectID.None;
        }
        
        /// <summary>
        /// Resolves a group selector to a new list of alive sailor IDs. -1 means actors, 0 means
        /// all registered sailors, and any other value is cast to a WorkplaceID. Callers may change
        /// the returned list freely because it is never a stored collection.
        /// </summary>
        List<ushort> TargetList(int among)
        {
            if (among == -1)
            {
                return Actors.Values.Where(t => t.Sailor.SailorStats.IsAlive).Select(t => t.Sailor.UniqueID).ToList();
            }
            
            if (among == 0)
            {
                return AllSailors.Values.Where(t => t.Sailor.SailorStats.IsAlive).Select(t => t.Sailor.UniqueID).ToList();
            }
            
            var workID = (WorkplaceID)(ushort)among;
            var works = new List<Workplace>();
            
            // This special ID gathers the occupants of all six cannon workplaces, three on each
            // side.
            if(workID == WorkplaceID.AllCannonFakeTemporary)
            {
                works.Add(_workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft1));
                works.Add(_workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft2));
                works.Add(_workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft3));
                works.Add(_workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight1));
                works.Add(_workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight2));
                works.Add(_workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight3));
            }
            else
            {
                works.Add(_workplacesRegistry.GetWorkplaceByID(workID));
            }

            if (works.Count == 0) return null;
            
            var list = new List<EncounterSailor>();
            
            for (int t = 0; t < works.Count; t++)
            {
                for (int tt = 0; tt < works[t].WorkersAssigned.Count; tt++)
                {
                    if (works[t].WorkersAssigned[tt].Value != null)
                    {
                        // Every non-null worker in these slots must already be registered in
                        // AllSailors, or the indexer throws.
                        list.Add(AllSailors[works[t].WorkersAssigned[tt].Value.Sailor.UniqueID]);
                    }
                }
            }
                
            return list.Where(t => t.Sailor.SailorStats.IsAlive).Select(t => t.Sailor.UniqueID).ToList();
        }
        
        /// <summary>
        /// Keeps only the entry at position specificSailorInListID, or the whole list for -1.
        /// Example: [a, b, c] with 1 becomes [b]; with 5 it becomes empty. The list passed in is
        /// changed in place and also returned.
        /// </summary>
        private List<ushort> FilterIDs(int specificSailorInListID, ref List<ushort> targetList)
        {
            if (specificSailorInListID == -1) return targetList;

            for (int t = targetList.Count - 1; t >= 0; t--)
            {
                if (t != specificSailorInListID)
                {
                    targetList.RemoveAt(t);
                }
            }

            return targetList;
        }
        
        
        /// <summary>
        /// Removes sailors who are not in condition. If an action is given, it then also removes
        /// those with no matching equipment effect. The list is changed in place, so the caller's
        /// targetList shrinks as well.
        /// </summary>
        private List<ushort> FilteredSailorsByAction(Ship.EquipmentEffectID equipmentEffectID, ref List<ushort> targetList)
        {
            var filteredTargetList = targetList;
            for (int t = filteredTargetList.Count - 1; t >= 0; t--)
            {
                if (!AllSailors[filteredTargetList[t]].Sailor.SailorStats.InCondition.Value)
                    filteredTargetList.RemoveAt(t);
            }
            
            if (equipmentEffectID == Ship.EquipmentEffectID.None) return filteredTargetList;
            
            for (int t = filteredTargetList.Count - 1; t >= 0; t--)
            {
                var resultOfCheckAction = SailorItemEffects(AllSailors[filteredTargetList[t]], equipmentEffectID);
                if (resultOfCheckAction.Count == 0)
                {
                    filteredTargetList.RemoveAt(t);
                }
            }

            return filteredTargetList;
        }

    }
}
