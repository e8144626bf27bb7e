/*
 * Drives an AI ship's combat orders. Init wraps each of the ship's CombatOrders in a scoring
 * entry, and Update then, every ten seconds of game time, scores each order, sorts the entries by
 * score and activates one picked by a chain of random rolls. Scores come from the player's hull
 * health, the wind power in this ship's sails, or a fixed value. Nothing runs until Init has set
 * _isInitialized.
 */
using System;
using System.Collections.Generic;
using Ship;
using Stats;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Combat.Naval
{
    public class AICombatOrdersController : MonoBehaviour
    {
        #region Fields

        private CombatOrders _combatOrders;
        private ShipSails _sails;
        private Stat _playerHullHealth;
        private Stat _hullHealth;

        private float _changeOrderTimer;
        /// <summary>
        /// Seconds of game time between order changes. The timer starts at zero, so the first order
        /// is activated only after this delay has passed.
        /// </summary>
        private float _changeOrderDelay = 10f;
        
        /// <summary>
        /// One wrapper per order, reused on every choice; their probabilities are overwritten and
        /// the list is re-sorted each time.
        /// </summary>
        private List<CombatOrderWithProbability> _combatOrdersWithProbabilities = new List<CombatOrderWithProbability>();
        private bool _isInitialized;

        #endregion

        #region Methods

        #region Setup

        public void Init(ShipRefs _shipRefs)
        {
            _combatOrders = _shipRefs.Get<CombatOrders>();
            if (_combatOrders.CombatOrdersDictionary.Count == 0)
            {
                Destroy(this);
            }

            _sails = _shipRefs.Get<ShipSails>();
            ShipStats shipStats = _shipRefs.Get<ShipStats>();
            _hullHealth = shipStats.GetStat(StatID.ShipHull);
            // The player's hull stat is looked up once here and read on every later choice.
            var playerStats = FindObjectOfType<PlayerShipStats>();
            _playerHullHealth = playerStats.GetStat(StatID.ShipHull);

            foreach (KeyValuePair<CombatOrderID, CombatOrder> pair in _combatOrders.CombatOrdersDictionary)
            {
                _combatOrdersWithProbabilities.Add(new CombatOrderWithProbability(pair.Value));
            }

            _isInitialized = true;
        }

        #endregion

        private void Update()
        {
            if (!_isInitialized)
                return;

            CheckOrders();
        }

        private void CheckOrders()
        {
            // The timer is advanced after the check, so activation happens on the first frame
            // where the accumulated time has reached the delay, and the timer then restarts from
            // zero.
            if (_changeOrderTimer >= _changeOrderDelay)
            {
                CombatOrder activeOrder = ChooseOrder();
                activeOrder.Activate();

                _changeOrderTimer = 0f;
            }

            _changeOrderTimer += GameTimeManager.Me.DeltaTime;
        }

        private CombatOrder ChooseOrder()
        {
            foreach (CombatOrderWithProbability combatOrderWithProbability in _combatOrdersWithProbabilities)
            {
                var probability = GetOrderProbability(combatOrderWithProbability.CombatOrder);
                combatOrderWithProbability.SetProbability(probability);
            }

            // Sort uses CompareTo, which orders by ascending probability. List.Sort is not stable,
            // so the order of equal probabilities is not fixed.
            _combatOrdersWithProbabilities.Sort();

            // Walks from the most likely order down, giving each its own roll. Example: scores
            // 0.7, 0.4 and 0.2 give the top order 70%, the second 0.3 × 0.4 = 12% and the third
            // 0.3 × 0.6 × 0.2 = 3.6%. The remaining 14.4% falls through to the fallback below.
            for (int i = _combatOrdersWithProbabilities.Count - 1; i >= 0; i--)
            {
                CombatOrderWithProbability combatOrderWithProbability = _combatOrdersWithProbabilities[i];
                if (Random.Range(0f, 1f) < combatOrderWithProbability.Probability)
                    return combatOrderWithProbability.CombatOrder;
            }
            
            // When every roll fails, the highest-scored order is returned. An order scored 0 can
            // only be chosen this way.
            return _combatOrdersWithProbabilities[_combatOrdersWithProbabilities.Count-1].CombatOrder;
        }

        /// <summary>
        /// Returns raw scores, which SetProbability clamps to 0–1. ShootaBoyz grows as the player's
        /// hull drops, so 30% hull gives 0.7; orders not listed score 0.
        /// </summary>
        private float GetOrderProbability(CombatOrder order)
        {
            switch (order.CombatOrderID)
            {
                case CombatOrderID.ShootaBoyz:
                    return 1f - _playerHullHealth.ValueNormalized.Value;
                case CombatOrderID.MakeEveryShotCount:
                    return 0.2f;
                case CombatOrderID.Maneuver:
                    return _sails.ForwardWindPowerInSailsNormalized;
                default:
                    return 0f;
            }
        }

        #endregion

        /// <summary>
        /// Pairs an order with its latest score so the list can be sorted. A null comparand sorts
        /// below any entry.
        /// </summary>
        public class CombatOrderWithProbability : IComparable<CombatOrderWithProbability>
        {
            public CombatOrder CombatOrder { get; }
            public float Probability { get; private set; }

            public CombatOrderWithProbability(CombatOrder order)
            {
                CombatOrder = order;
            }

            public void SetProbability(float probability)
            {
                probability = Mathf.Clamp(probability, 0f, 1f);
                Probability = probability;
            }

            public int CompareTo(CombatOrderWithProbability o)
            {
                if (o == null)
                    return 1;

                return Probability.CompareTo(o.Probability);
            }
        }
    }
}
