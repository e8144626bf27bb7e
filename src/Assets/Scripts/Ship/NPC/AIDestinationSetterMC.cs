/*
 * Steers an NPC ship by handing AIPathMC a destination every frame. In battle it is a broadside
 * point, while hunting it is the player ship, and otherwise it is the first unreached waypoint.
 * Init must run first; until then Update does nothing. The two sail calls make the next Update
 * refresh the sails and then refresh them each interval. When no destination remains, the sails
 * are turned off once.
 */
using System.Collections.Generic;
using Ship;
using UnityEngine;

namespace Pathfinding
{
    public class AIDestinationSetterMC : MonoBehaviour
    {
        [SerializeField] private float _battleDistance = 150f;
        [SerializeField] private float _sailsUpdateInterval = 5f;

        private EntityRefs _shipRefs;
        private Transform _shipTransform;
        private AIPathMC _aiPath;
        private EnemyShipSails _sails;
        private Transform _playerShipTransform;

        /// <summary>
        /// This is the caller's list itself, not a copy, so reached points are removed from it in
        /// place.
        /// </summary>
        private List<Vector3> _path;
        private bool _isHuntingPlayerShip;
        private bool _isInBattle;
        private bool _sailsFollowCourse;
        private float _sailsUpdateTimer;
        private bool _isInitialized;

        /// <summary>
        /// With no PlayerShipRefs in the scene the player transform stays null, and battle or
        /// hunting then falls back to the waypoints.
        /// </summary>
        public void Init()
        {
            _shipRefs = GetComponentInParent<EntityRefs>();
            _shipTransform = _shipRefs.EntityTransform;
            _aiPath = _shipRefs.Get<AIPathMC>();
            _sails = _shipRefs.Get<EnemyShipSails>();
            _aiPath.Init(_shipRefs.Get<AIRudder>(), _shipTransform);

            PlayerShipRefs playerShipRefs = FindObjectOfType<PlayerShipRefs>();
            _playerShipTransform = playerShipRefs != null ? playerShipRefs.EntityTransform : null;

            _isInitialized = true;
        }

        public void SetPathToFollow(List<Vector3> path)
        {
            _path = path;
            _isHuntingPlayerShip = false;
        }

        public void HuntPlayerShip()
        {
            _isHuntingPlayerShip = true;
        }

        public void SetSailsToFollowPath()
        {
            SetSailsToCourse();
        }

        public void StartBattle()
        {
            _isInBattle = true;
        }

        public void SetSailsOnBattleStart()
        {
            SetSailsToCourse();
        }

        public void EndBattle()
        {
            _isInBattle = false;
            _isHuntingPlayerShip = false;
        }

        private void Update()
        {
            if (!_isInitialized)
            {
                return;
            }

            if (!TryGetDestination(out Vector3 destination))
            {
                _aiPath.ClearDestination();
                // The flag makes the sails go off once rather than on every frame without a
                // destination.
                if (_sailsFollowCourse)
                {
                    _sailsFollowCourse = false;
                    _sails.SetAllSailsOff();
                }
                return;
            }

            _aiPath.SetDestination(destination);

            _sailsUpdateTimer += MonoSingleton<GameTimeManager>.Me.DeltaTime;
            if (_sailsFollowCourse && _sailsUpdateTimer >= _sailsUpdateInterval)
            {
                _sailsUpdateTimer = 0f;
                _sails.UpdateSails();
            }
        }

        private bool TryGetDestination(out Vector3 destination)
        {
            destination = Vector3.zero;

            if ((_isInBattle || _isHuntingPlayerShip) && _playerShipTransform != null)
            {
                destination = _isInBattle ? GetBroadsidePoint() : _playerShipTransform.position;
                return true;
            }

            // Each point is set on AIPathMC so that its ReachedDestination can be read, and
            // reached points are dropped. E.g. with points A and B and the ship within reach of A,
            // A is removed and B is returned.
            while (_path != null && _path.Count > 0)
            {
                destination = PathPointToWorld(_path[0]);
                _aiPath.SetDestination(destination);
                if (!_aiPath.ReachedDestination)
                {
                    return true;
                }
                _path.RemoveAt(0);
            }

            return false;
        }

        /// <summary>
        /// Beyond _battleDistance the ship closes in on the player. Nearer, it aims _battleDistance
        /// off to the side, perpendicular to the line to the player and on the side it faces. E.g.
        /// with the player due +z, the cross product gives +x, which is flipped to -x if the ship
        /// faces -x.
        /// </summary>
        private Vector3 GetBroadsidePoint()
        {
            Vector3 toPlayerShip = _playerShipTransform.position - _shipTransform.position;
            toPlayerShip.y = 0f;
            if (toPlayerShip.magnitude > _battleDistance)
            {
                return _playerShipTransform.position;
            }

            Vector3 side = Vector3.Cross(Vector3.up, toPlayerShip.normalized);
            if (Vector3.Dot(side, _shipTransform.forward) < 0f)
            {
                side = -side;
            }

            return _shipTransform.position + side * _battleDistance;
        }

        /// <summary>
        /// Waypoints are stored in the space of the ship's parent; with no parent they are taken as
        /// world positions.
        /// </summary>
        private Vector3 PathPointToWorld(Vector3 pathPoint)
        {
            Transform pathSpace = _shipRefs.transform.parent;
            return pathSpace != null ? pathSpace.TransformPoint(pathPoint) : pathPoint;
        }

        private void SetSailsToCourse()
        {
            _sailsFollowCourse = true;
            // Starting at the full interval makes the next Update refresh the sails at once.
            _sailsUpdateTimer = _sailsUpdateInterval;
        }
    }
}
