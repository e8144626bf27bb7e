/*
 * Stores the crew in parallel saveable arrays with one slot per sailor, plus a few single values
 * for the captain and for the whole crew. Init(int, GridID) starts a fresh crew by setting Count
 * and allocating every per-sailor array at that length. Init(Data) instead replaces all fields
 * with those of another SailorsData. Since the class derives directly from Data and its wrappers
 * are public fields, a SaveableEntity holding it as a property picks them up by reflection.
 */
using System.Collections.Generic;
using Ship;
using World;

namespace SaveSystem
{
    public class SailorsData : Data
    {
        /// <summary>
        /// Count is the length every per-sailor array gets in Init(int, GridID). Init(Data) copies
        /// it without checking it against the lengths of the copied arrays.
        /// </summary>
        public SaveableInt Count = new SaveableInt(SaveVarKey.SailorsCount);

        //Spawning
        public SaveableArray_USHORT SailorsUniqueIDs = new SaveableArray_USHORT(SaveVarKey.SailorsUniqueIDs);
        /// <summary>
        /// This is a single name rather than an array. The fresh-crew Init does not set it, so it
        /// keeps its constructor value until Init(Data) copies one in.
        /// </summary>
        public SaveableString CaptainName = new SaveableString(SaveVarKey.CaptainName);
        public SaveableArray_USHORT NameID = new SaveableArray_USHORT(SaveVarKey.SailorsFullNamesID);
        
        /// <summary>
        /// Position is split into three float arrays, and rotation keeps only the Y angle.
        /// </summary>
        public SaveableArray_FLOAT LocalPositionsX = new SaveableArray_FLOAT(SaveVarKey.SailorsLocalPositionsX);
        public SaveableArray_FLOAT LocalPositionsY = new SaveableArray_FLOAT(SaveVarKey.SailorsLocalPositionsY);
        public SaveableArray_FLOAT LocalPositionsZ = new SaveableArray_FLOAT(SaveVarKey.SailorsLocalPositionsZ);
        public SaveableArray_FLOAT RotationsY = new SaveableArray_FLOAT(SaveVarKey.SailorsRotationsY);
        
        public SaveableArray_FLOAT Healths = new SaveableArray_FLOAT(SaveVarKey.SailorsHealths);
        /// <summary>
        /// Health and its bonus are separate arrays, so a bonus is stored apart from base health.
        /// </summary>
        public SaveableArray_FLOAT HealthsBonus = new SaveableArray_FLOAT(SaveVarKey.SailorsHealthBonus);
        public SaveableArray_FLOAT Morales = new SaveableArray_FLOAT(SaveVarKey.SailorsMorales);
        public SaveableArray_FLOAT Loyalties = new SaveableArray_FLOAT(SaveVarKey.SailorsLoyalties);
        
        /// <summary>
        /// There is one byte per sailor here, while Traits holds a list of bytes per sailor.
        /// </summary>
        public SaveableArray_BYTE Specializations = new SaveableArray_BYTE(SaveVarKey.SailorsSpecializations);
        public SaveableArray_LISTBYTE Traits = new SaveableArray_LISTBYTE(SaveVarKey.SailorsTraits);

        public SaveableArray_USHORT GridsID = new SaveableArray_USHORT(SaveVarKey.SailorsGridsID);
        public SaveableArray_USHORT WorkplacesID = new SaveableArray_USHORT(SaveVarKey.SailorsWorkplacesID);
        
        /// <summary>
        /// The alive flag is stored per sailor as a BoolID, whereas SailorsRandomizedState is one
        /// value for the whole crew.
        /// </summary>
        public SaveableArray_BOOL SailorsAliveStates = new SaveableArray_BOOL(SaveVarKey.SailorsAliveStates);
        public SaveableBOOL SailorsRandomizedState = new SaveableBOOL(SaveVarKey.SailorsAppearancesRandomisedState);

