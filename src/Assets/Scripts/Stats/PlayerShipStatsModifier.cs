/*
 * Player version of ShipStatsModifier that, after the base setup, also keeps the refs cast to
 * PlayerShipRefs and the player's stats and sails components.
 */
using Ship;

namespace Stats
{
    public class PlayerShipStatsModifier : ShipStatsModifier
    {
        private PlayerShipRefs _playerShipRefs;
        private PlayerShipStats _playerShipStats;
        private PlayerShipSails _playerShipSails;

        public override void Init(EntityRefs shipRefs)
        {
            base.Init(shipRefs);
            _playerShipRefs = shipRefs as PlayerShipRefs;
            _playerShipStats = shipRefs.Get<PlayerShipStats>();
            _playerShipSails = shipRefs.Get<PlayerShipSails>();
        }
    }
}
