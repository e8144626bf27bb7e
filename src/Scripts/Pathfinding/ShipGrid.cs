/*
 * A pathfinding grid placed on a ship. It carries an ID that PathfindingManager uses to resolve
 * connections, and a movement type handed to the units walking on it.
 */
using Ship;
using UnityEngine;

namespace EldaTro
{
    public class ShipGrid : Grid
    {
        [SerializeField] private GridID _gridID;
        [SerializeField] private MovementTypeSO _movementType;

        private EntityRefs _shipRefs;

        public GridID GridID => _gridID;

        public EntityRefs ShipRefs
        {
            get
            {
                // Unity's null check also repeats the parent lookup after the found object is
                // destroyed.
                if (!_shipRefs)
                {
                    _shipRefs = GetComponentInParent<EntityRefs>();
                }

                return _shipRefs;
            }
        }

        /// <summary>
        /// Every unit on this grid gets the same asset.
        /// </summary>
        public MovementTypeSO GetMovementTypeSO(PathfindingUnit unit) => _movementType;
    }
}
