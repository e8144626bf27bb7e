/*
 * Slows or speeds cannon reloading by scaling each frame's delta time by three factors. Two
 * factors follow combat orders and one follows the entity's reload-time stat. Init must run first:
 * it subscribes to these reactive values and stores each subscription. The subscriptions are
 * disposed when the object is finalized. Ships read both combat orders. Forts skip them, so only
 * the stat factor applies to them.
 */
using Combat.Naval;
using EldaTro;
using System;
using System.Collections.Generic;
using Ship;
using Stats;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Tasks
{
    public class CannonReloading : Task
    {
        /// <summary>
        /// Order book of the owning entity; it stays null for forts.
        /// </summary>
        CombatOrders _combatOrders;

        //reloadTimeFactors
        float _shootaBoyzReloadFactor = 1;
        /// <summary>
        /// Multiplier kept at 1 while the matching order is inactive; the handlers below swap in
        /// the active value.
        /// </summary>
        float _makeEveryShotCountReloadFactor = 1;
        /// <summary>
        /// Divisor taken from the entity's CannonsReloadingTimeFactor stat, so a larger stat value
        /// slows reloading.
        /// </summary>
        float _reloadFactorByGunsState = 1;

        /// <summary>
        /// Holds every subscription made in Init, so all of them can be disposed together in the
        /// finalizer.
        /// </summary>
        List<IDisposable> _disposables = new List<IDisposable>();

        #region - Constructor -

        public CannonReloading(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}

        /// <summary>
        /// Disposes the order and stat subscriptions when the garbage collector finalizes this
        /// task.
        /// </summary>
        ~CannonReloading()
        {
            _disposables.ForEach(t => t.Dispose());
            _disposables.Clear();
        }
        #endregion
        #region - Init -
        /// <summary>
        /// Finds EntityRefs above the root, wires the order and stat subscriptions, and calls each
        /// handler once with the current value.
        /// </summary>
        public override void Init(Transform root, PathfindingManager pathfindingManager)
        {
            base.Init(root, pathfindingManager);
            EntityRefs entityRefs = root.GetComponentInParent<EntityRefs>();
            // Forts have no combat orders to read, so only the stat subscription below is made for
            // them.
            if (entityRefs is not FortRefs)
            {
                _combatOrders = entityRefs.Get<CombatOrders>();

                // An order missing from the dictionary leaves its factor at the default of 1.
                if (_combatOrders.CombatOrdersDictionary.ContainsKey(CombatOrderID.ShootaBoyz))
                {
                    _combatOrders.CombatOrdersDictionary[CombatOrderID.ShootaBoyz].IsActive.Subscribe(UpdateReloadTimeShootaBoyz).AddTo(_disposables);
                    // Applies the current state right away rather than waiting for the next
                    // change.
                    UpdateReloadTimeShootaBoyz(_combatOrders.CombatOrdersDictionary[CombatOrderID.ShootaBoyz].IsActive.Value);
                }

                if (_combatOrders.CombatOrdersDictionary.ContainsKey(CombatOrderID.MakeEveryShotCount))
                {
                    _combatOrders.CombatOrdersDictionary[CombatOrderID.MakeEveryShotCount].IsActive.Subscribe(UpdateReloadTimeMakeEveryShotCount).AddTo(_disposables);
                    UpdateReloadTimeMakeEveryShotCount(_combatOrders.CombatOrdersDictionary[CombatOrderID.MakeEveryShotCount].IsActive.Value);
                }
            }

            // Runs for every entity type, forts included.
            entityRefs.Get<EntityStats>().CannonsReloadingTimeFactor.Subscribe(x => { _reloadFactorByGunsState = x; }).AddTo(_disposables);
        }
        #endregion

        private void UpdateReloadTimeShootaBoyz(bool value)
        {
            // While active, delta time is multiplied by 1.5, so progress runs 1.5 times as fast.
            _shootaBoyzReloadFactor = value ? 1.5f : 1f;
        }
        private void UpdateReloadTimeMakeEveryShotCount(bool value)
        {
            // While active, progress runs at half speed.
            _makeEveryShotCountReloadFactor = value ? 0.5f : 1f;
        }

        /// <summary>
        /// With delta 0.02, both orders active and a stat of 2: 0.02 × 1.5 × 0.5 / 2 = 0.0075 per
        /// frame.
        /// </summary>
        protected override float CalculateDeltaTime(float deltaTime)
        {
            return deltaTime * _shootaBoyzReloadFactor * _makeEveryShotCountReloadFactor / _reloadFactorByGunsState;
        }
    }
}
