/*
 * Holds the ship's saveable values, each a wrapper built with its own SaveVarKey, and Init(Data)
 * copies every one of them from another ShipData. Because the class derives directly from Data and
 * its wrappers are public fields, a SaveableEntity that exposes a ShipData property gathers all of
 * these fields by reflection.
 */
using Ship;

namespace SaveSystem
{
    public class ShipData : Data
    {
        public SaveableString ShipName = new SaveableString(SaveVarKey.ShipName);
        public SaveableByte FlagID = new SaveableByte(SaveVarKey.FlagID);

        public SaveableArray_USHORT ResourcesTypesID = new SaveableArray_USHORT(SaveVarKey.ResourcesTypesID);
        public SaveableArray_INT ResourcesAmounts = new SaveableArray_INT(SaveVarKey.ResourcesAmounts);

        /// <summary>
        /// The sail count is a byte, so at most 255 sails can be recorded; the raised flag for each
        /// sail is kept in its own array.
        /// </summary>
        public SaveableByte SailsCount = new SaveableByte(SaveVarKey.ShipSailsCount);
        public SaveableArray_BOOL SailsRaisedState = new SaveableArray_BOOL(SaveVarKey.ShipSailsRaisedState);
        public SaveableByte ShipCurrentSailsRaisedStateID = new SaveableByte(SaveVarKey.ShipCurrentSailsRaisedStateID);

        /// <summary>
        /// Capacity is the only int scalar here; the other counts and modes are bytes.
        /// </summary>
        public SaveableInt PlayerShipCapacity = new SaveableInt(SaveVarKey.PlayerShipCapacity);

        public SaveableFloat ShipStatHull = new SaveableFloat(SaveVarKey.ShipStatHull);
        public SaveableFloat ShipStatGuns = new SaveableFloat(SaveVarKey.ShipStatGuns);
        public SaveableFloat ShipStatSailing = new SaveableFloat(SaveVarKey.ShipStatSailing);
        public SaveableFloat ShipStatCrewMorale = new SaveableFloat(SaveVarKey.ShipStatCrewMorale);

        /// <summary>
        /// Only the X and Z components of the velocity are stored; no Y value is kept.
        /// </summary>
        public SaveableFloat SavedVelocityX = new SaveableFloat(SaveVarKey.SavedVelocityX);
        public SaveableFloat SavedVelocityZ = new SaveableFloat(SaveVarKey.SavedVelocityZ);

        public SaveableFloat RationsCurrentDelta = new SaveableFloat(SaveVarKey.RationsCurrentDelta);
        public SaveableByte RationsCurrentMode = new SaveableByte(SaveVarKey.RationsCurrentMode);
        public SaveableByte RationsNextFoodIndexToSpend = new SaveableByte(SaveVarKey.RationsNextFoodIndexToSpend);

        public SaveableByte WorkingCurrentMode = new SaveableByte(SaveVarKey.WorkingCurrentMode);
        public SaveableArray_LISTUSHORT ShipEquipmentItemsIDs = new SaveableArray_LISTUSHORT(SaveVarKey.ShipEquipmentItemsIDs);

        /// <summary>
        /// Casts the argument to ShipData, so any other Data subclass throws InvalidCastException.
        /// A null argument passes the cast but fails with NullReferenceException on the first field
        /// read. Every field is copied, so a field added above needs a matching line here, or it
        /// keeps its constructor value.
        /// </summary>
        public override void Init(Data data)
        {
            var saveData = ((ShipData)data);
            ShipName.Value = saveData.ShipName.Value;
            FlagID.Value = saveData.FlagID.Value;

            //Resources
            ResourcesTypesID.Value = saveData.ResourcesTypesID.Value;
            ResourcesAmounts.Value = saveData.ResourcesAmounts.Value;

            //Sails
            SailsCount.Value = saveData.SailsCount.Value;
            SailsRaisedState.Value = saveData.SailsRaisedState.Value;
            ShipCurrentSailsRaisedStateID.Value = saveData.ShipCurrentSailsRaisedStateID.Value;

            //Player ship capacity
            PlayerShipCapacity.Value = saveData.PlayerShipCapacity.Value;

            //PlayerShip general stats
            ShipStatHull.Value = saveData.ShipStatHull.Value;
            ShipStatGuns.Value = saveData.ShipStatGuns.Value;
            ShipStatSailing.Value = saveData.ShipStatSailing.Value;
            ShipStatCrewMorale.Value = saveData.ShipStatCrewMorale.Value;

            //PlayerShip movement
            SavedVelocityX.Value = saveData.SavedVelocityX.Value;
            SavedVelocityZ.Value = saveData.SavedVelocityZ.Value;

            //Rations and working
            RationsCurrentDelta.Value = saveData.RationsCurrentDelta.Value;
            RationsCurrentMode.Value = saveData.RationsCurrentMode.Value;
            RationsNextFoodIndexToSpend.Value = saveData.RationsNextFoodIndexToSpend.Value;

            WorkingCurrentMode.Value = saveData.WorkingCurrentMode.Value;
            ShipEquipmentItemsIDs.Value = saveData.ShipEquipmentItemsIDs.Value;
        }
    }
}
