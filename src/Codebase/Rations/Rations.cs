/*
 * Data for ration modes: each RationModeParams describes one mode by ID, with a display name,
 * sprite, description and a daily sailor health change, and RationModesData is the asset listing
 * them. The per-minute health rate is derived rather than serialized, so RationModesData
 * recalculates it for every entry on Awake and OnValidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rations {
    [Serializable]
    public class RationModeParams {
        [SerializeField] private RationModeID _rationModeID;
        [SerializeField] protected string _name;
        [SerializeField] private float _sailorHealthPerDay;
        [SerializeField] private float _affectOnRationDelta;
        [SerializeField] protected Sprite _sprite;
        [SerializeField, TextArea(1, 6)] protected string _description;
    
        public RationModeID RationModeID => _rationModeID;
        public string Name => _name;
        public float SailorHealthPerDay => _sailorHealthPerDay;
        public float SailorHealthPerMinute { get; private set; }
        public float AffectOnRationDelta => _affectOnRationDelta;
        public Sprite Sprite => _sprite;
        public string Description => _description;
    
        public RationModeParams(RationModeID rationModeID) {
            _rationModeID = rationModeID;
            // The name defaults to the enum member's text.
            OnIDSetup();
        }
    
        private void OnIDSetup() {
            _name = _rationModeID.ToString();
        }   
        public void Recalc() {
            // Spreads the daily value over 1440 minutes: 48 per day gives 48 / 24 / 60 = 0.0333
            // per minute.
            SailorHealthPerMinute = _sailorHealthPerDay / 24f / 60f;
        }
    }

    [CreateAssetMenu(menuName = "SO/Ration modes")]
    public class RationModesData : ScriptableObject {
        [SerializeField] List<RationModeParams> _rationModes = new List<RationModeParams>();
        public List<RationModeParams> RationModes => _rationModes;
    
        private void Awake() {
            OnValidate();
        }
        private void Actualize() {
            // Adds a default entry for each defined ID from Hunger up to Count that is not yet
            // listed, skipping IDs whose names have only uppercase letters; existing entries are
            // kept as they are.
            for (var i = RationModeID.Hunger; i < RationModeID.Count; i++) {
                if (!Enum.IsDefined(typeof(RationModeID), i) ||
                    i.ToString().Count(char.IsLetter) == i.ToString().Count(char.IsUpper)) continue;
                if (_rationModes.FirstOrDefault(t => t.RationModeID == i) != null) continue;
                _rationModes.Add(new RationModeParams(i));
            }
        }

        private void OnValidate() {
            foreach (var r in _rationModes) {
                r.Recalc();
            }
        }
    }
}
