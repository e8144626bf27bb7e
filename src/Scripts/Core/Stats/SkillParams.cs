/*
 * Serializable inspector data for one skill: ID, level, display name, icons for the unachieved and
 * achieved states, and tooltip texts, all exposed read-only.
 */
using System;
using UnityEngine;

namespace Stats
{
    [Serializable]
    public class SkillParams
    {
        public SkillID SkillID => _skillID;
        public SkillLevel SkillLevel => _skillLevel;
        public string Name => _name;
        public Sprite Icon => _icon;
        public Sprite IconAchieved => _iconAchieved;
        public string TooltipBody => _tooltipBody;
        public string TooltipLyrical => _tooltipLyrical;

        [SerializeField] private SkillID _skillID;
        [SerializeField] private SkillLevel _skillLevel;
        [SerializeField] private string _name;
        [SerializeField] private Sprite _icon;
        [SerializeField] private Sprite _iconAchieved;
        [SerializeField] private string _tooltipBody;
        [SerializeField] private string _tooltipLyrical;

        /// <summary>
        /// Sets only the ID and a default name from ConvertToString; icons, level and tooltip texts
        /// stay unset.
        /// </summary>
        public SkillParams(SkillID id)
        {
            _skillID = id;
            _name = id.ConvertToString();
        }
    }
}
