/*
 * Serializable, inspector-edited damage settings for one hit zone of a ship. It holds the zone's
 * ID, the stats a hit there affects, and per-ammo damage values and hull damage levels.
 */
using System;
using Interactables;
using Stats;
using UnityEngine;
using UnityEngine.Serialization;

namespace Combat.Naval
{
    [Serializable]
    public class ShipTargetInfo
    {
        #region Fields

        [SerializeField, Space] private ShipTargetID _id;
        /// <summary>
        /// ShipCombatDamageDealer applies one hit's damage to each entry here, skipping None.
        /// </summary>
        [SerializeField] private StatID[] _relatedStatsType;

        [SerializeField] private float _damageFromRoundshot;
        [SerializeField] private float _damageFromGrapeshot;
        [SerializeField] private float _damageFromChainshot;

        /// <summary>
        /// Levels rather than numbers; ShipTargetsInfo.GetDamageToHull turns them into values from
        /// its HullDamageSO.
        /// </summary>
        [SerializeField] private HullDamage _damageFromRoundshotToHull;
        [SerializeField] private HullDamage _damageFromGrapeshotToHull;
        [SerializeField] private HullDamage _damageFromChainshotToHull;

        #endregion

        #region Properties

        public ShipTargetID ID => _id;
        public StatID[] RelatedStatsType => _relatedStatsType;
        public float DamageFromRoundshot => _damageFromRoundshot;
        public float DamageFromGrapeshot => _damageFromGrapeshot;
        public float DamageFromChainshot => _damageFromChainshot;

        public HullDamage DamageFromRoundshotToHull => _damageFromRoundshotToHull;
        public HullDamage DamageFromGrapeshotToHull => _damageFromGrapeshotToHull;
        public HullDamage DamageFromChainshotToHull => _damageFromChainshotToHull;

        #endregion

        #region Methods

        /// <summary>
        /// Leaves every other setting at its default. ShipTargetsInfo.Actualize uses this to add
        /// entries for missing IDs.
        /// </summary>
        public ShipTargetInfo(ShipTargetID targetID)
        {
            _id = targetID;
        }
        #endregion
    }
}
