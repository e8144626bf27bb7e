/*
 * Saves an int array under a save key. GetBytes writes each element as four BitConverter bytes
 * behind the header from SaveSystemHelpers.VariableToBytes, LoadBytes decodes the payload four
 * bytes at a time through BytesToIntArray, and PrintValue logs the elements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SaveSystem
{
    public class SaveableArray_INT : ISaveableVar
    {
        #region Properties
        public SaveVarKey SaveVarKey { get; }
        public SaveVarTypeKey SaveVarTypeKey => SaveVarTypeKey.ARRAY;

        public int[] Value { get; set; } = new int[0];
        #endregion


        public SaveableArray_INT(SaveVarKey saveVarKey)
        {
            SaveVarKey = saveVarKey;
        }


        /// <returns>This variable in bytes</returns>
        public List<byte> GetBytes()
        {
            var bytes = new List<byte>();
            for (int i = 0; i < Value.Length; i++)
            {
                // Example: [1, 2] gives an 8-byte payload, so the full record with its five header
                // bytes is 13 bytes.
                bytes.AddRange(BitConverter.GetBytes(Value[i]));
            }
            return SaveSystemHelpers.VariableToBytes(this, bytes);
        }

        /// <param name="data">The variable in bytes</param>
        public void LoadBytes(byte[] data)
        {
            // No count is stored, so the element count comes from the payload length divided by
            // four.
            Value = SaveSystemHelpers.BytesToIntArray(data);
        }

        /// <summary>
        /// Prints out the value, used for debugging
        /// </summary>
        public void PrintValue()
        {
            string text = "";

            for (int i = 0; i < Value.Length; i++)
            {
                text += string.Format("|{0} = {1}|", i, Value[i]);
            }

            Debug.Log($"{SaveVarKey.ConvertToString(true)} {text}");
        }
    }
}
