/*
 * A serializable link between two captain skill IDs, with a callback supplied by its creator.
 * CaptainSkillsData builds it with its duplicate check as that callback.
 */
using System;
using UnityEngine;

namespace CaptainSkills
{
    [System.Serializable]
    public class CaptainSkillConnection
    {
        #region Publics
        public CaptainSkillID Source => _source;
        public CaptainSkillID Target => _target;

        public CaptainSkillConnection(System.Action onChange)
        {
            _onChange = onChange;
        }
        #endregion

        #region Privates
        [SerializeField]
        private CaptainSkillID _source;
        [SerializeField]
        private CaptainSkillID _target;
        [SerializeField]
        private Action _onChange;

        /// <summary>
        /// Runs whatever callback was given to the constructor.
        /// </summary>
        private void OnChangeID()
        {
            _onChange();
        }
        #endregion
    }
}
