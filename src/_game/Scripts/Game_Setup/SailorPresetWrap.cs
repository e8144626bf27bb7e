/*
 * One sailor slot in a crew preset: the sailor type and assigned workplace shift come from the
 * inspector, and a background ID can be set only through the constructor.
 */
using System;
using Workplaces;
using UnityEngine;

namespace GameSetup
{
    [Serializable]
    public class SailorPresetWrap
    {
        [SerializeField]
        private SailorTypeID _sailorTypeID;
        [SerializeField]
        private WorkplaceID _assignedOnWorkplaceWorkShift;

        public SailorTypeID SailorTypeID => _sailorTypeID;
        public WorkplaceID AssignedOnWorkplaceWorkShift => _assignedOnWorkplaceWorkShift;
        /// <summary>
        /// An auto-property with a private setter is not serialized, so inspector-made entries keep
        /// None, and CrewPreset then picks a random background of the slot's type.
        /// </summary>
        public SailorBackgroundID SailorBackgroundID { get; private set; }

        public SailorPresetWrap(SailorTypeID sailorTypeID, WorkplaceID workplaceWorkShiftID, SailorBackgroundID sailorBackgroundID = SailorBackgroundID.None)
        {
            _sailorTypeID = sailorTypeID;
            _assignedOnWorkplaceWorkShift = workplaceWorkShiftID;
            SailorBackgroundID = sailorBackgroundID;
        }
    }
}
