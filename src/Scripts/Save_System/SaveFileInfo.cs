/*
 * Plain summary of one save slot. SaveSystemCore.SaveData writes it as JSON beside the slot file,
 * and GetSaveFileInfo reads it back for display. Public fields are what JsonUtility serializes.
 * IsValid is a property, so it is not written; it is set after loading by comparing Version with
 * the running version.
 */
using System.Text;
using UnityEngine;

namespace SaveSystem
{
    public class SaveFileInfo
    {
        public ushort ScenarioID;
        public string CaptainStoryName;
        public string CaptainName;
        public ushort CaptainLevel;
        public ushort CaptainStoryID;
        public string Date;
        public string Version;
        public string DayCount;
        public byte FlagID;
        public string CurrentRegion;
        /// <summary>
        /// Not stored in the JSON; recomputed on each GetSaveFileInfo call.
        /// </summary>
        public bool IsValid { get; set; }

        public SaveFileInfo() { }

        public SaveFileInfo(ushort scenarioID, string captainStoryName, string captainName, ushort captainLevel, ushort captainStoryID,
            string date, string version, string dayCount, byte flagID, string currentRegion)
        {
            ScenarioID = scenarioID;
            CaptainStoryName = captainStoryName;
            CaptainName = captainName;
            CaptainLevel = captainLevel;
            CaptainStoryID = captainStoryID;
            Date = date;
            Version = version;
            DayCount = dayCount;
            FlagID = flagID;
            Debug.Log($"Saved flag: {flagID}");
            CurrentRegion = currentRegion;
        }

        /// <summary>
        /// Lists scenario, story name, captain, level, story ID, date, version and day count only;
        /// FlagID, CurrentRegion and IsValid are left out.
        /// </summary>
        public string Print()
        {
            var sb = new StringBuilder();

            sb.Append($"ScenarioID = {ScenarioID}\n");
            sb.Append("CaptainStoryName = " + CaptainStoryName + "\n");
            sb.Append("CaptainName = " + CaptainName + "\n");
            sb.Append($"CaptainLevel = {CaptainLevel}\n");
            sb.Append($"CaptainStoryID = {CaptainStoryID}\n");
            sb.Append("Date = " + Date + "\n");
            sb.Append("Version = " + Version + "\n");
            sb.Append("DayCount = " + DayCount + "\n");

            return sb.ToString();
        }
    }
}
