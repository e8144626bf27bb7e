/*
 * A saveable float written as the four bytes from BitConverter through
 * SaveSystemHelpers.VariableToBytes, and read back from the start of the loaded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SaveSystem
{
    public class SaveableFloat : ISaveableVar
    {
        public SaveVarKey SaveVarKey { get; }
        public SaveVarTypeKey SaveVarTypeKey { get { return SaveVarTypeKey.FLOAT; } }
        public float Value { get; set; }

        public SaveableFloat(SaveVarKey saveVarKey) { SaveVarKey = saveVarKey; }

        public List<byte> GetBytes()
        {
            // Rounds to two decimals before saving, so 3.14159 is saved as 3.14 and finer
            // precision is lost across a save and load.
            float val = (float)Math.Round(Value, 2);

            return SaveSystemHelpers.VariableToBytes(
                this,
                BitConverter.GetBytes(val).ToList()
            );
        }

        /// <summary>
        /// Both sides use the machine's byte order, and fewer than four bytes throws
        /// ArgumentException.
        /// </summary>
        public void LoadBytes(byte[] data) { Value = BitConverter.ToSingle(data, 0); }

        public void PrintValue()
        {
            Debug.Log($"{SaveVarKey.ConvertToString()} Value = {Value}");
        }
    }
}
