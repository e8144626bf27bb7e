/*
 * A saveable variable that stores a BoolID as one byte under its SaveVarKey. GetBytes passes that
 * byte, with this object, to SaveSystemHelpers.VariableToBytes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SaveSystem
{
    public class SaveableBOOL : ISaveableVar
    {
        public SaveVarKey SaveVarKey { get; private set; }

        public SaveVarTypeKey SaveVarTypeKey { get { return SaveVarTypeKey.BOOL; } }

        public SaveSystemHelpers.BoolID Value { get; set; }

        public SaveableBOOL(SaveVarKey saveVarKey) { SaveVarKey = saveVarKey; }

        public List<byte> GetBytes()
        {
            var saveVarTypeKey = this;
            var listBytes = new List<byte>();
            // The enum is cast to byte, so only its low byte is written.
            listBytes.Add((byte)Value);
            return SaveSystemHelpers.VariableToBytes(saveVarTypeKey, listBytes);
        }

        /// <summary>
        /// Reads only data[0], so an empty array throws IndexOutOfRangeException.
        /// </summary>
        public void LoadBytes(byte[] data) { Value = (SaveSystemHelpers.BoolID)data[0]; }

        public void PrintValue()
        {
            var valueString = Value.ToString();
            Debug.Log(SaveVarKey.ConvertToString() + " " + valueString);
        }
    }
}
