/*
 * A small record pairing a location index with a miniquest ID. Its setter can overwrite both
 * values, letting one instance be reused.
 */
using System;

namespace Quests
{
    public class ExploredLocationsData
    {
        #region Publics
        public byte Index { get; private set; }
        public short MiniquestID { get; private set; }
        #endregion

        #region Privates
        /// <summary>
        /// The constructor delegates to Set, so both paths assign fields in the same way.
        /// </summary>
        public ExploredLocationsData(byte index, short miniQuestID)
        {
            Set(index, miniQuestID);
        }

        public void Set(byte index, short miniQuestID)
        {
            Index = index;
            MiniquestID = miniQuestID;
        }
        #endregion
    }
}
