/*
 * ScriptableObject that holds base experience values per workplace and a dictionary built from
 * them for lookups. The dictionary gets its content only from WorkplacesToDictionary, so that
 * method must run first. Helper methods add missing workplaces, sort the list by name or by
 * experience, or clear everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Workplaces
{
    [CreateAssetMenu(menuName = "SO/Create Exp Data")]
    public class WorkplacesExpData : ScriptableObject
    {
        [SerializeField] private int _expMultiplierForOfficers = 2;
        [SerializeField] private List<WorkplaceExp> _workplacesExp = new();

        private Dictionary<WorkplaceID, int> _workplaceExpDictionary = new();

        public void WorkplacesToDictionary()
        {
            _workplaceExpDictionary.Clear();
            foreach (WorkplaceExp workplaceExp in _workplacesExp)
            {
                // Add throws on a workplace listed twice, so the list must hold each workplace
                // once.
                _workplaceExpDictionary.Add(workplaceExp.Workplace, workplaceExp.BaseExp);
            }
        }
        
        private void ActualizeWorkplaces()
        {
            // Tests every value from 1 to 21004 and adds an entry with base exp 1 for each defined
            // WorkplaceID not yet listed. Names whose characters are all uppercase are skipped.
            for (ushort i = 1; i < 21005; i++)
            {
                if (System.Enum.IsDefined(typeof(WorkplaceID), i))
                {
                    if (_workplacesExp.Find(t => (ushort)t.Workplace == i) is null)
                    {
                        if (!((WorkplaceID)i).ToString().ToCharArray().All(char.IsUpper))
                        {
                            _workplacesExp.Add(new WorkplaceExp((WorkplaceID)i, 1));
                        }
                    }
                }
            }
        }

        private void SortByName()
        {
            _workplacesExp.Sort((workplace, workplaceOther) =>
            {
                if (ReferenceEquals(this, workplaceOther)){return 0;}

                if (workplaceOther == null) return 1;

                // Ordinal comparison of enum names, so uppercase letters sort before lowercase
                // ones.
                return String.Compare(workplace.Workplace.ToString(), workplaceOther.Workplace.ToString(),
                    StringComparison.Ordinal);
            });
        }

        private void SortByExp()
        {
            _workplacesExp.Sort((task, taskOther) =>
            {
                if (ReferenceEquals(this, taskOther)){return 0;}

                if (taskOther == null) return 1;

                // Sorts in ascending order of base experience.
                return task.BaseExp.CompareTo(taskOther.BaseExp);
            });
        }

        private void ClearAll()
        {
            _workplacesExp.Clear();
            // Empties both the serialized list and the lookup dictionary.
            _workplaceExpDictionary.Clear();
        }
    }
}
