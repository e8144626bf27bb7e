/*
 * Holds an array of BoolID flags under a save key and converts it to and from the save format.
 * GetBytes writes one byte per element and wraps the bytes with the shared header from
 * SaveSystemHelpers.VariableToBytes. LoadBytes turns each payload byte back into one element, and
 * PrintValue logs the contents.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace SaveSystem
{
    public class SaveableArray_BOOL : ISaveableVar
    {
        #region Properties
        public SaveVarKey SaveVarKey { get; private set; }
        public SaveVarTypeKey SaveVarTypeKey => SaveVarTypeKey.ARRAY;

        /// <summary>
        /// Starts as an empty array so GetBytes and PrintValue work before any load; an empty array
        /// gives a zero-length payload.
        /// </summary>
        public SaveSystemHelpers.BoolID[] Value { get; set; } = new SaveSystemHelpers.BoolID[0];
        #endregion


        public SaveableArray_BOOL(SaveVarKey saveVarKey)
        {
            SaveVarKey = saveVarKey;
        }


        /// <returns>This variable in bytes</returns>
        public List<byte> GetBytes()
        {
            var bytes = new List<byte>();
            for (int i = 0; i < Value.Length; i++)
            {
                bytes.Add((byte)Value[i]);
            }
            return SaveSystemHelpers.VariableToBytes(this, bytes);
        }

        /// <param name="data">The variable in bytes</param>
        public void LoadBytes(byte[] data)
        {
            // Each payload byte becomes one element by a direct cast, so the element count equals
            // data.Length.
            Value = data.Select(t => (SaveSystemHelpers.BoolID)t).ToArray();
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
