/*
 * Order whose activation first runs the base ApplyEffect, which pays the cost and sets the active
 * flag, then calls ProtectSystem. It holds a target stat ID and a shield amount of 30.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Combat.Naval
{
    public class ProtectShipSystem : CombatOrder
    {
        protected Stats.StatID _shipSystemToProtect;
        
        protected float _shieldAmount = 30;
        
        protected override void ApplyEffect()
        {
            base.ApplyEffect();
            ProtectSystem();
        }

        protected void ProtectSystem()
        {
        }
    }
}
