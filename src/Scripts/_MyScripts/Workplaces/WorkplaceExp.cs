/*
 * Serializable pair of a workplace ID and its base experience. The fields are private and
 * serialized, so Unity can edit them in lists while code reads them only through properties.
 */
using System;
using UnityEngine;

namespace Workplaces
{
    [Serializable]
    public class WorkplaceExp
    {
        [SerializeField] private WorkplaceID _workplace;
        [SerializeField] private int _baseExp;

        public WorkplaceID Workplace => _workplace;
        public int BaseExp => _baseExp;

        public WorkplaceExp(WorkplaceID workplace, int baseExp)
        {
            _workplace = workplace;
            _baseExp = baseExp;
        }
    }
}
