/*
 * Applies cannon hits to a ship's stats and queues floating damage numbers. OnAmmoHitShip looks up
 * the hit zone's ShipTargetInfo in a table built by Init. It computes hull damage and damage to
 * each stat linked to the zone, and scales both by captain skills, the Empire's Fury tier,
 * criticals and the recovery flags. It then records combat statistics and adds the totals to a
 * per-target batch. Update advances each active batch's timer and, once the wait time is reached,
 * shows one popup per damaged category above that target. Init must run before any hit, since the
 * zone table and Fury source are filled there.
 */
using System;
using System.Collections.Generic;
using CaptainSkills;
using Data;
using DG.Tweening;
using Empire;
using ShipResources;
using Ship;
using Stats;
using UniRx;
using UnityEngine;
using UnityEngine.Playables;
using UIEventsTasks;
using Random = UnityEngine.Random;

namespace Combat.Naval
{
    public class ShipCombatDamageDealer : MonoBehaviour
    {
        #region Fields

        private GUIEvents _guiEvents;
        private Resourcer _resourcer;

        /// <summary>
        /// Zone info keyed by ShipTargetID, filled from the Resourcer asset in Init.
        /// </summary>
        private Dictionary<ShipTargetID, ShipTargetInfo> _shipTargets =
            new Dictionary<ShipTargetID, ShipTargetInfo>();

        /// <summary>
        /// Damage grows 5% per Fury tier: tier 3 gives a factor of 1 + 0.05 × 3 = 1.15.
        /// </summary>
        private float _empireFuryTierDamageModifier = 0.05f;
        private EmpiresFury _empiresFury;
        private float _roundShotDamageFactor = 1f;

        private bool _playerRecoveryActivated;
        private bool _enemyRecoveryActivated;

        /// <summary>
        /// One damage batch per hit ship, kept for reuse; this class never removes entries.
        /// </summary>
        private Dictionary<EntityRefs, AccumulatedDamages> _accumulatedDamagesByTargets =
            new Dictionary<EntityRefs, AccumulatedDamages>();
        
        #endregion

        #region Properties

        public CombatHandler CombatHandler { get; protected set; }

        #endregion

        #region Methods

        #region Setup

        public void Init(CombatHandler combatHandler, CaptainSkillsHolder playerCaptainSkill)
        {
            CombatHandler = combatHandler;

            if (playerCaptainSkill)
            {
                // Find returns the first skill of this type. The subscription copies its
                // BonusDamageFactor into the round shot factor on each ReceivedState emission, and
                // AddTo ends it when this component is destroyed.
                var damageBonus = playerCaptainSkill.CaptainSkills
                                                .Find(t => t is DamageBonus_RoundShot) as
                                      DamageBonus_RoundShot;

                damageBonus.ReceivedState.Subscribe(x => { _roundShotDamageFactor = damageBonus.BonusDamageFactor; })
                           .AddTo(this);
            }

            _guiEvents = FindObjectOfType<GUIEvents>();
            _resourcer = FindObjectOfType<Resourcer>();
            // Dictionary.Add throws on a repeated ID, so each zone ID must appear only once in the
            // asset.
            foreach (ShipTargetInfo sti in _resourcer.ShipTargetsInfo.ShipTargetsParams)
            {
                _shipTargets.Add(sti.ID, sti);
            }

            _empiresFury = FindObjectOfType<EmpiresFury>();
        }

        #endregion

        private void Update()
        {
            foreach (KeyValuePair<EntityRefs, AccumulatedDamages> accDamage in _accumulatedDamagesByTargets)
            {
                // Skips batches that are idle or have already reached the wait time; only active
                // batches advance.
                if (!accDamage.Value.IsActive ||
                    accDamage.Value.CurrentDamageTimer >= AccumulatedDamages.WaitForDamageTimer)
                    continue;

                accDamage.Value.CurrentDamageTimer += GameTimeManager.Me.DeltaTime;
                // Below the wait time the batch keeps collecting hits. On the frame it reaches the
                // wait time, the batch closes and its totals are shown.
                if (!(accDamage.Value.CurrentDamageTimer >= AccumulatedDamages.WaitForDamageTimer)) continue;

                accDamage.Value.IsActive = false;
                // Each shown category takes the next slot 10 units up from -20, so hull and sails
                // damage alone appear at -20 and -10. Amounts are truncated to whole numbers.
                float nextYPos = -20f;
                if (accDamage.Value.HullDamage > 0f)
                {
                    GUIHub.Me.AddEvent(accDamage.Key.EventsWorldRoot, GUIEventID.DamageHull,
                        (int) accDamage.Value.HullDamage, new Vector3(0f, nextYPos, 0f));
                    nextYPos += 10f;
                }

                if (accDamage.Value.GunsDamage > 0f)
                {
                    GUIHub.Me.AddEvent(accDamage.Key.EventsWorldRoot, GUIEventID.DamageGuns,
                        (int) accDamage.Value.GunsDamage, new Vector3(0f, nextYPos, 0f));
                    nextYPos += 10f;
                }

                if (accDamage.Value.SailsDamage > 0f)
                {
                    GUIHub.Me.AddEvent(accDamage.Key.EventsWorldRoot, GUIEventID.DamageSails,
                        (int) accDamage.Value.SailsDamage, new Vector3(0f, nextYPos, 0f));
                    nextYPos += 10f;
                }

                if (accDamage.Value.MoraleDamage > 0f)
                {
                    GUIHub.Me.AddEvent(accDamage.Key.EventsWorldRoot, GUIEventID.DamageMorale,
                        (int) accDamage.Value.MoraleDamage, new Vector3(0f, nextYPos, 0f));
                }
            }
        }

