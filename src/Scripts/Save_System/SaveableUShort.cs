/*
 * A saveable ushort, holding 0 to 65535. It is written as the two bytes from BitConverter through
 * SaveSystemHelpers.VariableToBytes and read back from the start of the loaded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SaveSystem
{
    public class SaveableUShort : ISaveableVar
    {
        public SaveVarKey SaveVarKey { get; }
        public SaveVarTypeKey SaveVarTypeKey { get { return SaveVarTypeKey.USHORT; } }
        public ushort Value { get; set; }

        public SaveableUShort(SaveVarKey saveVarKey) { SaveVarKey = saveVarKey; }

        public List<byte> GetBytes()
        {
            var saveVarTypeKey = this;

            return SaveSystemHelpers.VariableToBytes(
                saveVarTypeKey,
                BitConverter.GetBytes(Value).ToList()
            );
        }

        /// <summary>
        /// Reads two bytes from offset 0 in the machine's byte order; a shorter array throws
        /// ArgumentException.
        /// </summary>
        public void LoadBytes(byte[] data) { Value = BitConverter.ToUInt16(data, 0); }

        public void PrintValue()
        {
            Debug.Log($"{SaveVarKey.ConvertToString()} Value = {Value}");
        }
    }
}