        //Appearance
        public SaveableArray_BYTE HairMeshID = new SaveableArray_BYTE(SaveVarKey.SailorsHairsID);
        public SaveableArray_BYTE HairMaterialID = new SaveableArray_BYTE(SaveVarKey.SailorsHairMaterialID);
        public SaveableArray_LISTBYTE HairBlendshapesID = new SaveableArray_LISTBYTE(SaveVarKey.SailorsHairsBlendshapesID);

        public SaveableArray_BYTE HeadMeshID = new SaveableArray_BYTE(SaveVarKey.SailorsHeadsID);
        public SaveableArray_BYTE HeadMaterialID = new SaveableArray_BYTE(SaveVarKey.SailorsHeadMaterialID);
        public SaveableArray_LISTBYTE HeadBlendshapesID = new SaveableArray_LISTBYTE(SaveVarKey.SailorsHeadsBlendshapesID);

        public SaveableArray_BYTE TorsoMeshID = new SaveableArray_BYTE(SaveVarKey.SailorsTorsoID);
        public SaveableArray_BYTE TorsoMaterialID = new SaveableArray_BYTE(SaveVarKey.SailorsTorsoMaterialID);
        public SaveableArray_LISTBYTE TorsoBlendshapesID = new SaveableArray_LISTBYTE(SaveVarKey.SailorsTorsoBlendshapesID);

        public SaveableArray_BYTE LegsMeshID = new SaveableArray_BYTE(SaveVarKey.SailorsLegsID);
        public SaveableArray_BYTE LegsMaterialID = new SaveableArray_BYTE(SaveVarKey.SailorsLegsMaterialID);
        public SaveableArray_LISTBYTE LegsBlendshapesID = new SaveableArray_LISTBYTE(SaveVarKey.SailorsLegsBlendshapesID);
        
        //RPG stats for the Captain only
        public SaveableUShort CaptainExp = new SaveableUShort(SaveVarKey.CaptainExp);
        public SaveableUShort CaptainLevel = new SaveableUShort(SaveVarKey.CaptainLevel);
        public SaveableUShort CaptainSkillPoints = new SaveableUShort(SaveVarKey.CaptainSkillPoints);
        
        //RPG Items and stats
        public SaveableArray_USHORT SailorsItemIDsInFirstSlot = new SaveableArray_USHORT(SaveVarKey.SailorsItemIDsInFirstSlot);
        public SaveableArray_USHORT SailorsItemIDsInSecondSlot = new SaveableArray_USHORT(SaveVarKey.SailorsItemIDsInSecondSlot);
        public SaveableArray_BYTE SailorsBaseFitness = new SaveableArray_BYTE(SaveVarKey.SailorsBaseFitness);
        public SaveableArray_BYTE SailorsBasePerception = new SaveableArray_BYTE(SaveVarKey.SailorsBasePerception);
        public SaveableArray_BYTE SailorsBaseCombat = new SaveableArray_BYTE(SaveVarKey.SailorsBaseCombat);
        public SaveableArray_BYTE SailorsBaseMarksmanship = new SaveableArray_BYTE(SaveVarKey.SailorsBaseMarksmanship);
        public SaveableArray_USHORT SailorsBackgroundID = new SaveableArray_USHORT(SaveVarKey.SailorsBackgroundID);
        public SaveableArray_BYTE SailorsInfirmaryStates = new SaveableArray_BYTE(SaveVarKey.SailorsInfirmaryStates);
        public SaveableArray_INT SailorsCurrentDyingMinutes = new SaveableArray_INT(SaveVarKey.SailorsCurrentDyingMinutes);
        public SaveableArray_FLOAT SailorsExps = new SaveableArray_FLOAT(SaveVarKey.SailorsExps);
        public SaveableArray_USHORT SailorsLevels = new SaveableArray_USHORT(SaveVarKey.SailorsLevels);
        public SaveableArray_USHORT SailorsSkillPoints = new SaveableArray_USHORT(SaveVarKey.SailorsSkillPoints);
        public SaveableArray_LISTUSHORT SailorsSkillsAchieved = new SaveableArray_LISTUSHORT(SaveVarKey.SailorsSkillsAchieved);

