/*
 * ScriptableObject asset holding the working mode params that WorkingModeOnShip searches by id.
 * Awake and OnValidate both rerun Recalc on every entry, so the per-minute rates follow the daily
 * values when the asset loads and when it is edited in the inspector.
 */
namespace WorkingMode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    [CreateAssetMenu(menuName = "SO/Working modes")]
    public class WorkingModesData : ScriptableObject
    {
        [SerializeField] 
        private List<WorkingModeParams> _workingModes = new List<WorkingModeParams>();

        /// <summary>
        /// Returns the serialized list itself, not a copy.
        /// </summary>
        public List<WorkingModeParams> WorkingModes => _workingModes;

        private void Awake()
        {
            OnValidate();
        }

        private void Actualize()
        {
            for (WorkingModeID workingModeID = WorkingModeID.Low; workingModeID <= WorkingModeID.Hard; workingModeID++)
            {
                if (Enum.IsDefined(typeof(WorkingModeID), workingModeID) == false) continue;
                if (workingModeID.ToString().Count(char.IsLetter) == workingModeID.ToString().Count(char.IsUpper)) continue;
                if (_workingModes.FirstOrDefault(t => t.WorkingModeID == workingModeID) != null) continue;

                _workingModes.Add(new WorkingModeParams(workingModeID));
            }
        }

        private void OnValidate()
        {
            foreach (var workingMode in _workingModes)
            {
                workingMode.Recalc();
            }
        }
    }
}
