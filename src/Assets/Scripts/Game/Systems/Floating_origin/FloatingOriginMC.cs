/*
 * Keeps the play area near the origin. When the ship strays past a set horizontal distance from
 * zero, the world root is moved back by the ship's flattened position, and that offset is raised
 * through a static event for other systems to follow. Start takes the ship from the parent
 * EntityRefs, or else uses this object. LateUpdate runs the check only in Sailing or Battle mode.
 */
using System;
using Game;
using Ship;
using UnityEngine;

namespace CYNOVIA
{
    public class FloatingOriginMC : MonoBehaviour, IFloatingOrigin
    {
        public static event Action<Vector3> OnOriginUpdate;

        [SerializeField] private float _maxDistanceFromOrigin = 2000f;

        private Transform _shipTransform;
        private Transform _worldRoot;

        private void Start()
        {
            EntityRefs shipRefs = GetComponentInParent<EntityRefs>();
            _shipTransform = shipRefs != null ? shipRefs.EntityTransform : transform;

            World.WorldInitializer worldInitializer = FindObjectOfType<World.WorldInitializer>();
            _worldRoot = worldInitializer != null ? worldInitializer.WorldRoot : null;
        }

        private void LateUpdate()
        {
            if (_shipTransform == null ||
                MonoSingleton<GameMode>.Me.GameModeID != GameModeID.Sailing &&
                MonoSingleton<GameMode>.Me.GameModeID != GameModeID.Battle)
            {
                return;
            }

            Vector3 shipPosition = _shipTransform.position;
            shipPosition.y = 0f;
            // Squared lengths save a square root: at the default 2000, the shift comes once the
            // ship is beyond 4,000,000 squared units.
            if (shipPosition.sqrMagnitude > _maxDistanceFromOrigin * _maxDistanceFromOrigin)
            {
                SetOrigin(shipPosition);
            }
        }

        public void SetOrigin(Vector3 newOrigin)
        {
            newOrigin.y = 0f;
            if (_worldRoot != null)
            {
                _worldRoot.position -= newOrigin;
            }

            OnOriginUpdate?.Invoke(newOrigin);
        }
    }
}
