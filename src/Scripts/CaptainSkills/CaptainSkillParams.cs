/*
 * A serializable description of one captain skill: ID, display texts, cost and icon, plus a
 * factory for the runtime skill object. Building a new entry from an ID fills the name and tech
 * name from the ID's string form. CreateSkill maps the ID to a class in the CaptainSkills
 * namespace by name, so each enum value needs a matching class.
 */
using System;

namespace CaptainSkills
{
    using UnityEngine;

    [System.Serializable]
    public class CaptainSkillParams
    {
        #region Publics
        public CaptainSkillID CaptainSkillID => _captainSkillID;
        public string Name => _name;
        public string InkKey => _inkKey;
        public string TechName => _techName;
        public string Description => _description;

        /// <summary>
        /// Defaults to 1 through the field initializer, so a new entry costs one skill point.
        /// </summary>
        public byte Cost => _cost;

        public Sprite Icon => _icon;

        public CaptainSkillParams(CaptainSkillID captainSkillID)
        {
            _captainSkillID = captainSkillID;
            OnIDChange();
        }

        /// <summary>
        /// The type name is built from the enum name, for example Expedition_Bargain_Bonus becomes
        /// CaptainSkills.Expedition_Bargain_Bonus. Passing true makes a missing class throw instead
        /// of returning null. The class also needs a public constructor taking CaptainSkillParams,
        /// since this instance is passed to it.
        /// </summary>
        public CaptainSkill CreateSkill()
        {
            return (CaptainSkill)Activator.CreateInstance(Type.GetType($"CaptainSkills.{_captainSkillID.ToString()}", true), this);
        }
        #endregion

        #region Privates
        [SerializeField]
        private CaptainSkillID _captainSkillID;
        [SerializeField]
        private string _name;
        [SerializeField]
        private string _inkKey;
        [SerializeField]
        private string _techName;
        [SerializeField]
        private string _description;
        [SerializeField]
        private byte _cost = 1;
        [SerializeField]
        private Sprite _icon;

        /// <summary>
        /// Name and tech name get the same string, so a display name starts equal to the tech name
        /// until edited.
        /// </summary>
        private void OnIDChange()
        {
            _techName = _captainSkillID.ConvertToString(true);
            _name = _captainSkillID.ConvertToString(true);
        }
        #endregion
    }
}
