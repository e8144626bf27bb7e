/*
 * Base stats for a ship-like entity. It holds an array of Stat objects, which subclasses build in
 * Init from the serialized parameter asset, plus a reactive reload factor and an alive flag.
 * Lookups by index or by StatID read that array, so Init must have run first.
 */
using Game;
using Ship;
using UniRx;
using UnityEngine;

namespace Stats
{
    public class EntityStats : MonoBehaviour
    {
        [field: Header("Public fields")]
        public ReactiveProperty<float> CannonsReloadingTimeFactor { get; protected set; } = new ReactiveProperty<float>(1);
        public ReactiveProperty<bool> IsAlive { get; protected set; } = new ReactiveProperty<bool>();

       [SerializeField] protected EntityStatsParams _shipStatsParams;
       protected Stat[] _stats;
        
        protected EntityRefs _entityRefs;

        protected Stat _shipHull;
        
        public Stat[] Stats => _stats;
        
        public int StatsCount => _stats.Length;
        public Stat GetStat(int id) => _stats[id];
        /// <summary>
        /// Linear search that returns null when no stat has this ID.
        /// </summary>
        public Stat GetStat(StatID id)
        {
            foreach (var stat in _stats)
            {
                if (stat.StatParamsBase.StatID == id)
                    return stat;
            }

            return null;
        }
        
        public float AdditionalCritChanceForEnemy { get; protected set; }
        
        public void SetAdditionalCritChanceForEnemy(float v)
            => AdditionalCritChanceForEnemy = v;

        protected float _shoalsDamage = 10;

        public virtual void Init(EntityRefs shipRefs, SaveSystem.ShipData shipData)
        {
            
        }

        /// <summary>
        /// Caches the hull stat on first use, then lowers it by the fixed shoal damage of 10 on
        /// every call.
        /// </summary>
        public void DamageByShoals()
        {
            if (_shipHull == null)
            {
                _shipHull = GetStat(StatID.ShipHull);
            }
            
            _shipHull.ModifyValue(-_shoalsDamage);
        }
    }
}
