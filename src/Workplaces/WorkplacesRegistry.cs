/*
 * Keeps a list of workplaces added through RegisterWorkplace and looks them up either by list
 * index or by the WorkplaceID in their params. On disable it removes each entry, leaving the list
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Workplaces
{
    public class WorkplacesRegistry : MonoBehaviour
    {
        /// <summary>
        /// ToArray builds a new array on each access, so callers cannot change the list through it.
        /// </summary>
        public Workplace[] Workplaces => _workplaces.ToArray();

        /// <summary>
        /// The index is the position in registration order, not a WorkplaceID; an out-of-range
        /// index throws.
        /// </summary>
        public Workplace GetWorkplace(int id) => _workplaces[id];

        public int WorkplacesCount => _workplaces.Count;

        public Workplace GetWorkplaceByID(WorkplaceID id)
        {
            // None maps to no workplace. Otherwise the first registered match wins if IDs repeat,
            // and null is returned if none matches.
            if (id == WorkplaceID.None) return null;

            Workplace workplace = _workplaces.FirstOrDefault(t => t.WorkplaceParams.WorkplaceID == id);
            return workplace;
        }

        public void Init()
        {
            
        }
        
        private void OnDisable()
        {
            // Iterating backward keeps the remaining indices valid while entries are removed.
            for (int i = _workplaces.Count - 1; i >= 0; i--)
            {
                RemoveWorkplace(_workplaces[i]);
            }
        }

        public void RegisterWorkplace(Workplace workplace)
        {
            // No duplicate check, so registering twice adds a second entry.
            _workplaces.Add(workplace);
        }

        private void RemoveWorkplace(Workplace workplace)
        {
            if (!_workplaces.Contains(workplace))
            {
                Debug.LogError($"Trying to remove {workplace}, but its not in list");
                return;
            }

            _workplaces.Remove(workplace);
        }

        private List<Workplace> _workplaces = new List<Workplace>();
    }
}
