/*
 * Bundles the ammo type, a ship reference, damage and crit flag for one shot; all are set once by
 * the constructor and only read afterwards.
 */
using Interactables;
using Ship;

namespace ShipShooting
{
    public class ShipAmmoParams
    {
        public bool Crit { get; private set; }
        public InteractableObjectID AmmoType { get; }
        public EntityRefs ShotShipRefs { get; }
        public float Damage { get; }

        public ShipAmmoParams(InteractableObjectID cannonAmmoType, EntityRefs shipRefs, float damage, bool isCrit)
        {
            AmmoType = cannonAmmoType;
            ShotShipRefs = shipRefs;
            Damage = damage;
            Crit = isCrit;
        }
    }
}
