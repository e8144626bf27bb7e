/*
 * A pooled cannon shot moved by its own integration rather than by physics. Init sets the ammo
 * parameters, pool callback, damage dealer and gravity; Activate places and shows the shot;
 * AddImpulse starts a flight with a launch velocity and the shooter. Each Update applies gravity,
 * raycasts the frame's step for ship targets, then moves and turns along the velocity. The shot
 * returns to the pool after the maximum flight time or below sea level. A hit on a ship target not
 * belonging to the shooter goes to the damage dealer and ends the flight.
 */
using System;
using Combat.Naval;
using Crest;
using Interactables;
using Ship;
using UnityEngine;

namespace ShipShooting
{
    public class ShotShipAmmo : MonoBehaviour
    {
        [SerializeField] private float _maxFlightTime = 15f;
        [SerializeField] private LayerMask _shipTargetLayers = Physics.DefaultRaycastLayers;

        private ShipAmmoParams _ammoParams;
        private Action<InteractableObjectID, GameObject> _returnToPool;
        private ShipCombatDamageDealer _shipCombatDamageDealer;
        private EntityRefs _shooterRefs;
        /// <summary>
        /// Added to the vertical velocity each frame, so a downward pull needs a negative value.
        /// </summary>
        private float _gravity;
        private Vector3 _velocity;
        private float _flightTime;
        private bool _isFlying;

        public void Init(ShipAmmoParams ammoParams, Action<InteractableObjectID, GameObject> returnToPool,
            ShipCombatDamageDealer shipCombatDamageDealer, float gravity)
        {
            _ammoParams = ammoParams;
            _returnToPool = returnToPool;
            _shipCombatDamageDealer = shipCombatDamageDealer;
            _gravity = gravity;
        }

        public void Activate(Vector3 position)
        {
            transform.position = position;
            gameObject.SetActive(true);
        }

        public void AddImpulse(Vector3 impulse, EntityRefs shooterRefs)
        {
            _shooterRefs = shooterRefs;
            _velocity = impulse;
            _flightTime = 0f;
            _isFlying = true;
        }

        private void Update()
        {
            if (!_isFlying)
            {
                return;
            }

            float deltaTime = MonoSingleton<GameTimeManager>.Me.DeltaTime;
            // Velocity changes before the step is taken; e.g. gravity -9.81 at 0.02 s lowers it by
            // about 0.196 per frame.
            _velocity.y += _gravity * deltaTime;
            Vector3 step = _velocity * deltaTime;
            // A fast shot can pass a target between two frames: the first target on this frame's way is entered as its trigger.
            if (Physics.Raycast(transform.position, step, out RaycastHit hit, step.magnitude, _shipTargetLayers, QueryTriggerInteraction.Collide))
            {
                OnTriggerEnter(hit.collider);
                if (!_isFlying)
                {
                    return;
                }
            }

            transform.position += step;
            // A zero velocity has no direction to face, so the current rotation is kept.
            if (_velocity != Vector3.zero)
            {
                transform.forward = _velocity.normalized;
            }

            _flightTime += deltaTime;
            if (_flightTime >= _maxFlightTime || IsUnderSea())
            {
                ReturnToPool();
            }
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            // Stops a second hit, whether from a Unity trigger or the raycast, once the flight has
            // ended in this frame.
            if (!_isFlying)
            {
                return;
            }

            ShipTarget shipTarget = other.GetComponent<ShipTarget>();
            if (!IsEnemyTarget(shipTarget))
            {
                return;
            }

            HitShipTarget(shipTarget);
            ReturnToPool();
        }

        protected bool IsEnemyTarget(ShipTarget shipTarget)
        {
            return _isFlying && shipTarget != null && shipTarget.EntityRefs != _shooterRefs;
        }

        protected void HitShipTarget(ShipTarget shipTarget)
        {
            _shipCombatDamageDealer.OnAmmoHitShip(_ammoParams, shipTarget);
        }

        private bool IsUnderSea()
        {
            return OceanRenderer.Instance != null && transform.position.y < OceanRenderer.Instance.SeaLevel;
        }

        private void ReturnToPool()
        {
            // Cleared first so that later triggers and Updates ignore the shot until AddImpulse
            // starts a new flight.
            _isFlying = false;
            gameObject.SetActive(false);
            _returnToPool?.Invoke(_ammoParams.AmmoType, gameObject);
        }
    }
}
