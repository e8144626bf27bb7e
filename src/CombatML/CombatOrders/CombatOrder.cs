/*
 * Base class for an order whose available, active and cooldown flags are reactive, so UI buttons
 * can subscribe to them. Init stores the cost, the ID, the ship refs and the host's activation
 * callback. Activate runs that callback and then ApplyEffect. Subclasses override ApplyEffect or
 * PayThePrice to add their own behaviour.
 */
using System;
using UniRx;

namespace Combat.Naval
{
    public class CombatOrder
    {
        public ReactiveProperty<bool> IsAvailable { get; private set; } = new ReactiveProperty<bool>(true);
        
        public ReactiveProperty<bool> IsActive { get; private set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> OnCooldown { get; private set; } = new ReactiveProperty<bool>();

        protected int _costToActivate;

        public CombatOrderID CombatOrderID { get; private set; }
        
        protected Stats.Stat _statToPayWith;
        
        /// <summary>
        /// Defaults to a no-op, so calling Activate before Init does not hit a null delegate.
        /// </summary>
        protected Action<CombatOrder> _onActivate = order => { };

        protected Ship.ShipRefs _shipRefs;

        public virtual void Init(CombatOrderParams combatAbilityParams, Ship.ShipRefs shipRefs, Action<CombatOrder> onActivate)
        {
            _shipRefs = shipRefs;
            _costToActivate = combatAbilityParams.CostToActivate;
            _onActivate = onActivate;
            CombatOrderID = combatAbilityParams.OrderID;
        }

        public virtual void Activate()
        {
            // All three gates must pass: an active order cannot be activated again, and an order
            // on cooldown is refused.
            if (IsAvailable.Value && !OnCooldown.Value && !IsActive.Value)
            {
                // The callback runs before ApplyEffect, so the host deactivates the other orders
                // before this one is flagged active.
                _onActivate(this);
                
                ApplyEffect();
            }
        }

        public virtual void Update()
        {
            
        }
        
        public virtual void SetOnCooldown()
        {
            OnCooldown.Value = true;
        }
        
        public virtual void SetOffCooldown()
        {
            OnCooldown.Value = false;
        }
        
        protected virtual void ApplyEffect()
        {
            PayThePrice();

            IsActive.Value = true;
        }
        
        protected virtual void PayThePrice()
        {
        }


        /// <summary>
        /// Clears only the active flag; cooldown and availability stay as they are.
        /// </summary>
        public virtual void Deactivate()
        {
            IsActive.Value = false;
        }
    }
}
