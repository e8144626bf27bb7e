/*
 * A saveable variable holding one byte. It is written as a one-byte payload through
 * SaveSystemHelpers.VariableToBytes and read back from the first byte of the loaded data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SaveSystem
{
    public class SaveableByte : ISaveableVar
    {
        public SaveVarKey SaveVarKey { get; }
        public SaveVarTypeKey SaveVarTypeKey { get { return SaveVarTypeKey.BYTE; } }
        public byte Value { get; set; }

        public SaveableByte(SaveVarKey saveVarKey) { SaveVarKey = saveVarKey; }

        public List<byte> GetBytes()
        {
            var saveVarTypeKey = this;
            var listBytes = new List<byte>();
            listBytes.Add(Value);
            return SaveSystemHelpers.VariableToBytes(saveVarTypeKey, listBytes);
        }

        /// <summary>
        /// Extra bytes are ignored, and an empty array throws IndexOutOfRangeException.
        /// </summary>
        public void LoadBytes(byte[] data) { Value = data[0]; }

        public void PrintValue()
        {
            Debug.Log($"{SaveVarKey.ConvertToString()} Value = {Value}");
        }
    }
}
