/*
 * Holds the player's campaign progress as saveable values, each bound to its own SaveVarKey:
 * captain skills and whether each was received, story, scenario and fury values, and scenario and
 * side quest arrays. Init copies every value over from another instance of the same type.
 * PlayerShip fills most of these fields when it saves.
 */
namespace SaveSystem
{
    public class CommonPlayerData : Data
    {
        public override void Init ( Data data ) {
            // The cast throws InvalidCastException for any other Data subtype, so callers such as
            // PlayerShip.Load check the runtime type first.
            var currentData = ( CommonPlayerData ) data;

            CaptainSkillIDs.Value = currentData.CaptainSkillIDs.Value;
            CaptainSkillsReceivedStates.Value = currentData.CaptainSkillsReceivedStates.Value;
            CaptainStoryID.Value = currentData.CaptainStoryID.Value;
            GameScenarioID.Value = currentData.GameScenarioID.Value;
            EmpiresFury.Value = currentData.EmpiresFury.Value;
            QuestsScenarioIDs.Value = currentData.QuestsScenarioIDs.Value;
            QuestsScenarioGoalIterations.Value = currentData.QuestsScenarioGoalIterations.Value;
            QuestScenariosActiveIDs.Value = currentData.QuestScenariosActiveIDs.Value;
            QuestsSideIDs.Value = currentData.QuestsSideIDs.Value;
            QuestsSideGoalIterations.Value = currentData.QuestsSideGoalIterations.Value;
        }

        public SaveableArray_USHORT CaptainSkillIDs = new SaveableArray_USHORT ( SaveVarKey.CaptainSkillIDs );
        public SaveableArray_BOOL CaptainSkillsReceivedStates = new SaveableArray_BOOL ( SaveVarKey.CaptainSkillsReceivedStates );
        public SaveableUShort CaptainStoryID = new SaveableUShort ( SaveVarKey.CaptainStoryID );
        public SaveableUShort GameScenarioID = new SaveableUShort ( SaveVarKey.GameScenarioID );
        public SaveableUShort EmpiresFury = new SaveableUShort ( SaveVarKey.EmpiresFury );

        /// <summary>
        /// PlayerShip.Save writes these as parallel arrays, so goal iterations at index i belong to
        /// the quest ID at index i.
        /// </summary>
        public SaveableArray_USHORT QuestsScenarioIDs = new SaveableArray_USHORT ( SaveVarKey.QuestsScenarioIDs );
        public SaveableArray_USHORT QuestsScenarioGoalIterations = new SaveableArray_USHORT ( SaveVarKey.QuestsScenarioGoalIterations );
        /// <summary>
        /// Lists only scenario quests that are activated and not complete, so it is a subset of
        /// QuestsScenarioIDs.
        /// </summary>
        public SaveableArray_USHORT QuestScenariosActiveIDs = new SaveableArray_USHORT ( SaveVarKey.QuestScenariosActiveIDs );

        public SaveableArray_USHORT QuestsSideIDs = new SaveableArray_USHORT ( SaveVarKey.QuestsSideIDs );
        public SaveableArray_USHORT QuestsSideGoalIterations = new SaveableArray_USHORT ( SaveVarKey.QuestsSideGoalIterations );
    }
}
