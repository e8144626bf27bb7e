/*
 * Order host for the player's ship. Each order gets a button as soon as it is built. The Maneuver
 * order is wired to the PlayerRudder and ShipSails and is activated when combat starts. Button
 * subscriptions last as long as this component.
 */
using System;
using Combat.Naval;
using Ship;
using UniRx;
using UnityEngine;

namespace Combat.Naval
{
    public class PlayerCombatOrders : CombatOrders
    {
        private CombatOrdersGUI _combatOrdersGUI;
        
        public override void Init(Ship.ShipRefs shipRefs)
        {
            // The GUI must be found before base.Init, because base.Init calls CreateCombatAbility,
            // which uses it to create the buttons.
            _combatOrdersGUI = FindObjectOfType<CombatOrdersGUI>();

            base.Init(shipRefs);

            // The holder must contain Maneuver, since the dictionary indexer throws when the key
            // is absent.
            _shipRefs.Get<PlayerRudder>().SubscribeRotateSpeedToManeuverOrder(CombatOrdersDictionary[CombatOrderID.Maneuver]);
            shipRefs.Get<ShipSails>().SubscribeSpeedBonusToManeuverOrder(CombatOrdersDictionary[CombatOrderID.Maneuver]);

            CombatHandler.OnCombatStart += ActivateStartingOrder;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            CombatHandler.OnCombatStart -= ActivateStartingOrder;
        }

        protected void ActivateStartingOrder()
        {
            // Tracking is switched on after this activation, so the automatic starting order does
            // not count toward the tutorial step.
            CombatOrdersDictionary[CombatOrderID.Maneuver].Activate();
            TrackCombatOrdersForTutorial = true;
        }

        protected override void CreateCombatAbility(CombatOrderParams combatAbilityParam)
        {
            CombatOrder combatOrder = (CombatOrder) Activator.CreateInstance(
                Type.GetType($"Combat.Naval.{combatAbilityParam.OrderID}", true));
            
            combatOrder.Init(combatAbilityParam, _shipRefs, OnCombatOrderActivated);
            
            CombatOrdersDictionary.Add(combatAbilityParam.OrderID, combatOrder);
            
            CreateButtonForAbility(combatAbilityParam, combatOrder);
        }

        private void CreateButtonForAbility(CombatOrderParams combatAbilityParam, CombatOrder order)
        {
            ActivateCombatOrderButton orderButton = _combatOrdersGUI.CreateAbilityButton(combatAbilityParam, order.Activate, null);
            
            // Unlike enemy buttons, player buttons also follow IsAvailable. These subscriptions
            // are added to this component, not to the button.
            order.IsAvailable.Subscribe(orderButton.ToggleAvailability).AddTo(this);

            Cooldown.Subscribe(x =>
            {
                orderButton.UpdateCooldown(x / _cooldownTime);
            }).AddTo(this);

            order.IsActive.Subscribe(orderButton.ToggleActiveState).AddTo(this);
        }
    }
}
