/*
 * Serializable inspector data for one sailor specialization: ID, display name, icon and tooltip
 * texts, exposed read-only. SailorStats looks entries up by ID.
 */
using System;
using UnityEngine;

namespace Stats
{
    [Serializable]
    public class SpecializationParams
    {
        public SailorSpecializationID SpecializationID => _specializationID;
        public string Name => _name;
        public Sprite Icon => _icon;
        public string TooltipBody => _tooltipBody;
        public string TooltipLyrical => _tooltipLyrical;
        
        [SerializeField] private SailorSpecializationID _specializationID;
        [SerializeField] private string _name;
        [SerializeField] private Sprite _icon;
        [SerializeField] private string _tooltipBody;
        [SerializeField] private string _tooltipLyrical;

        /// <summary>
        /// Sets only the ID and a default name; the icon and tooltips stay unset.
        /// </summary>
        public SpecializationParams(SailorSpecializationID id)
        {
            _specializationID = id;
            _name = id.ConvertToString();
        }
    }
}
