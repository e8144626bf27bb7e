/*
 * Applies hull damage when the ship collides, at most once per cooldown. Damage is reduced by a
 * captain skill bonus and halved again when a Helmsman with Perception of 4 or more is in the
 * wheel's first slot. Init must run before collisions count.
 */
using CaptainSkills;
using Sailors;
using Stats;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Ship
{
    public class ShipCollisionChecker : MonoBehaviour
    {
        private ShipStatsModifier      _shipStatsModifier;
        private SteeringWheelControlling _steeringWheelControlling;

        private float _lessDamageFromCollisions;
        private bool  _isInitialized;

        private float _delayTimer;
        private float _lessDamageFromCollisionsByHelmsmanFitness = 0.5f;

        private float _baseHullDamage = 6;
        private float _delayBetweenHits = 4;

        public void Init(ShipStatsModifier shipStatsModifier, CaptainSkillsHolder captainSkillsHolder, SteeringWheelControlling steeringWheelControlling)
        {
            _shipStatsModifier = shipStatsModifier;
            _steeringWheelControlling = steeringWheelControlling;

            // Without a skills holder, the reduction stays at 0.
            if (captainSkillsHolder != null)
            {
                var lessDamageBonus = captainSkillsHolder.CaptainSkills.Find(t => t is Decrease_Shoals_Damage) as
                    Decrease_Shoals_Damage;
                lessDamageBonus.ReceivedState.Subscribe(x => { _lessDamageFromCollisions = lessDamageBonus.Bonus; })
                    .AddTo(this);
            }

            _isInitialized = true;
        }

        private void Update()
        {
            // The cooldown counts down in game time, not in unscaled frame time.
            if (_delayTimer > 0) _delayTimer -= MonoSingleton<GameTimeManager>.Me.DeltaTime;
        }

        private void OnCollisionEnter(Collision other)
        {
            if (!_isInitialized)
            {
                return;
            }

            if (_delayTimer > 0)
            {
                return;
            }
            // The timer is reset before damage is applied, so for the next 4 game seconds further
            // collisions are ignored.
            _delayTimer = _delayBetweenHits;

            // Damage is negative hull change, and the bonus shrinks it. With base 6 and bonus 2
            // the change is -4; a qualifying helmsman makes it -2.
            var hullDamage = -_baseHullDamage + _lessDamageFromCollisions;

            // Only the first worker slot of the steering wheel is checked.
            var helmsman = _steeringWheelControlling.WorkersAssigned[0].Value;
            if (helmsman != null &&
                helmsman.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID ==
                SailorSpecializationID.Helmsman && helmsman.Sailor.SailorAttributes
                .GetAtrribute(SailorAttributeID.Perception) >= 4)
            {
                hullDamage *= _lessDamageFromCollisionsByHelmsmanFitness;
            }

            Debug.Log($"Total damage from reef = {hullDamage}. Base: {_baseHullDamage} Less = {_lessDamageFromCollisions}");
            _shipStatsModifier.ModifyHull(hullDamage);
        }
    }
}
