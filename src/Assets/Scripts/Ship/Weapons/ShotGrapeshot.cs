/*
 * Grapeshot that hits through particle pieces rather than triggers; its empty OnTriggerEnter also
 * mutes the base class's raycast hits.
 */
using Combat.Naval;
using UnityEngine;

namespace ShipShooting
{
    public class ShotGrapeshot : ShotShipAmmo
    {
        [SerializeField] private LayerMask _blockingLayers;

        public bool OnParticlePieceHit(GameObject hitObject, Vector3 hitPosition, int layer)
        {
            ShipTarget shipTarget = hitObject.GetComponent<ShipTarget>();
            if (IsEnemyTarget(shipTarget))
            {
                HitShipTarget(shipTarget);
                return true;
            }

            // A piece stops on an enemy hit or on a blocking layer; e.g. layer 8 tests bit 256 of
            // the mask.
            return (_blockingLayers.value & (1 << layer)) != 0;
        }

        protected override void OnTriggerEnter(Collider other)
        {
        }
    }
}
