/*
 * Holds the world part of a save as saveable fields: randomizer state, player ship pose, world
 * offset and region sizes, game clock, region and tiny-grid IDs, fog reveal positions, world
 * object transforms and flags, and encounter states. Each field is built with its own SaveVarKey,
 * which SaveState uses to map raw bytes to the field. Init copies every field's Value from another
 * WorldData.
 */
using System;

namespace SaveSystem
{
    /// <summary>
    /// Serializable, and derives from Data so it can be passed to Init as the base type.
    /// </summary>
    [Serializable]
    public class WorldData : Data
    {
        /// <summary>
        /// The cast throws InvalidCastException for any other Data subtype, and a null argument
        /// fails on the first member access. A field added to the class must also be copied here,
        /// or it keeps its own current value.
        /// </summary>
        public override void Init(Data data)
        {
            var worldData = (WorldData)data;
            // Each line touches only its own field, so the order of these assignments doesn't
            // matter.
            RandomInvokesCount.Value = worldData.RandomInvokesCount.Value;
            RandomizerSeed.Value = worldData.RandomizerSeed.Value;
            PlayerShipPositionX.Value = worldData.PlayerShipPositionX.Value;
            PlayerShipPositionZ.Value = worldData.PlayerShipPositionZ.Value;
            PlayerShipRotationY.Value = worldData.PlayerShipRotationY.Value;
            WorldOffsetX.Value = worldData.WorldOffsetX.Value;
            WorldOffsetZ.Value = worldData.WorldOffsetZ.Value;
            WorldRegionSizesX.Value = worldData.WorldRegionSizesX.Value;
            WorldRegionSizesZ.Value = worldData.WorldRegionSizesZ.Value;
            GameTimeDays.Value = worldData.GameTimeDays.Value;
            GameTimeHours.Value = worldData.GameTimeHours.Value;
            GameTimeMinutes.Value = worldData.GameTimeMinutes.Value;
            CurrentRegionID.Value = worldData.CurrentRegionID.Value;
            WorldRegionIDsSize.Value = worldData.WorldRegionIDsSize.Value;
            // Both the size array and the ID array are copied, so they stay paired after Init.
            WorldRegionIDs.Value = worldData.WorldRegionIDs.Value;
            WorldObjectsCount.Value = worldData.WorldObjectsCount.Value;
            FogRevealedPositionsX.Value = worldData.FogRevealedPositionsX.Value;
            FogRevealedPositionsY.Value = worldData.FogRevealedPositionsY.Value;
            WorldObjectsPassedStates.Value = worldData.WorldObjectsPassedStates.Value;
            WorldObjectsExploredStates.Value = worldData.WorldObjectsExploredStates.Value;
            WorldObjectsIDs.Value = worldData.WorldObjectsIDs.Value;
            WorldObjectsRelativesToIDs.Value = worldData.WorldObjectsRelativesToIDs.Value;
            WorldObjectsPositionsX.Value = worldData.WorldObjectsPositionsX.Value;
            WorldObjectsPositionsY.Value = worldData.WorldObjectsPositionsY.Value;
            WorldObjectsPositionsZ.Value = worldData.WorldObjectsPositionsZ.Value;
            WorldObjectsEulersX.Value = worldData.WorldObjectsEulersX.Value;
            WorldObjectsEulersY.Value = worldData.WorldObjectsEulersY.Value;
            WorldObjectsEulersZ.Value = worldData.WorldObjectsEulersZ.Value;
            POIInteractZoneLocalPositionsX.Value = worldData.POIInteractZoneLocalPositionsX.Value;
            POIInteractZoneLocalPositionsY.Value = worldData.POIInteractZoneLocalPositionsY.Value;
            POIInteractZoneLocalPositionsZ.Value = worldData.POIInteractZoneLocalPositionsZ.Value;
            // The free-cells size array and the occupied-cells lists are copied together, like the
            // region ID pair above.
            WorldRegionTinyGridFreeCellsIDsSize.Value = worldData.WorldRegionTinyGridFreeCellsIDsSize.Value;
            TinyGridOccupiedCellsIDs.Value = worldData.TinyGridOccupiedCellsIDs.Value;
            WorldObjectIDsWithEncounterData.Value = worldData.WorldObjectIDsWithEncounterData.Value;
            SelectedPointIDs.Value = worldData.SelectedPointIDs.Value;
            SelectedChainIDs.Value = worldData.SelectedChainIDs.Value;
            NextEncounterToPlayIDs.Value = worldData.NextEncounterToPlayIDs.Value;
            EncountersStatesIndexes.Value = worldData.EncountersStatesIndexes.Value;
            EncountersFeatureStates.Value = worldData.EncountersFeatureStates.Value;
            EncountersAttitudeStates.Value = worldData.EncountersAttitudeStates.Value;
            EncountersAttemptsStates.Value = worldData.EncountersAttemptsStates.Value;
            MarkersSpotsExploredStates.Value = worldData.MarkersSpotsExploredStates.Value;
        }

