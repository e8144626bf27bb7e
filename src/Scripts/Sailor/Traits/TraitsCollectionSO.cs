using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Traits
{
    [CreateAssetMenu(menuName = "Sailor/TraitsCollection")]
    public class TraitsCollectionSO : ScriptableObject
    {
        [SerializeField] private List<TraitParamsSO> _traitParams;

        public List<TraitParamsSO> TraitParams => _traitParams;

        public TraitParamsSO GetTraitParams(TraitsID traitID)
        {
            return _traitParams.FirstOrDefault(t => t.TraitID == traitID);
        }

        public List<TraitsID> GetRandomTraits(int amount, bool positivity, List<TraitsID> exceptions = null)
        {
            var res = new List<TraitsID>();

            if (amount == 0)
            {
                return res;
            }
            
            var traitPool = new List<TraitParamsSO>();

            for (var i = 0; i < _traitParams.Count; i++)
            {
                if (_traitParams[i].CanGivenByRandomizer && _traitParams[i].IsPositive == positivity)
                {
                    if (exceptions != null)
                    {
                        var canAdd = true;
                        
                        foreach (var exception in exceptions)
                        {
                            if (_traitParams[i].ExcludedTraits.Contains(exception))
                            {
                                canAdd = false;
                                break;
                            }
                        }
                        
                        if (!canAdd)
                        {
                            continue;
                        }
                    }
                    
                    traitPool.Add(_traitParams[i]);
                }
            }

            for (var i = 0; i < amount; i++)
            {
                if (i < traitPool.Count)
                {
                    var randomIndex = AlvaNex.Randomizer.GetRandom(0, traitPool.Count);
                    var randomTrait = traitPool[randomIndex];
                    res.Add(randomTrait.TraitID);
                    traitPool.Remove(randomTrait);
                }
            }

            return res;
        }
    }
}
