/*
 * Holds the encounter currently in progress: its data entry, point IDs and parameters.
 */
namespace Encounters
{
    public class EncounterInProcess
    {
        public EncounterDataEntry EncounterDataEntry;
        public byte               PointID;
        public byte               InnerPointID;
        public EncounterParams    EncounterParams;
        


        /// <summary>
        /// Only the references are dropped; PointID and InnerPointID keep their values.
        /// </summary>
        public void Clear()
        {
            EncounterDataEntry  = null;
            EncounterParams     = null;
        }
    }
}
