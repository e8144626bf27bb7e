/*
 * Keeps a sailor's list of traits and a running total for each trait effect. Each total starts at
 * its default and moves by the effect values of traits that are added or removed. Init must run
 * first to seed the totals. AddTrait, RemoveTrait and AddRandomPositiveTrait then change the list
 * and the totals. They raise static gain and loss events shared by all sailors, plus a
 * per-instance event after the totals change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Data;
using AlvaNex;

namespace Traits
{
    public class SailorTraits : MonoBehaviour
    {
        public List<Trait> Traits => _traits;
        private List<Trait> _traits = new List<Trait>();
        /// <summary>
        /// Keyed by effect ID. The compound += and -= cast each sum back to sbyte, so in the
        /// default unchecked context a total passing 127 wraps to a negative value.
        /// </summary>
        public Dictionary<TraitEffectID, sbyte> TraitsBonuses { get; private set; } = new Dictionary<TraitEffectID, sbyte>();
        public event Action OnTraitBonusesUpdate = () => { };
        /// <summary>
        /// Static, so one subscriber hears about every sailor; handlers get the sailor and the
        /// trait ID.
        /// </summary>
        public static event Action<Sailor, TraitsID> OnSailorGotTrait = (a, b) => { };
        public static event Action<Sailor, TraitsID> OnSailorLostTrait = (a, b) => { };
        private Sailor _sailor;
        private Resourcer _resourcer;
        /// <summary>
        /// Tracks Disappointed apart from the list: a second Disappointed add is ignored, and
        /// removing it while unset does nothing.
        /// </summary>
        private bool _disappointedTraitWasApplied;

        public void Init(Resourcer resourcer)
        {
            _resourcer = resourcer;
            _sailor = GetComponent<Sailor>();
            
            // Adds one key per ID from Fighter up to, not including, Count. A second Init throws
            // on duplicate keys, and adding or removing traits before Init throws
            // KeyNotFoundException on the first effect lookup.
            for (var traitEffectId = TraitEffectID.Fighter; traitEffectId < TraitEffectID.Count; traitEffectId++)
            {
                TraitsBonuses.Add(traitEffectId, TraitEffectParams.DefaultValueForTraitEffect(traitEffectId));
            }
        }

        public void AddTrait(Trait trait)
        {
            if (trait == null)
            {
                Debug.LogError("Trying to add null trait");
                return;
            }
            
            // The flag is set before the duplicate check, so it also blocks a Disappointed trait
            // built from a different asset.
            if (trait.TraitParams.TraitID == TraitsID.Disappointed)
            {
                if (_disappointedTraitWasApplied)
                {
                    return;
                }

                _disappointedTraitWasApplied = true;
            }
            
            // Duplicates are found by comparing params assets, not IDs, while RemoveTrait looks
            // traits up by TraitID.
            if (_traits.FirstOrDefault(t => t.TraitParams == trait.TraitParams) == null)
            {
                _traits.Add(trait);
                // Fires before the totals change, so handlers still see the old bonuses.
                OnSailorGotTrait.Invoke(_sailor, trait.TraitParams.TraitID);
                
                foreach (var param in trait.TraitParams.TraitEffects)
                {
                    // Example: Fighter starts at 0, a trait with Fighter +2 makes it 2, and
                    // removing that trait returns it to 0.
                    TraitsBonuses[param.TraitEffectID] += param.Value;
                }
                
                OnTraitBonusesUpdate.Invoke();
            }
        }

        /// <summary>
        /// Picks one positive, randomizer-allowed trait that no held trait excludes. If the pick is
        /// already held, nothing is added and no other candidate is tried.
        /// </summary>
        public void AddRandomPositiveTrait()
        {
            var traitPool = _resourcer.Traits.TraitParams
                .Where(t => t.CanGivenByRandomizer && t.IsPositive && !IsExcluded(t.TraitID)).ToList();

            if (traitPool.Count == 0)
            {
                // With an empty pool the call does nothing.
                return;
            }
            
            var randomTraitParams = traitPool[Randomizer.GetRandom(0, traitPool.Count)];

            if (_traits.FirstOrDefault(t => t.TraitParams.TraitID == randomTraitParams.TraitID) == null)
            {
                AddTrait(randomTraitParams.CreateTrait());
            }
        }

        public void RemoveTrait(TraitsID traitID)
        {
            if (traitID == TraitsID.Disappointed)
            {
                if (!_disappointedTraitWasApplied)
                {
                    return;
                }

                _disappointedTraitWasApplied = false;
            }
            
            var trait = _traits.FirstOrDefault(t => t.TraitParams.TraitID == traitID);

            if (trait == null)
            {
                return;
            }

            // Only the first trait with this ID is removed, and only its effects are subtracted.
            _traits.Remove(trait);

            foreach (var param in trait.TraitParams.TraitEffects)
            {
                TraitsBonuses[param.TraitEffectID] -= param.Value;
            }
            
            // The totals are already updated when this fires, the opposite order from AddTrait.
            OnSailorLostTrait.Invoke(_sailor, traitID);
            OnTraitBonusesUpdate.Invoke();
        }

        /// <summary>
        /// Checks only the exclusion lists of held traits; the candidate's own ExcludedTraits is
        /// not consulted.
        /// </summary>
        private bool IsExcluded(TraitsID traitsID)
        {
            foreach (var trait in _traits)
            {
                if (trait.TraitParams.ExcludedTraits.Contains(traitsID))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
