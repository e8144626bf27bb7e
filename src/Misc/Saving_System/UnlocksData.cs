/*
 * Keeps unlock state as five saveable arrays, and Init(Data) copies each of them from another
 * UnlocksData.
 */
using UnityEngine;

namespace SaveSystem
{
    public class UnlocksData : Data
    {
        public SaveableArray_USHORT UnlocksIDs = new SaveableArray_USHORT(SaveVarKey.UnlocksIDs);
        /// <summary>
        /// Step IDs are signed shorts, while the unlock IDs are unsigned.
        /// </summary>
        public SaveableArray_SHORT UnlocksStepsInternalIDs = new SaveableArray_SHORT(SaveVarKey.UnlocksStepsInternalIDs);
        public SaveableArray_SHORT UnlocksStepsAppliedIDs = new SaveableArray_SHORT(SaveVarKey.UnlocksStepsAppliedIDs);
        public SaveableArray_BOOL UnlocksCurrentBoolValues = new SaveableArray_BOOL(SaveVarKey.UnlocksCurrentBoolValues);
        public SaveableArray_FLOAT UnlocksCurrentFloatValues = new SaveableArray_FLOAT(SaveVarKey.UnlocksCurrentFloatValues);

        /// <summary>
        /// The cast throws on a non-UnlocksData argument. Each of the five values is copied, so a
        /// new field needs a line here as well.
        /// </summary>
        public override void Init(Data data)
        {
            var saveData = ((UnlocksData)data);
            UnlocksIDs.Value = saveData.UnlocksIDs.Value;
            UnlocksStepsInternalIDs.Value = saveData.UnlocksStepsInternalIDs.Value;
            UnlocksStepsAppliedIDs.Value = saveData.UnlocksStepsAppliedIDs.Value;
            UnlocksCurrentBoolValues.Value = saveData.UnlocksCurrentBoolValues.Value;
            UnlocksCurrentFloatValues.Value = saveData.UnlocksCurrentFloatValues.Value;
        }
    }
}
