/*
 * Immutable pairing of a stat to target with the ammo type used against it.
 * NPCShipShootingController keeps a list of these to pick a stat for which the ship holds the
 * matching ammo.
 */
using Interactables;
using Stats;

namespace Combat.Naval
{
    public class PreferredStatToDamageToAmmoTypeConnection
    {
        #region Properties

        public StatID StatID { get; private set; }
        public InteractableObjectID AmmoType { get; private set; }

        #endregion

        #region Methods

        public PreferredStatToDamageToAmmoTypeConnection(StatID statID, InteractableObjectID ammoType)
        {
            StatID = statID;
            AmmoType = ammoType;
        }

        #endregion
    }
}
