/*
 * ScriptableObject asset, created from the asset menu, that holds the list of task parameter sets.
 * Private helpers sort the list by technical name, insert a blank entry at the top and log
 * repeated task IDs.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tasks
{
    [CreateAssetMenu(menuName = "SO/Tasks collection")]
    public class TasksCollection : ScriptableObject
    {
        [SerializeField]
        [Space(20)]
        private List<TaskParams> _tasks = new List<TaskParams>();

        public List<TaskParams> Tasks => _tasks;

        private void SortByName()
        {
            // Ordinal comparison, so uppercase letters sort before lowercase ones.
            _tasks.Sort((taskParams, taskParamsOther) => taskParamsOther == null ? 1 : string.Compare(taskParams.TaskNameTech, taskParamsOther.TaskNameTech, StringComparison.Ordinal));
        }

        private void Add()
        {
            _tasks.Insert(0, new TaskParams());
        }

        private void CheckDuplicates()
        {
            // Each pair is compared once because j starts after i, so an ID that appears three
            // times logs three errors.
            for (int i = 0; i < _tasks.Count; i++)
            {
                TaskParams taskParams = _tasks[i];

                for (int j = i + 1; j < _tasks.Count; j++)
                {
                    TaskParams taskParamsOther = _tasks[j];

                    if (taskParams.TaskID == taskParamsOther.TaskID)
                    {
                        Debug.LogError($"Task {taskParams.TaskID} is duplicated");
                    }
                }
            }
        }
    }
}
