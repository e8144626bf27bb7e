/*
 * Wraps a raw byte array under a save key. GetBytes copies the bytes unchanged into the payload
 * behind the header from SaveSystemHelpers.VariableToBytes, LoadBytes takes a payload back as the
 * value, and PrintValue logs each index with its value.
 */
using System.Collections.Generic;
using UnityEngine;


namespace SaveSystem
{
    public class SaveableArray_BYTE : ISaveableVar
    {
        #region Properties
        public SaveVarKey SaveVarKey { get; private set; }
        public SaveVarTypeKey SaveVarTypeKey => SaveVarTypeKey.ARRAY;

        public byte[] Value { get; set; } = new byte[0];
        #endregion


        public SaveableArray_BYTE(SaveVarKey saveVarKey)
        {
            SaveVarKey = saveVarKey;
        }


        /// <returns>This variable in bytes</returns>
        public List<byte> GetBytes()
        {
            var bytes = new List<byte>();
            for (int i = 0; i < Value.Length; i++)
            {
                bytes.Add(Value[i]);
            }
            return SaveSystemHelpers.VariableToBytes(this, bytes);
        }

        /// <param name="data">The variable in bytes</param>
        public void LoadBytes(byte[] data)
        {
            // Stores the given array reference itself, so later writes into data also show up in
            // Value.
            Value = data;
        }

        /// <summary>
        /// Prints out the value, used for debugging
        /// </summary>
        public void PrintValue()
        {
            string text = "";

            for (int i = 0; i < Value.Length; i++)
            {
                // Example: the bytes 7 and 9 log as |0 = 7||1 = 9|.
                text += string.Format("|{0} = {1}|", i, Value[i]);
            }

            Debug.Log($"{SaveVarKey.ConvertToString(true)} {text}");
        }
    }
}
