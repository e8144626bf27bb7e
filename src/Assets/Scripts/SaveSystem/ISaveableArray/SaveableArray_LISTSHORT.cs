/*
 * Saves a jagged array of short lists under a save key. GetBytes writes a two-byte outer count,
 * then for each list a two-byte inner count and two bytes per short, and wraps this with
 * SaveSystemHelpers.VariableToBytes. LoadBytes parses that layout through
 * BytesToListOfShortsArray, and PrintValue logs every value with both indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SaveSystem
{
    public class SaveableArray_LISTSHORT : ISaveableVar
    {
        #region Properties
        public SaveVarKey SaveVarKey { get; }
        public SaveVarTypeKey SaveVarTypeKey => SaveVarTypeKey.ARRAY;

        public List<short>[] Value { get; set; } = new List<short>[0];
        #endregion


        public SaveableArray_LISTSHORT(SaveVarKey saveVarKey)
        {
            SaveVarKey = saveVarKey;
        }


        /// <returns>This variable in bytes</returns>
        public List<byte> GetBytes()
        {
            var innerArray = new List<byte>();
            innerArray.AddRange(BitConverter.GetBytes((ushort)Value.Length));

            for (int i = 0; i < Value.Length; i++)
            {
                // Every inner list must be non-null, and its count must stay at or below 65535 to
                // survive the ushort cast.
                innerArray.AddRange(BitConverter.GetBytes((ushort)Value[i].Count));

                for (int j = 0; j < Value[i].Count; j++)
                {
                    // Example: [[1, 2], []] gives 2 + (2 + 4) + 2 = 10 payload bytes.
                    innerArray.AddRange(BitConverter.GetBytes(Value[i][j]));
                }
            }

            return SaveSystemHelpers.VariableToBytes(this, innerArray);
        }

        /// <param name="data">The variable in bytes</param>
        public void LoadBytes(byte[] data)
        {
            Value = SaveSystemHelpers.BytesToListOfShortsArray(data);
        }

        /// <summary>
        /// Prints out the value, used for debugging
        /// </summary>
        public void PrintValue()
        {
            string text = "";

            for (int i = 0; i < Value.Length; i++)
            {
                for (int j = 0; j < Value[i].Count; j++)
                {
                    // Example: the value 7 at list 0, position 1 logs as |0|1 = 7|.
                    text += string.Format("|{0}|{1} = {2}|", i, j, Value[i][j]);
                }
            }

            Debug.Log($"{SaveVarKey.ConvertToString(true)} {text}");
        }
    }
}
