/*
 * One parsed record from a save file: variable key, type key, declared byte length and raw bytes,
 * which SetState passes to the matching variable.
 */
using UnityEngine;

namespace SaveSystem
{
    public class SaveSection
    {
        public SaveVarKey SaveVarKey { get; private set; }
        public SaveVarTypeKey SaveVarTypeKey { get; private set; }
        public ushort ValuesLength { get; private set; }
        public byte[] Values { get; private set; }

        public SaveSection(SaveVarKey saveVarKey, SaveVarTypeKey saveVarTypeKey, ushort valuesLength, byte[] values)
        {
            SaveVarKey = saveVarKey;
            SaveVarTypeKey = saveVarTypeKey;
            ValuesLength = valuesLength;
            Values = values;
        }
    }
}