        /// <summary>
        /// Builds an empty crew of the given size. Every per-sailor array gets length sailorsCount
        /// and numeric slots start at zero. CaptainName, the captain stats and other untouched
        /// values keep what their field constructors set. A negative count throws OverflowException
        /// at the first allocation.
        /// </summary>
        public void Init(int sailorsCount, EldaTro.GridID spawnGridID)
        {
            // Count is set first because each allocation below reads Count.Value. With
            // sailorsCount 3, every array has length 3.
            Count.Value = sailorsCount;
            SailorsUniqueIDs.Value = new ushort[Count.Value];
            NameID.Value = new ushort[Count.Value];
            LocalPositionsX.Value = new float[Count.Value];
            LocalPositionsY.Value = new float[Count.Value];
            LocalPositionsZ.Value = new float[Count.Value];
            RotationsY.Value = new float[Count.Value];
            Healths.Value = new float[Count.Value];
            HealthsBonus.Value = new float[Count.Value];
            Morales.Value = new float[Count.Value];
            Loyalties.Value = new float[Count.Value];
            Specializations.Value = new byte[Count.Value];
            SailorsBackgroundID.Value = new ushort[Count.Value];
            // Traits is filled through Populate with a list argument, whereas the blendshape and
            // skill lists below use PopulateDefault.
            Traits.Value = new List<byte>[Count.Value].Populate(new List<byte>());
            // The spawn grid ID is cast to ushort and passed to Populate as the grid array's
            // starting value.
            GridsID.Value = new ushort[Count.Value].Populate((ushort)spawnGridID);
            WorkplacesID.Value = new ushort[Count.Value];
            // Each alive flag is left at the BoolID default, and the crew's randomised-appearance
            // flag is set to False.
            SailorsAliveStates.Value = new SaveSystemHelpers.BoolID[Count.Value];
            SailorsRandomizedState.Value = SaveSystemHelpers.BoolID.False;
            
            HairMeshID.Value = new byte[Count.Value];
            HairMaterialID.Value = new byte[Count.Value];
            HairBlendshapesID.Value = new List<byte>[Count.Value].PopulateDefault();
            
            HeadMeshID.Value = new byte[Count.Value];
            HeadMaterialID.Value = new byte[Count.Value];
            HeadBlendshapesID.Value = new List<byte>[Count.Value].PopulateDefault();
            
            TorsoMeshID.Value = new byte[Count.Value];
            TorsoMaterialID.Value = new byte[Count.Value];
            TorsoBlendshapesID.Value = new List<byte>[Count.Value].PopulateDefault();
            
            LegsMeshID.Value = new byte[Count.Value];
            LegsMaterialID.Value = new byte[Count.Value];
            LegsBlendshapesID.Value = new List<byte>[Count.Value].PopulateDefault();

            // Item IDs, base stats, infirmary states, dying minutes, experience, levels and skill
            // points all start at zero.
            SailorsItemIDsInFirstSlot.Value = new ushort[Count.Value];
            SailorsItemIDsInSecondSlot.Value = new ushort[Count.Value];
            SailorsBaseFitness.Value = new byte[Count.Value];
            SailorsBasePerception.Value = new byte[Count.Value];
            SailorsBaseCombat.Value = new byte[Count.Value];
            SailorsBaseMarksmanship.Value = new byte[Count.Value];
            SailorsInfirmaryStates.Value = new byte[Count.Value];
            SailorsCurrentDyingMinutes.Value = new int[Count.Value];
            SailorsExps.Value = new float[Count.Value];
            SailorsLevels.Value = new ushort[Count.Value];
            SailorsSkillPoints.Value = new ushort[Count.Value];
            SailorsSkillsAchieved.Value = new List<ushort>[Count.Value].PopulateDefault();
        }
        
