/*
 * Marks one hit zone on a ship with its ID and tag. It exposes the zone's box size and the owning
 * ship's EntityRefs, which the damage code uses to reach the ship's stats.
 */
using Ship;
using Stats;
using UnityEngine;

namespace Combat.Naval
{
    /// <summary>
    /// ExecuteInEditMode makes Awake run in the editor too, so Size and EntityRefs are filled there
    /// as well.
    /// </summary>
    [ExecuteInEditMode]
    public class ShipTarget : MonoBehaviour
    {
        #region Fields

        [SerializeField] protected ShipTargetID _shipTargetID;
        [SerializeField] protected ShipTargetTagsID _shipTargetTagsID;

        private BoxCollider _collider;
        private EntityRefs _entityRefs;
        
        #endregion

        #region Properties

        public ShipTargetID ShipTargetID => _shipTargetID;
        public ShipTargetTagsID ShipTargetTagsID => _shipTargetTagsID;
        public Vector3 Size => _collider.size;
        public EntityRefs EntityRefs => _entityRefs;

        #endregion

        #region Methods

        private void Awake()
        {
            // GetComponentInParent checks this object itself first, then walks up the hierarchy.
            _entityRefs = GetComponentInParent<EntityRefs>();
            _collider = GetComponent<BoxCollider>();
        }

        #endregion
    }
}
