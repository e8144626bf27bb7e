/*
 * Serializable set of SailWrappers tied to one SailsRaisedStateID; it forwards Init, Clear, Update
 * and the on/off switches to each of them.
 */
using System;
using static SaveSystem.SaveSystemHelpers;
using Ship.Sails;
using UnityEngine;

namespace Ship
{
    [Serializable]
    public class SailsGroup
    {
        [SerializeField] private SailsRaisedStateID _sailsRaisedStateID;
        [SerializeField] private SailWrapper[]      _sails;

        public SailsRaisedStateID SailsRaisedStateID => _sailsRaisedStateID;

        public void Init(Sail[] sailsData)
        {
            foreach (var sail in _sails)
            {
                // Each wrapper's SailIndex must be a valid index into sailsData.
                sail.Init(sailsData[sail.SailIndex]);
            }
        }

        public void Clear()
        {
            foreach (var sail in _sails)
            {
                sail.Clear();
            }
        }

        public void SetOff()
        {
            foreach (var sail in _sails)
            {
                // Only sails that are not near zero deployment are furled; each plays its visual
                // change and then has its deployed state written as 0.
                if (sail.CanSetSailOff)
                {
                    sail.SetOff();
                    sail.Sail.SetDeployedState(0f);
                }
            }
        }

        public void SetOn()
        {
            foreach (var sail in _sails)
            {
                // Only sails near zero deployment are raised; the others keep their state.
                if (sail.CanSetSailOn)
                {
                    sail.SetOn();
                    sail.Sail.SetDeployedState(1f);
                }
            }
        }

        public void Update()
        {
            foreach (var sail in _sails)
            {
                sail.Update();
            }
        }
    }
}
