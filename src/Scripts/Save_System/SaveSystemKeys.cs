using System.Collections.Generic;

namespace SaveSystem
{
    /// <summary>
    /// Class that contains keys that should not be saved
    /// Keys must be added manually
    /// </summary>
    public static class ExcludedFromSaving
    {
        /// <summary>
        /// Keys listed here are removed from the map in SaveState.Init. The bool value is not read.
        /// </summary>
        public static Dictionary<SaveVarKey, bool> Keys = new Dictionary<SaveVarKey, bool>
        {
        };
    }

    public static class RequiredSaveKeys
    {
        public static Dictionary<SaveVarKey, bool> KeysEnvironment = new Dictionary<SaveVarKey, bool>
        {
        };

        /// <summary>
        /// On load, a save file missing any key in the matching set is rejected.
        /// </summary>
        public static Dictionary<SaveVarKey, bool> KeysData = new Dictionary<SaveVarKey, bool>
        {
            {SaveVarKey.PlayerShipPositionZ, true},
        };
    }
}
