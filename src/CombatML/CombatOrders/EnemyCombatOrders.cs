/*
 * Order host for an AI ship. It builds each order by reflection, links the Maneuver order to the
 * AIRudder when one exists, and keeps each order paired with its params. Init creates no buttons.
 * AddOrderIconsForGUI creates them later under the matching enemy hull's orders panel, bound to
 * the shared cooldown and to each order's active flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ship;
using UniRx;
using UnityEngine;

namespace Combat.Naval
{
    public class EnemyCombatOrders : CombatOrders
    {
        private CombatOrdersGUI _combatOrdersGUI;
        
        private List<OrderWithParams> _ordersWithParams = new List<OrderWithParams>();

        public override void Init(ShipRefs shipRefs)
        {            
            _combatOrdersGUI = FindObjectOfType<CombatOrdersGUI>();

            base.Init(shipRefs);
            
            AIRudder rudder = _shipRefs.Get<AIRudder>();
            // Unlike the player host, Maneuver is optional here; without it the rudder gets no
            // subscription.
            if (CombatOrdersDictionary.ContainsKey(CombatOrderID.Maneuver))
            {
                rudder.SubscribeRotateSpeedToManeuverOrder(CombatOrdersDictionary[CombatOrderID.Maneuver]);
            }
        }

        protected override void CreateCombatAbility(CombatOrderParams combatAbilityParam)
        {
            // With throwOnError true, Type.GetType throws when no Combat.Naval class has the
            // OrderID's name. The cast fails if that class is not a CombatOrder, and
            // CreateInstance needs a parameterless constructor.
            CombatOrder combatOrder = (CombatOrder) Activator.CreateInstance(
                Type.GetType($"Combat.Naval.{combatAbilityParam.OrderID}", true));
            
            combatOrder.Init(combatAbilityParam, _shipRefs, OnCombatOrderActivated);
            
            CombatOrdersDictionary.Add(combatAbilityParam.OrderID, combatOrder);
            // The pairs are stored so that AddOrderIconsForGUI can build buttons after Init.
            _ordersWithParams.Add(new OrderWithParams(combatAbilityParam, combatOrder));
        }

        public void AddOrderIconsForGUI()
        {
            // First throws if no GUIEnemyHull refers to this ship, so this call needs that hull
            // GUI to be present and Init to have run.
            Transform enemyOrdersHolder = FindObjectsOfType<GUIEnemyHull>().First(t => t.EntityRefs == _shipRefs).OrdersPanel;
            foreach (OrderWithParams orderWithParams in _ordersWithParams)
            {
                CreateButtonForAbility(orderWithParams.OrderParams, orderWithParams.CombatOrder, enemyOrdersHolder);
            }
        }

        private void CreateButtonForAbility(CombatOrderParams combatAbilityParam, CombatOrder order, Transform enemyOrdersHolder)
        {
            ActivateCombatOrderButton orderButton = _combatOrdersGUI.CreateAbilityButton(combatAbilityParam, order.Activate, enemyOrdersHolder);
            
            // ReactiveProperty pushes its current value on subscribe, so the button starts in
            // sync. For example, 2.5 seconds into a 10 second cooldown shows 0.25.
            Cooldown.Subscribe(x =>
            {
                orderButton.UpdateCooldown(x / _cooldownTime);
            }).AddTo(orderButton);

            // These subscriptions are added to the button, so they end when the button's
            // GameObject is destroyed rather than with this host.
            order.IsActive.Subscribe(orderButton.ToggleActiveState).AddTo(orderButton);
        }

        /// <summary>
        /// Pairs an order's params with its instance; neither can change after construction.
        /// </summary>
        public class OrderWithParams
        {
            public CombatOrderParams OrderParams { get; }
            public CombatOrder CombatOrder { get; }

            public OrderWithParams(CombatOrderParams orderParams, CombatOrder order)
            {
                OrderParams = orderParams;
                CombatOrder = order;
            }
        }
    }
}
