/*
 * Serializable list of flags, one per sibling subtask by position. True means the owning subtask
 * waits for that sibling to complete; the constructor fills count false entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tasks
{
    [Serializable]
    public class TaskDependencies
    {
        public List<bool> Dependencies
        {
            get
            {
                return _dependencies;
            }
        }
        [SerializeField]
        private List<bool> _dependencies = new List<bool>();

        public TaskDependencies(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _dependencies.Add(false);
            }
        }
    }
}