        /// <summary>
        /// Sets one of the two flags read by DamageModificatorFromOrder.
        /// </summary>
        private void ActivatePlayerRecoveryAbility(bool active)
        {
            _playerRecoveryActivated = active;
        }

        public void ActivateEnemyRecoveryAbility(bool active)
        {
            _enemyRecoveryActivated = active;
        }
        
        public void OnAmmoHitShip(ShipShooting.ShipAmmoParams ammoParams, ShipTarget shipTarget)
        {
            // Hits outside combat and grape shot hits are ignored entirely.
            if (!CombatHandler.IsInCombat.Value) return;
            if (ammoParams.AmmoType == Interactables.InteractableObjectID.GrapeShot) return;

            if (shipTarget == null)
            {
                Debug.Log("Hit ship trigger without ship target!");
                return;
            }

            _shipTargets.TryGetValue(shipTarget.ShipTargetID, out ShipTargetInfo shipTargetInfo);
            if (!_shipTargets.TryGetValue(shipTarget.ShipTargetID, out shipTargetInfo))
            {
                Debug.Log("No info found for zone");
                return;
            }
            var isCrit = ammoParams.Crit;
            var enemyShipStats = shipTarget.EntityRefs.Get<ShipStats>();
            // Hull damage is made negative so it can be passed straight to ModifyValue. Only round
            // and chain shot yield a nonzero value.
            float damageToHull = -GetDamageToHull(ammoParams);

            // Shooter bonuses: a player's ship gets its unlock multiplier plus the round shot
            // skill factor, while any other shooter gets the Fury tier bonus.
            ShipShooting.PlayerShipCannons playerShipCannons = ammoParams.ShotShipRefs is PlayerShipRefs
                ? ammoParams.ShotShipRefs.Get<ShipShooting.PlayerShipCannons>()
                : null;
            if (playerShipCannons)
            {
                damageToHull *= playerShipCannons.BonusDamageMultiplierFromUnlock;
                if (ammoParams.AmmoType == Interactables.InteractableObjectID.RoundShot)
                    damageToHull *= _roundShotDamageFactor;
            }
            else
            {
                damageToHull *= 1 + _empireFuryTierDamageModifier * _empiresFury.CurrentTierModified;
            }


            // Worked example: an enemy round shot of 10 at Fury tier 2, critical, with one
            // recovery flag set, gives -10 × 1.1 × 2 × 0.5 = -11.
            damageToHull = isCrit ? damageToHull * 2f : damageToHull;
            damageToHull *= DamageModificatorFromOrder();

            // Statistics are recorded only when the combat handler returns a record for this
            // target.
            CombatStatistics stats = CombatHandler.GetCombatStatisticsShooter(shipTarget.EntityRefs);
            if (stats != null)
            {
                stats.DamageDealt_Hull += Mathf.Abs(damageToHull);
                stats.HitsCount++;

                if (isCrit)
                    stats.HitsCriticalCount++;
            }

            var sailsDamage = 0f;
            var gunsDamage = 0f;
            var moraleDamage = 0f;

            // Each non-None stat linked to the zone takes the full ammo damage. Only round shot
            // gives a nonzero amount here, since grape shot returned earlier and chain shot maps
            // to 0.
            for (int i = 0; i < shipTargetInfo.RelatedStatsType.Length; i++)
            {
                var relatedStatType = shipTargetInfo.RelatedStatsType[(int) i];
                if (relatedStatType == StatID.None) continue;

                var damageInt = GetDamageToShipTarget(ammoParams);

                // Unlike the hull path, the Fury bonus here depends on the target being the
                // player's ship.
                if (enemyShipStats is PlayerShipStats)
                    damageInt *= 1 + _empireFuryTierDamageModifier * _empiresFury.CurrentTierModified;
                
                damageInt *= DamageModificatorFromOrder();

                if (isCrit)
                    damageInt *= 2f;

                Stat statValue = enemyShipStats.GetStat(relatedStatType);
                if (statValue != null)
                    statValue.ModifyValue(-damageInt, false);

                Debug.Log($"Dealt {damageInt} damage to {relatedStatType.ToString()}");

                // The guns and sails totals used for the popups are only summed when statistics
                // exist.
                if (stats != null)
                {
                    if (relatedStatType == StatID.ShipGuns)
                    {
                        gunsDamage += damageInt;
                        stats.DamageDealt_Guns += damageInt;
                    }
                    else if (relatedStatType == StatID.Sailing)
                    {
                        sailsDamage += damageInt;
                        stats.DamageDealt_Sails += damageInt;
                    }
                }
            }
            // Hull damage is applied after all linked stats.
            enemyShipStats.GetStat(StatID.ShipHull).ModifyValue(damageToHull, false);

            if (!_accumulatedDamagesByTargets.ContainsKey(shipTarget.EntityRefs))
                _accumulatedDamagesByTargets.Add(shipTarget.EntityRefs, new AccumulatedDamages());

            // A batch that has already been shown is cleared on the next hit, so a new popup total
            // starts from that hit.
            AccumulatedDamages accDamage = _accumulatedDamagesByTargets[shipTarget.EntityRefs];
            if (!accDamage.IsActive)
                accDamage.Clear();

            // Absolute values, since hull damage is negative.
            accDamage.HullDamage += Mathf.Abs(damageToHull);
            accDamage.GunsDamage += Mathf.Abs(gunsDamage);
            accDamage.SailsDamage += Mathf.Abs(sailsDamage);
            accDamage.MoraleDamage += Mathf.Abs(moraleDamage);
        }