        /// <summary>
        /// Casts the argument to SailorsData, so another Data type throws InvalidCastException and
        /// null fails at the first field read. Every field is copied, including Count, CaptainName
        /// and the captain stats. A new field therefore needs a line here and, if it is per-sailor,
        /// an allocation in Init(int, GridID).
        /// </summary>
        public override void Init(Data data)
        {
            var saveData = ((SailorsData) data);
            // Count is taken as stored; the arrays assigned below are not resized to match it.
            Count.Value = saveData.Count.Value;
            SailorsUniqueIDs.Value = saveData.SailorsUniqueIDs.Value;
            CaptainName.Value = saveData.CaptainName.Value;
            NameID.Value = saveData.NameID.Value;
            LocalPositionsX.Value = saveData.LocalPositionsX.Value;
            LocalPositionsY.Value = saveData.LocalPositionsY.Value;
            LocalPositionsZ.Value = saveData.LocalPositionsZ.Value;
            RotationsY.Value = saveData.RotationsY.Value;
            Healths.Value = saveData.Healths.Value;
            HealthsBonus.Value = saveData.HealthsBonus.Value;
            Morales.Value = saveData.Morales.Value;
            Loyalties.Value = saveData.Loyalties.Value;
            Specializations.Value = saveData.Specializations.Value;
            Traits.Value = saveData.Traits.Value;
            GridsID.Value = saveData.GridsID.Value;
            WorkplacesID.Value = saveData.WorkplacesID.Value;
            SailorsAliveStates.Value = saveData.SailorsAliveStates.Value;
            SailorsRandomizedState.Value = saveData.SailorsRandomizedState.Value;

            HairMeshID.Value = saveData.HairMeshID.Value;
            HairMaterialID.Value = saveData.HairMaterialID.Value;
            HairBlendshapesID.Value = saveData.HairBlendshapesID.Value;

            HeadMeshID.Value = saveData.HeadMeshID.Value;
            HeadMaterialID.Value = saveData.HeadMaterialID.Value;
            HeadBlendshapesID.Value = saveData.HeadBlendshapesID.Value;

            TorsoMeshID.Value = saveData.TorsoMeshID.Value;
            TorsoMaterialID.Value = saveData.TorsoMaterialID.Value;
            TorsoBlendshapesID.Value = saveData.TorsoBlendshapesID.Value;

            LegsMeshID.Value = saveData.LegsMeshID.Value;
            LegsMaterialID.Value = saveData.LegsMaterialID.Value;
            LegsBlendshapesID.Value = saveData.LegsBlendshapesID.Value;

            // Captain values are restored here, even though the fresh-crew Init leaves them alone.
            CaptainExp.Value = saveData.CaptainExp.Value;
            CaptainLevel.Value = saveData.CaptainLevel.Value;
            CaptainSkillPoints.Value = saveData.CaptainSkillPoints.Value;

            SailorsItemIDsInFirstSlot.Value = saveData.SailorsItemIDsInFirstSlot.Value;
            SailorsItemIDsInSecondSlot.Value = saveData.SailorsItemIDsInSecondSlot.Value;
            SailorsBaseFitness.Value = saveData.SailorsBaseFitness.Value;
            SailorsBasePerception.Value = saveData.SailorsBasePerception.Value;
            SailorsBaseCombat.Value = saveData.SailorsBaseCombat.Value;
            SailorsBaseMarksmanship.Value = saveData.SailorsBaseMarksmanship.Value;
            SailorsBackgroundID.Value = saveData.SailorsBackgroundID.Value;
            SailorsInfirmaryStates.Value = saveData.SailorsInfirmaryStates.Value;
            SailorsCurrentDyingMinutes.Value = saveData.SailorsCurrentDyingMinutes.Value;
            SailorsExps.Value = saveData.SailorsExps.Value;
            SailorsLevels.Value = saveData.SailorsLevels.Value;
            SailorsSkillPoints.Value = saveData.SailorsSkillPoints.Value;
            SailorsSkillsAchieved.Value = saveData.SailorsSkillsAchieved.Value;
        }
    }
}
