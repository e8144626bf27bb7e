/*
 * Serializable, inspector-edited description of a group task. It holds an ID, display and
 * technical names, a description and icon, the tasks it links, stat effects, resources to spend, a
 * progress-bar duration and a perception flag. Every field is exposed through a read-only getter,
 * and the technical name is derived from the group task ID.
 */
using System;
using Sirenix.OdinInspector;
using Stats;
using UnityEngine;

namespace Tasks
{
    [Serializable]
    public class WorkplaceGroupTaskParams
    {
        [SerializeField] private bool _needCoolBSPerception;
        [SerializeField] private WorkplaceGroupTasksLink[] _tasksLinks;

        [SerializeField] protected string _taskNameTech;
        [SerializeField] protected string _taskName;
        [SerializeField, Multiline(2)] private string _taskDescription;
        [SerializeField] private Sprite _taskIconSprite;

        [SerializeField] protected WorkplaceGroupTaskID _groupTaskID;
        /// <summary>
        /// Defaults to 1 on a new entry.
        /// </summary>
        [SerializeField] private float _fakeProgressBarTime = 1;

        [SerializeField] private GroupTaskStatEffect[] _groupTaskStatEffects;
        [SerializeField] private GroupTaskResourcesSpend[] _resourcesToSpend;


        public bool NeedCoolBSPerception => _needCoolBSPerception;
        public string TaskNameTech => _taskNameTech;
        public string TaskName => _taskName;
        public string TaskDescription => _taskDescription;
        public Sprite TaskIconSprite => _taskIconSprite;
        public WorkplaceGroupTaskID GroupTaskID => _groupTaskID;
        public float FakeProgressBarTime => _fakeProgressBarTime;
        public WorkplaceGroupTasksLink[] TasksLinks => _tasksLinks;
        public GroupTaskStatEffect[] GroupTaskStatEffects => _groupTaskStatEffects;
        public GroupTaskResourcesSpend[] ResourcesToSpend => _resourcesToSpend;

        /// <summary>
        /// Regenerates the technical name with ConvertToString(true) on the group task ID, so the
        /// ID and technical name stay in step.
        /// </summary>
        private void OnTaskIDChanged()
        {
            _taskNameTech = _groupTaskID.ConvertToString(true);
        }
    }
}
