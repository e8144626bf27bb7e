/*
 * Asset holding one parameter entry per sailor specialization. It has editor helpers that add
 * entries for missing enum values and reorder the list.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create Sailor specializations")]
    public class SailorSpecializationsData : ScriptableObject
    {
        public List<SpecializationParams> Specializations => _specializations;

        [SerializeField] private List<SpecializationParams> _specializations = new List<SpecializationParams>();

        /// <summary>
        /// Scans enum values from None up to Count, skipping undefined values and names made only
        /// of upper-case letters. It adds an entry for each ID that has none, so repeated runs
        /// never duplicate or overwrite existing entries.
        /// </summary>
        private void Actualize()
        {
            for (var i = SailorSpecializationID.None; i < SailorSpecializationID.Count; i++)
            {
                if (!Enum.IsDefined(typeof(SailorSpecializationID), i) || i.ToString().All(char.IsUpper)) 
                    continue;
            
                if(_specializations.FirstOrDefault(t=> t.SpecializationID == i)==null)
                    _specializations.Add(new SpecializationParams(i));
            }
        }
    
        private void SortByName()
        {
            // Ordinal comparison ranks upper-case before lower-case, so "Zed" sorts ahead of
            // "apple". List.Sort is unstable, so entries with equal names may swap.
            _specializations.Sort((p1, p2) => ReferenceEquals(this, p2) ? 0 : (p2 == null ? 1 : string.Compare(p1.Name, p2.Name, StringComparison.Ordinal)));
        }
    
        private void SortByEnum()
        {
            // Orders entries by the underlying numeric value of their specialization ID.
            _specializations.Sort((p1, p2) => ReferenceEquals(this, p2) ? 0 : (p2 == null ? 1 : p1.SpecializationID.CompareTo(p2.SpecializationID)));
        }
    }
}
