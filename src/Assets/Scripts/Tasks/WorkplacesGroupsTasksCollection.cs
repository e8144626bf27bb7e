/*
 * A ScriptableObject asset holding one WorkplaceGroupTasks entry per workplace group type.
 * Actualize adds entries for group types that have none yet and never removes or replaces existing
 * ones. SortByName and SortByEnum reorder the same list in place, by display string or by enum
 * value. None of the three methods depends on the others having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Workplaces;

namespace Tasks
{
    [CreateAssetMenu(menuName = "SO/Workplaces groups tasks collection")]
    public class WorkplacesGroupsTasksCollection : ScriptableObject
    {
        [SerializeField] private List<WorkplaceGroupTasks> _workplaceGroupTasks = new List<WorkplaceGroupTasks>();

        public List<WorkplaceGroupTasks> WorkplaceGroupTasks => _workplaceGroupTasks;

        /// <summary>
        /// Walks every integer from ShipControl up to the combined value of StayHoles and
        /// StayHammocks, so undefined values in that range are visited too and must be filtered out
        /// below.
        /// </summary>
        private void Actualize()
        {
            for (WorkplaceGroupType workplaceGroupType = WorkplaceGroupType.ShipControl; workplaceGroupType <= (WorkplaceGroupType.StayHoles | WorkplaceGroupType.StayHammocks); workplaceGroupType = workplaceGroupType + 1)
            {
                // Keeps only values that are defined in the enum and whose name is made entirely
                // of uppercase characters, which drops undefined integers and other named values
                // in the range.
                if (Enum.IsDefined(typeof(WorkplaceGroupType), workplaceGroupType)
                    && workplaceGroupType.ToString().All(char.IsUpper))
                {
                    // Adds an entry only when none exists for that type, so running this again
                    // never creates duplicates and never touches entries already holding task
                    // parameters.
                    if (_workplaceGroupTasks.FirstOrDefault(t => t.WorkplaceGroupType == workplaceGroupType) == null)
                    {
                        _workplaceGroupTasks.Add(new WorkplaceGroupTasks(workplaceGroupType));
                    }
                }
            }
        }

        /// <summary>
        /// Orders entries by the string from ConvertToString(true), compared ordinal, so the result
        /// is case-sensitive and independent of culture.
        /// </summary>
        private void SortByName()
        {
            _workplaceGroupTasks.Sort(
                    delegate (WorkplaceGroupTasks source, WorkplaceGroupTasks other)
                    {
                        if (ReferenceEquals(this, other))
                        {
                            return 0;
                        }

                        // A null other sorts the source after it; otherwise the ordinal string
                        // comparison decides the order.
                        return other == null ? 1 : string.Compare(source.WorkplaceGroupType.ConvertToString(true), other.WorkplaceGroupType.ConvertToString(true), StringComparison.Ordinal);
                    }
                );
        }

        /// <summary>
        /// Orders entries by the underlying enum value, which is the declaration order only when
        /// the values rise with it.
        /// </summary>
        private void SortByEnum()
        {
            _workplaceGroupTasks.Sort(
                    delegate (WorkplaceGroupTasks source, WorkplaceGroupTasks other)
                    {
                        if (ReferenceEquals(this, other))
                        {
                            return 0;
                        }

                        return other == null ? 1 : source.WorkplaceGroupType.CompareTo(other.WorkplaceGroupType);
                    }
                );
        }
    }
}
