/*
 * Extends the type-keyed ShipRefs registry with player-only components, so calls such as
 * ShipRefs.Get<PlayerShipMotor>() can resolve them. base.Init runs first, and then each component
 * is looked up with GetComponentInChildren and registered under its exact type.
 * GetComponentInChildren searches this object and its active children and returns null when
 * nothing matches, so a missing component is registered as null.
 */
using CameraControl;
using CaptainExp;
using ShipPartsHiding;
using ShipShooting;
using Stats;
using POILoot;
using CYNOVIA;
using Combat.Naval;

namespace Ship
{
    public class PlayerShipRefs : ShipRefs
    {
        protected override void Init()
        {
            base.Init();

            Add(typeof(CameraControl.CameraControl), GetComponentInChildren<CameraControl.CameraControl>());
            Add(typeof(CaptainExp.CaptainExp), GetComponentInChildren<CaptainExp.CaptainExp>());
            Add(typeof(FloatingOriginMC), GetComponentInChildren<FloatingOriginMC>());
            Add(typeof(LootSelector), GetComponentInChildren<LootSelector>());
            Add(typeof(PlayerMutiny), GetComponentInChildren<PlayerMutiny>());
            Add(typeof(PlayerRudder), GetComponentInChildren<PlayerRudder>());
            Add(typeof(PlayerShipCannons), GetComponentInChildren<PlayerShipCannons>());
            Add(typeof(PlayerShipMotor), GetComponentInChildren<PlayerShipMotor>());
            Add(typeof(PlayerShipFlagSetter), GetComponentInChildren<PlayerShipFlagSetter>());
            Add(typeof(PlayerShipSails), GetComponentInChildren<PlayerShipSails>());
            Add(typeof(PlayerShipShootingController), GetComponentInChildren<PlayerShipShootingController>());
            Add(typeof(PlayerShipStats), GetComponentInChildren<PlayerShipStats>());
            Add(typeof(PlayerShipStatsModifier), GetComponentInChildren<PlayerShipStatsModifier>());
            Add(typeof(SailorsTraitsModifier), GetComponentInChildren<SailorsTraitsModifier>());
            Add(typeof(ShipInteractor), GetComponentInChildren<ShipInteractor>());
            Add(typeof(ShipPartsHider), GetComponentInChildren<ShipPartsHider>());
            Add(typeof(ShipRefForTrigger), GetComponentInChildren<ShipRefForTrigger>());
        }
    }
}