        /// <summary>
        /// Computes the same per-stat damage as the loop in OnAmmoHitShip, applies it to
        /// targetStats and sums it into the returned total. It records statistics but adds nothing
        /// to the popup batches.
        /// </summary>
        private float DamageSystem(ShipShooting.ShipAmmoParams ammoParams, ShipTargetInfo targetInfo, bool isCrit,
            EntityStats targetStats, CombatStatistics statistics)
        {
            var overallAmmoDamage = 0f;
            for (int i = 0; i < targetInfo.RelatedStatsType.Length; i++)
            {
                var statType = targetInfo.RelatedStatsType[(int) i];
                if (statType == StatID.None)
                    continue;

                var damageInt = GetDamageToShipTarget(ammoParams);

                if (targetStats is PlayerShipStats)
                    damageInt *= 1 + _empireFuryTierDamageModifier * _empiresFury.CurrentTierModified;

                damageInt *= DamageModificatorFromOrder();
                
                if (isCrit)
                    damageInt *= 2f;

                Stat statValue = targetStats.GetStat(targetInfo.RelatedStatsType[(int) i]);
                if (statValue != null)
                    statValue.ModifyValue(-damageInt, false);

                Debug.Log($"Dealt {damageInt} damage to {targetInfo.RelatedStatsType[(int) i].ToString()}");

                if (statistics != null)
                {
                    if (targetInfo.RelatedStatsType[(int) i] == StatID.ShipGuns)
                        statistics.DamageDealt_Guns += damageInt;
                    else if (targetInfo.RelatedStatsType[(int) i] == StatID.Sailing)
                        statistics.DamageDealt_Sails += damageInt;
                }

                overallAmmoDamage += damageInt;
            }

            return overallAmmoDamage;
        }

        /// <summary>
        /// Halves damage when either side's recovery is on and quarters it when both are.
        /// </summary>
        private float DamageModificatorFromOrder()
        {
            if (_playerRecoveryActivated && _enemyRecoveryActivated)
                return 0.25f;

            if (_playerRecoveryActivated || _enemyRecoveryActivated)
                return 0.5f;

            return 1f;
        }

        private float GetDamageToShipTarget(ShipShooting.ShipAmmoParams shipAmmoParams)
        {
            switch (shipAmmoParams.AmmoType)
            {
                case Interactables.InteractableObjectID.RoundShot:
                    return shipAmmoParams.Damage;
                case Interactables.InteractableObjectID.GrapeShot:
                    return shipAmmoParams.Damage;
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// Round and chain shot deal their Damage to the hull, with the fraction dropped by the int
        /// cast, so 7.9 becomes 7. Other ammo deals none.
        /// </summary>
        private int GetDamageToHull(ShipShooting.ShipAmmoParams shipAmmoParams)
        {
            Interactables.InteractableObjectID ammoType = shipAmmoParams.AmmoType;
            switch (ammoType)
            {
                case Interactables.InteractableObjectID.ChainShot:
                case Interactables.InteractableObjectID.RoundShot:
                    return (int) shipAmmoParams.Damage;
                default:
                    return 0;
            }
        }

        #endregion
    }
}
