/*
 * Stores the player's task state as four saveable arrays plus two group task indices, and
 * Init(Data) copies all six values from another TasksData.
 */
using Tasks;

namespace SaveSystem
{
    public class TasksData : Data
    {
        public SaveableArray_USHORT PlayerWorkplacesIDsWithTasks = new SaveableArray_USHORT(SaveVarKey.PlayerWorkplacesIDsWithTasks);
        public SaveableArray_USHORT PlayerTasksIDs = new SaveableArray_USHORT(SaveVarKey.PlayerTasksIDs);
        /// <summary>
        /// Repeat counts and remaining times are signed shorts, unlike the unsigned ID arrays, so
        /// negative values can be stored.
        /// </summary>
        public SaveableArray_SHORT PlayerTasksRepeatTimes = new SaveableArray_SHORT(SaveVarKey.PlayerTasksRepeatTimes);
        public SaveableArray_SHORT PlayerTasksTimesLeft = new SaveableArray_SHORT(SaveVarKey.PlayerTasksTimesLeft);
        public SaveableShort GroupTaskIndex_Cook = new SaveableShort(SaveVarKey.GroupTaskIndex_Cook);
        public SaveableShort GroupTaskIndex_Blacksmith = new SaveableShort(SaveVarKey.GroupTaskIndex_Blacksmith);

        /// <summary>
        /// The cast throws InvalidCastException for any other Data type, and a null argument fails
        /// on the first field access instead. Each of the six fields is copied, so a new field
        /// needs a line here.
        /// </summary>
        public override void Init(Data data)
        {
            var saveData = ((TasksData)data);
            PlayerWorkplacesIDsWithTasks.Value = saveData.PlayerWorkplacesIDsWithTasks.Value;
            PlayerTasksIDs.Value = saveData.PlayerTasksIDs.Value;
            PlayerTasksRepeatTimes.Value = saveData.PlayerTasksRepeatTimes.Value;
            PlayerTasksTimesLeft.Value = saveData.PlayerTasksTimesLeft.Value;
            GroupTaskIndex_Cook.Value = saveData.GroupTaskIndex_Cook.Value;
            GroupTaskIndex_Blacksmith.Value = saveData.GroupTaskIndex_Blacksmith.Value;
        }
    }
}