        /// <summary>
        /// Each field's constructor gets a distinct SaveVarKey; if two fields shared one,
        /// SaveState's map would keep only the first.
        /// </summary>
        public SaveableInt RandomInvokesCount = new SaveableInt(SaveVarKey.RandomizerInvokesCount);
        public SaveableInt RandomizerSeed = new SaveableInt(SaveVarKey.RandomizerSeed);

        /// <summary>
        /// The ship's pose is kept as X and Z position plus Y rotation only; no height or other
        /// rotation axes are stored.
        /// </summary>
        public SaveableFloat PlayerShipPositionX = new SaveableFloat(SaveVarKey.PlayerShipPositionX);
        public SaveableFloat PlayerShipPositionZ = new SaveableFloat(SaveVarKey.PlayerShipPositionZ);
        public SaveableFloat PlayerShipRotationY = new SaveableFloat(SaveVarKey.PlayerShipRotationY);

        /// <summary>
        /// World offset is a single X/Z pair, while region sizes are float arrays, one per axis.
        /// </summary>
        public SaveableFloat WorldOffsetX = new SaveableFloat(SaveVarKey.WorldOffsetX);
        public SaveableFloat WorldOffsetZ = new SaveableFloat(SaveVarKey.WorldOffsetZ);
        public SaveableArray_FLOAT WorldRegionSizesX = new SaveableArray_FLOAT(SaveVarKey.WorldRegionSizesX);
        public SaveableArray_FLOAT WorldRegionSizesZ = new SaveableArray_FLOAT(SaveVarKey.WorldRegionSizesZ);

        /// <summary>
        /// Days use ushort, so the count tops out at 65535; GameState.DaysCount reads this field.
        /// Hours and minutes are bytes.
        /// </summary>
        public SaveableUShort GameTimeDays = new SaveableUShort(SaveVarKey.GameTimeDays);
        public SaveableByte GameTimeHours = new SaveableByte(SaveVarKey.GameTimeHours);
        public SaveableByte GameTimeMinutes = new SaveableByte(SaveVarKey.GameTimeMinutes);

        /// <summary>
        /// A single int, read back by GameState.CurrentRegionID; the region ID arrays below hold
        /// several.
        /// </summary>
        public SaveableInt CurrentRegionID = new SaveableInt(SaveVarKey.CurrentRegionID);
        public SaveableArray_INT WorldRegionIDsSize = new SaveableArray_INT(SaveVarKey.WorldRegionIDsSize);
        public SaveableArray_INT WorldRegionIDs = new SaveableArray_INT(SaveVarKey.WorldRegionIDs);
        public SaveableArray_INT WorldRegionTinyGridFreeCellsIDsSize = new SaveableArray_INT(SaveVarKey.WorldRegionTinyGridFreeCellsIDsSize);
        /// <summary>
        /// An array of ushort lists, one list per array entry.
        /// </summary>
        public SaveableArray_LISTUSHORT TinyGridOccupiedCellsIDs = new SaveableArray_LISTUSHORT(SaveVarKey.TinyGridOccupiedCellsIDs);

        /// <summary>
        /// Fog reveal points are split into an X array and a Y array, each holding int lists.
        /// </summary>
        public SaveableArray_LISTINT FogRevealedPositionsX = new SaveableArray_LISTINT(SaveVarKey.FogRevealedPositionsX);
        public SaveableArray_LISTINT FogRevealedPositionsY = new SaveableArray_LISTINT(SaveVarKey.FogRevealedPositionsY);

