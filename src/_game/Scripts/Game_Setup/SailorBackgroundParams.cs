/*
 * Inspector data for one sailor background: type, display name, icon, naming source, hiring fee,
 * starting loyalty, health bonus, min-max ranges for four base attributes, trait-count chance
 * tables and tooltip texts. CrewPreset reads these values to roll a new sailor.
 * GetBackgroundDataString formats the fixed values and ranges into a multi-line summary. The
 * constructor gives an entry with only its ID and display name set, which SailorsBackgroundsData
 * uses to add missing backgrounds.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace GameSetup
{
    [Serializable]
    public class SailorBackgroundParams
    {
        [SerializeField]
        private SailorBackgroundID _sailorBackgroundID;
        [SerializeField]
        private SailorTypeID _sailorTypeID;
        /// <summary>
        /// FormerlySerializedAs lets Unity load values serialized under the field name _inkName
        /// into this field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("_inkName")]
        private string _displayName;
        [SerializeField]
        private Sprite _icon;

        /// <summary>
        /// When set, this list replaces the first and last name pair with a random unique name.
        /// </summary>
        [SerializeField]
        private SailorNamesList _namesList;
        [SerializeField]
        private ushort _firstNameID;
        [SerializeField]
        private ushort _lastNameID;

        [SerializeField]
        private int _hiringFee;
        /// <summary>
        /// Defaults to 15; the summary shows loyalty relative to 10, so the default reads as +5.
        /// </summary>
        [SerializeField]
        private float _startLoyalty = 15f;
        [SerializeField]
        private float _bonusHealth;

        /// <summary>
        /// x is the lowest and y the highest value rolled for the attribute.
        /// </summary>
        [SerializeField]
        private Vector2 _baseFitnessMinMax;
        [SerializeField]
        private Vector2 _basePerceptionMinMax;
        [SerializeField]
        private Vector2 _baseCombatMinMax;
        [SerializeField]
        private Vector2 _baseMarksmanshipMinMax;

        [SerializeField]
        private Vector2[] _positiveTraitsCountChance; // x - count; y - chance, 0 and 1 is min and max probability for selecting trait, positions is projected on this line with this values
        /// <summary>
        /// Same layout as the positive table: entries are read in order and the first whose y is
        /// above the random roll gives the count in x.
        /// </summary>
        [SerializeField]
        private Vector2[] _negativeTraitsCountChance;

        [SerializeField]
        private string _tooltipHeader;
        [SerializeField]
        private string _tooltipBody;
        [SerializeField, TextArea(4, 20)]
        private string _tooltipLyrical;

        public SailorBackgroundID SailorBackgroundID => _sailorBackgroundID;
        public SailorTypeID SailorTypeID => _sailorTypeID;
        public string DisplayName => _displayName;
        public Sprite Icon => _icon;
        public SailorNamesList NamesList => _namesList;
        public ushort FirstNameID => _firstNameID;
        public ushort LastNameID => _lastNameID;
        public int HiringFee => _hiringFee;
        public float StartLoyalty => _startLoyalty;
        public float BonusHealth => _bonusHealth;
        public Vector2 BaseFitnessMinMax => _baseFitnessMinMax;
        public Vector2 BasePerceptionMinMax => _basePerceptionMinMax;
        public Vector2 BaseCombatMinMax => _baseCombatMinMax;
        public Vector2 BaseMarksmanshipMinMax => _baseMarksmanshipMinMax;
        public Vector2[] PositiveTraitsCountChance => _positiveTraitsCountChance;
        public Vector2[] NegativeTraitsCountChance => _negativeTraitsCountChance;
        public string TooltipHeader => _tooltipHeader;
        public string TooltipBody => _tooltipBody;
        public string TooltipLyrical => _tooltipLyrical;

        /// <summary>
        /// Every other field keeps its default, including start loyalty 15 and zeroed attribute
        /// ranges.
        /// </summary>
        public SailorBackgroundParams(SailorBackgroundID id)
        {
            _sailorBackgroundID = id;
            _displayName = id.ConvertToString(true);
        }

        public string GetBackgroundDataString()
        {
            // With bonus 20 and loyalty 15 this gives Health: 120 and Loyalty: +5; loyalty of 10
            // or less gets no plus sign, e.g. 7 gives -3.
            string statsString = $"Base background attributes:" +
                                 $"\n\tHealth: {(int)(100f + _bonusHealth)}" +
                                 $"\n\tLoyalty: {((int)(_startLoyalty - 10f) > 0 ? "+" : "")}{(int)(_startLoyalty - 10f)}" +
                                 GetStatString("\n\tFitness", _baseFitnessMinMax) +
                                 GetStatString("\n\tMelee combat", _baseCombatMinMax) +
                                 GetStatString("\n\tMarksmanship", _baseMarksmanshipMinMax) +
                                 GetStatString("\n\tPerception", _basePerceptionMinMax);
            
            return statsString;
        }
        
        private string GetStatString(string header, Vector2 value)
        {
            // Ranges whose ends truncate to the same integer print one value, e.g. (3,3) gives
            // Fitness: 3; otherwise both ends print as floats, like 2 - 5.
            if ((int)value.x == (int)value.y)
                return $"{header}: {value.x}";
            return $"{header}: {value.x} - {value.y}";
        }
    }
}
