/*
 * Saves a float array under a save key. GetBytes rounds each value to two decimals and writes it
 * as four bytes behind the shared header, LoadBytes rebuilds the array four bytes at a time
 * through SaveSystemHelpers.BytesToFloatArray, and PrintValue logs the elements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SaveSystem
{
    public class SaveableArray_FLOAT : ISaveableVar
    {
        #region Properties
        public SaveVarKey SaveVarKey { get; }
        public SaveVarTypeKey SaveVarTypeKey => SaveVarTypeKey.ARRAY;

        public float[] Value { get; set; } = new float[0];
        #endregion


        public SaveableArray_FLOAT(SaveVarKey saveVarKey)
        {
            SaveVarKey = saveVarKey;
        }


        /// <returns>This variable in bytes</returns>
        public List<byte> GetBytes()
        {
            var bytes = new List<byte>();
            for (int i = 0; i < Value.Length; i++)
            {
                // Math.Round works on a double here, so the value is rounded to two places and
                // narrowed back to float; 1.236f is stored as about 1.24, so a save and load does
                // not return the exact original.
                bytes.AddRange(BitConverter.GetBytes((float)Math.Round(Value[i], 2)));
            }
            return SaveSystemHelpers.VariableToBytes(this, bytes);
        }

        /// <param name="data">The variable in bytes</param>
        public void LoadBytes(byte[] data)
        {
            Value = SaveSystemHelpers.BytesToFloatArray(data);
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