        /// <summary>
        /// WorldObjectsCount is a ushort. The arrays below store object data one component per
        /// array: IDs, explored and passed flags, positions and Euler angles split into X, Y and Z.
        /// </summary>
        public SaveableUShort WorldObjectsCount = new SaveableUShort(SaveVarKey.WorldObjectsCount);
        public SaveableArray_BOOL WorldObjectsExploredStates = new SaveableArray_BOOL(SaveVarKey.WorldObjectsExploredStates);
        public SaveableArray_BOOL WorldObjectsPassedStates = new SaveableArray_BOOL(SaveVarKey.WorldObjectsPassedStates);
        public SaveableArray_USHORT WorldObjectsIDs = new SaveableArray_USHORT(SaveVarKey.WorldObjectsIDs);
        /// <summary>
        /// Uses signed short, while WorldObjectsIDs uses ushort.
        /// </summary>
        public SaveableArray_SHORT WorldObjectsRelativesToIDs = new SaveableArray_SHORT(SaveVarKey.WorldObjectsRelativesToIDs);
        public SaveableArray_FLOAT WorldObjectsPositionsX = new SaveableArray_FLOAT(SaveVarKey.WorldObjectsPositionsX);
        public SaveableArray_FLOAT WorldObjectsPositionsY = new SaveableArray_FLOAT(SaveVarKey.WorldObjectsPositionsY);
        public SaveableArray_FLOAT WorldObjectsPositionsZ = new SaveableArray_FLOAT(SaveVarKey.WorldObjectsPositionsZ);
        public SaveableArray_FLOAT WorldObjectsEulersX = new SaveableArray_FLOAT(SaveVarKey.WorldObjectsEulersX);
        public SaveableArray_FLOAT WorldObjectsEulersY = new SaveableArray_FLOAT(SaveVarKey.WorldObjectsEulersY);
        public SaveableArray_FLOAT WorldObjectsEulersZ = new SaveableArray_FLOAT(SaveVarKey.WorldObjectsEulersZ);
        /// <summary>
        /// Interact-zone positions are local positions, also stored one axis per array.
        /// </summary>
        public SaveableArray_FLOAT POIInteractZoneLocalPositionsX = new SaveableArray_FLOAT(SaveVarKey.POIInteractZoneLocalPositionsX);
        public SaveableArray_FLOAT POIInteractZoneLocalPositionsY = new SaveableArray_FLOAT(SaveVarKey.POIInteractZoneLocalPositionsY);
        public SaveableArray_FLOAT POIInteractZoneLocalPositionsZ = new SaveableArray_FLOAT(SaveVarKey.POIInteractZoneLocalPositionsZ);

        /// <summary>
        /// Lists the world object IDs that carry encounter data in the fields below.
        /// </summary>
        public SaveableArray_USHORT WorldObjectIDsWithEncounterData = new SaveableArray_USHORT(SaveVarKey.WorldObjectIDsWithEncounterData);

        /// <summary>
        /// Point, chain and next-encounter IDs are byte lists; the four state fields after them are
        /// int lists.
        /// </summary>
        public SaveableArray_LISTBYTE SelectedPointIDs = new SaveableArray_LISTBYTE(SaveVarKey.SelectedPointIDs);
        public SaveableArray_LISTBYTE SelectedChainIDs = new SaveableArray_LISTBYTE(SaveVarKey.SelectedChainIDs);
        public SaveableArray_LISTBYTE NextEncounterToPlayIDs = new SaveableArray_LISTBYTE(SaveVarKey.NextEncounterToPlayIDs);
        public SaveableArray_LISTINT EncountersStatesIndexes = new SaveableArray_LISTINT(SaveVarKey.EncountersStatesIndexes);
        public SaveableArray_LISTINT EncountersFeatureStates = new SaveableArray_LISTINT(SaveVarKey.EncountersFeatureStates);
        public SaveableArray_LISTINT EncountersAttitudeStates = new SaveableArray_LISTINT(SaveVarKey.EncountersAttitudeStates);
        public SaveableArray_LISTINT EncountersAttemptsStates = new SaveableArray_LISTINT(SaveVarKey.EncountersAttemptsStates);
        /// <summary>
        /// A flat bool array, unlike the list-based encounter fields above.
        /// </summary>
        public SaveableArray_BOOL MarkersSpotsExploredStates = new SaveableArray_BOOL(SaveVarKey.MarkersSpotsExploredStates);
    }
}
