/*
 * Serializable per-mode settings edited in the inspector: name, icon, description, and daily crew
 * and ship modifiers. Per-minute crew rates are derived from the daily ones.
 */
using System;
using SaveSystem;
using Sirenix.Serialization;
using UniRx;

namespace WorkingMode
{
    using UnityEngine;

    [Serializable]
    public class WorkingModeParams
    {
        [SerializeField] 
        private WorkingModeID _workingModeID;
        [SerializeField] 
        protected string _name;
        [SerializeField] 
        protected Sprite _sprite = null;
        [SerializeField, TextArea(1, 6)] 
        protected string _description;
        
        [SerializeField] 
        private float _sailorHealthPerDay;
        [SerializeField] 
        private float _sailorMoralePerDay;
        
        [SerializeField] 
        private float _sailorExpPerDay;
        [SerializeField] 
        private float _shipSpeed;
        [SerializeField] 
        private float _turnSpeed;

        [SerializeField] 
        private float _cannonsDamage;
        [SerializeField] 
        private float _cannonsAccuracy;

        public WorkingModeID WorkingModeID => _workingModeID;
        public string Name => _name;
        public Sprite Sprite => _sprite;
        public string Description => _description;
        public float SailorHealthPerDay => _sailorHealthPerDay;
        /// <summary>
        /// The per-minute values are 0 until Recalc runs, and Unity does not serialize these
        /// properties.
        /// </summary>
        public float SailorHealthPerMinute { get; private set; }
        public float SailorMoralePerDay => _sailorMoralePerDay;
        public float SailorMoralePerMinute { get; private set; }
        public float SailorExpPerDay => _sailorExpPerDay;
        public float SailorExpPerMinute { get; private set; }

        public float ShipSpeed => _shipSpeed;
        public float TurnSpeed => _turnSpeed;
        public float CannonsDamage => _cannonsDamage;
        public float CannonsAccuracy => _cannonsAccuracy;

        /// <summary>
        /// A mode created in code gets its enum name as its display name. The sprite, description
        /// and modifiers stay at their defaults.
        /// </summary>
        public WorkingModeParams(WorkingModeID workingModeID)
        {
            _workingModeID = workingModeID;
            OnIDSetup();
        }

        /// <summary>
        /// Divides each daily rate by 24 and then by 60, which is 1440 minutes. For example, 14.4
        /// health per day gives 0.01 per minute.
        /// </summary>
        public void Recalc()
        {
            SailorHealthPerMinute = _sailorHealthPerDay / 24f / 60f;
            SailorMoralePerMinute = _sailorMoralePerDay / 24f / 60f;
            SailorExpPerMinute = _sailorExpPerDay / 24f / 60f;
        }

        private void OnIDSetup() => _name = _workingModeID.ToString();
    }
}
