/*
 * An asset describing one trait: its ID, ink key, display texts and sprite, whether it is
 * positive, its effect values, the trait IDs it rules out, and whether random assignment may pick
 * it. CreateTrait produces the Trait objects that SailorTraits stores.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Traits
{
    [CreateAssetMenu(menuName = "Sailor/TraitParams")]
    public class TraitParamsSO : ScriptableObject
    {
        [SerializeField] private TraitsID _traitID;
        [SerializeField] private string _inkKey;
        [SerializeField] private Sprite _traitSprite;
        [SerializeField] private string _traitName;
        [TextArea(5,8), SerializeField] private string _description;
        [TextArea(5, 8), SerializeField] private string _lyricalDescription;
        [SerializeField] private bool _isPositive;
        [SerializeField] private List<TraitEffectParams> _traitEffects;
        [SerializeField] private List<TraitsID> _excludedTraits;
        /// <summary>
        /// Defaults to true, so new assets are eligible for AddRandomPositiveTrait unless this is
        /// cleared.
        /// </summary>
        [SerializeField] private bool _canGivenByRandomizer = true;
        
        public TraitsID TraitID => _traitID;
        public string InkKey => _inkKey;
        public Sprite TraitSprite => _traitSprite;
        public string TraitName => _traitName;
        public string Description => _description;
        public string LyricalDescription => _lyricalDescription;
        public bool IsPositive => _isPositive;
        public List<TraitEffectParams> TraitEffects => _traitEffects;
        public List<TraitsID> ExcludedTraits => _excludedTraits;
        public bool CanGivenByRandomizer => _canGivenByRandomizer;

        /// <summary>
        /// Each call returns a new Trait that refers to this same asset, which is what AddTrait
        /// compares for duplicates.
        /// </summary>
        public Trait CreateTrait()
        {
            return new Trait(this);
        }

        /// <summary>
        /// Runs in the editor when the asset changes; an empty ink key is filled with the enum name
        /// of the trait ID.
        /// </summary>
        private void OnValidate()
        {
            if (_inkKey == string.Empty)
            {
                _inkKey = _traitID.ToString();
            }
        }
    }
}
