/*
 * Wraps one trait params asset; SailorTraits stores these per sailor.
 */
namespace Traits
{
    public class Trait
    {
        private TraitParamsSO _traitParams;
        
        public TraitParamsSO TraitParams => _traitParams;

        public Trait(TraitParamsSO traitParams)
        {
            _traitParams = traitParams;
        }
    }
}
