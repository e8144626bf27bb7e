/*
 * Asset holding one parameter entry per sailor skill, with editor helpers to fill in missing
 * skills and sort the list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create Sailor skills")]
    public class SailorSkillsData : ScriptableObject
    {
        public List<SkillParams> Skills => _skills;
    
        [SerializeField] private List<SkillParams> _skills = new List<SkillParams>();

        /// <summary>
        /// Covers IDs from LessFood through DeadeyeKay inclusive. It skips undefined values and
        /// all-upper-case names, and adds entries only for IDs not yet present, so existing entries
        /// keep their settings.
        /// </summary>
        private void Actualize()
        {
            for (var i = SkillID.LessFood; i <= SkillID.DeadeyeKay; i++)
            {
                if (!Enum.IsDefined(typeof(SkillID), i) || i.ToString().All(char.IsUpper)) 
                    continue;
            
                if(_skills.FirstOrDefault(t=> t.SkillID == i)==null)
                    _skills.Add(new SkillParams(i));
            }
        }
    
        private void SortByName()
        {
            // Ordinal name comparison places upper-case letters before lower-case; the unstable
            // sort may reorder equal names.
            _skills.Sort((p1, p2) => ReferenceEquals(this, p2) ? 0 : (p2 == null ? 1 : string.Compare(p1.Name, p2.Name, StringComparison.Ordinal)));
        }
    
        private void SortByEnum()
        {
            _skills.Sort((p1, p2) => ReferenceEquals(this, p2) ? 0 : (p2 == null ? 1 : p1.SkillID.CompareTo(p2.SkillID)));
        }
    }
}
