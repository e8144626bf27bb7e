/*
 * A saveable string written as two bytes per UTF-16 char through
 * SaveSystemHelpers.VariableToBytes, and decoded on load by SaveSystemHelpers.BytesToString.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SaveSystem
{
    public class SaveableString : ISaveableVar
    {
        public SaveVarKey SaveVarKey { get; }

        public SaveVarTypeKey SaveVarTypeKey { get { return SaveVarTypeKey.STRING; } }
        public string Value { get; set; } = string.Empty;

        public SaveableString(SaveVarKey saveVarKey) { SaveVarKey = saveVarKey; }

        public List<byte> GetBytes()
        {
            var listBytes = new List<byte>();

            // Each char becomes two bytes, so "ab" yields four bytes and an empty Value yields an
            // empty payload. A null Value would throw NullReferenceException here.
            for (int i = 0; i < Value.Length; i++)
            {
                listBytes.AddRange(BitConverter.GetBytes(Value[i]));
            }

            return SaveSystemHelpers.VariableToBytes(this, listBytes);
        }

        public void LoadBytes(byte[] data) { Value = SaveSystemHelpers.BytesToString(data); }

        public void PrintValue()
        {
            var value = Value;
            Debug.Log(SaveVarKey.ConvertToString() + " " + value);
        }
    }
}
