/*
 * Abstract MonoBehaviour that builds a ship's combat orders from a CombatOrdersHolder asset and
 * applies one shared cooldown to them. Init has the subclass create each order, keyed by OrderID,
 * and subscribes to combat end. Each order calls back into OnCombatOrderActivated, which
 * deactivates every other order and puts it on cooldown. Update then counts game time until
 * EndCooldown releases them all. Update does nothing until Init has run.
 */
using System.Collections.Generic;
using Quests;
using Stats;
using Ship;
using UniRx;
using UnityEngine;

namespace Combat.Naval
{
    public abstract class CombatOrders : MonoBehaviour
    {
        [SerializeField]
        protected CombatOrdersHolder _combatAbilitiesHolder;
        
        public bool TrackCombatOrdersForTutorial { get; set; }

        /// <summary>
        /// Keyed by OrderID; Dictionary.Add in the subclasses throws if the holder lists the same
        /// ID twice.
        /// </summary>
        public Dictionary<CombatOrderID, CombatOrder> CombatOrdersDictionary { get; private set; } =
            new Dictionary<CombatOrderID, CombatOrder>();
        
        public ReactiveProperty<CombatOrder> CurrentCombatOrder { get; private set; } =
            new ReactiveProperty<CombatOrder>();

        protected Ship.ShipRefs _shipRefs;
        
        /// <summary>
        /// Stays false until Init completes, so Update skips every frame before then.
        /// </summary>
        private bool _initialized;
        private bool _abilitiesOnCooldown;
        private bool _goalCompleted;

        /// <summary>
        /// Seconds elapsed in the shared cooldown, counting from 0 up to _cooldownTime. Buttons
        /// display it divided by _cooldownTime.
        /// </summary>
        protected ReactiveProperty<float> Cooldown { get; private set; } = new ReactiveProperty<float>();
        protected float _cooldownTime = 10f;

        public virtual void Init(Ship.ShipRefs shipRefs)
        {
            _shipRefs = shipRefs;
            
            foreach (CombatOrderParams orderParam in _combatAbilitiesHolder.CombatAbilityParams)
            {
                CreateCombatAbility(orderParam);
            }

            // The static event keeps a reference to this component until OnDisable unsubscribes
            // it.
            CombatHandler.OnCombatEnd += DeactivateOnCombatEnd;

            _initialized = true;
        }

        protected virtual void OnDisable()
        {
            CombatHandler.OnCombatEnd -= DeactivateOnCombatEnd;
        }

        protected abstract void CreateCombatAbility(CombatOrderParams combatAbilityParam);

        protected void OnCombatOrderActivated(CombatOrder order)
        {
            // Tutorial progress is advanced only for the player's host. Once the quest call
            // reports the goal completed, it is not called again.
            if (TrackCombatOrdersForTutorial && !_goalCompleted && this is PlayerCombatOrders)
            {
                _goalCompleted = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_ChangeCaptainOrder);
            }

            // The timer is not reset here, so it continues from its current value if an order
            // activates while a cooldown is already running.
            _abilitiesOnCooldown = true;

            foreach (KeyValuePair<CombatOrderID,CombatOrder> kvp in CombatOrdersDictionary)
            {
                // The activated order is neither deactivated nor put on cooldown; its own IsActive
                // flag blocks it from being activated again.
                if (kvp.Value != order)
                {
                    kvp.Value.Deactivate();
                    kvp.Value.SetOnCooldown();
                }
            }

            CurrentCombatOrder.Value = order;
        }

        private void EndCooldown()
        {
            _abilitiesOnCooldown = false;
            Cooldown.Value = 0;

            foreach (KeyValuePair<CombatOrderID,CombatOrder> kvp in CombatOrdersDictionary)
            {
                kvp.Value.SetOffCooldown();
            }
        }

        private void DeactivateOnCombatEnd()
        {
            foreach (KeyValuePair<CombatOrderID,CombatOrder> kvp in CombatOrdersDictionary)
            {
                kvp.Value.Deactivate();
            }
        }

        protected void Update()
        {
            if (!_initialized)
            {
                return;
            }
            
            if (_abilitiesOnCooldown)
            {
                // Game time drives the cooldown. With _cooldownTime at 10 and 0.5 second frames,
                // the sum reaches 10 on the 20th frame and EndCooldown runs.
                Cooldown.Value += GameTimeManager.Me.DeltaTime;

                if (Cooldown.Value >= _cooldownTime)
                {
                    EndCooldown();
                }
            }
        }
    }
}
