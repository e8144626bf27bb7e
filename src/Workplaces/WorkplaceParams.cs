/*
 * A Unity asset, creatable from the editor's create menu, that holds one workplace's fixed
 * settings. These are the display texts, icon, task IDs, worker limit, difficulty, workplace ID,
 * and the sailor attribute and specialization tied to it. Fields are set in the inspector and
 * exposed through read-only properties. Description is the only public field and is edited in a
 * text area of three to twelve lines.
 */
using GameResources;
using Interactables;
using Stats;
using UnityEngine;
using UnityEngine.Serialization;

namespace Workplaces
{
    [CreateAssetMenu(menuName = "Workplace/Create WorkplaceParams")]
    public class WorkplaceParams : ScriptableObject
    {
        [TextArea(3, 12)] public string Description;

        [SerializeField]
        private string _name;

        [SerializeField]
        private string _nameForSingleSailor;
        [SerializeField]
        private Sprite _icon;
        [SerializeField]
        private bool _useStandByTask;
        [SerializeField]
        private bool _queueIsPossible;
        [SerializeField]
        private Tasks.TaskID[] _tasksCollection;
        [SerializeField]
        private int _maxWorkersCount;
        /// <summary>
        /// A signed byte, so difficulty ranges from -128 to 127. It is protected rather than
        /// private, so subclasses can read it directly.
        /// </summary>
        [SerializeField]
        protected sbyte _workplaceDifficult;
        [SerializeField]
        private WorkplaceID workplaceID;
        [SerializeField]
        private SailorAttributeID _sailorSkillID;
        [SerializeField]
        private SailorSpecializationID _sailorSpecializationID;

        public string Name => _name;
        public string NameForSingleSailor => _nameForSingleSailor;
        public Sprite Icon => _icon;
        public bool UseStandByTask => _useStandByTask;
        public bool QueueIsPossible => _queueIsPossible;
        public Tasks.TaskID[] TasksCollection => _tasksCollection;
        public int MaxWorkersCount => _maxWorkersCount;
        public sbyte WorkplaceDifficult => _workplaceDifficult;

        /// <summary>
        /// WorkplacesRegistry.GetWorkplaceByID matches registered workplaces on this value.
        /// </summary>
        public WorkplaceID WorkplaceID => workplaceID;
        public SailorAttributeID SailorSkillID => _sailorSkillID;
        public SailorSpecializationID SailorSpecializationID => _sailorSpecializationID;
    }
}
