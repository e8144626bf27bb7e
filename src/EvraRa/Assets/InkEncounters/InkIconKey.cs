/*
 * An inspector-edited entry pairing a string key with a sprite and tooltip text. GUIInkChoice and
 * InkSkillCheckInChoice find entries by exact Key match.
 */
using Encounters;
using UnityEngine;

namespace BranoTo
{
    [System.Serializable]
    public class InkIconKey
    {
        #region Const Fields

        [SerializeField] private string _key;
        [SerializeField] private Sprite _sprite;
        /// <summary>
        /// Shown in the Inspector as a multi-line box of 4 to 20 lines.
        /// </summary>
        [SerializeField, TextArea(4,20)] private string _tooltip;

        #endregion

        #region Fields

        #endregion

        #region Properties

        public string Key => _key;
        public Sprite Sprite => _sprite;
        public string Tooltip => _tooltip;

        #endregion

        #region Events

        #endregion

        #region Class overrides

        #endregion

        #region Interface implementations

        #endregion

        #region Other methods

        #endregion
    }
}
