/*
 * Record for a sailor in a quest: the specialization can be set only in the constructor, while the
 * unique ID and the poisoned and injured flags are public fields; both flags start false.
 */
using GameSetup;
using SaveSystem;
using Stats;

namespace MiniIslandQuests
{
    public class SailorInQuestParameters
    {
        public ushort SailorUniqueID;
        public SailorSpecializationID Specialization { get; private set; }
        public bool Poisoned;
        public bool Injured;

        public SailorInQuestParameters(ushort uniqueID, SailorSpecializationID specialization)
        {
            SailorUniqueID = uniqueID;
            Specialization = specialization;
        }
    }
}
