/*
 * Shows a skill check inside a choice from text shaped as "type,skill,value". The first two parts
 * select sprites by key from _sprites, the value is printed, and all three go to the tooltip. Text
 * that does not fit this shape hides the widget.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Encounters;
using UnityEngine;
using UnityEngine.UI;

namespace BranoTo
{
    public class InkSkillCheckInChoice : MonoBehaviour
    {
        #region Const Fields

        [SerializeField] private Image _checkTypeImage;
        [SerializeField] private Image _actionSkillImage;
        [SerializeField] private TMPro.TextMeshProUGUI _valueText;
        [SerializeField] private Sprite _defaultSprite;

        #endregion

        #region Fields

        [SerializeField] private List<InkIconKey> _sprites = new List<InkIconKey>();

        private int _skillCheckValue;
        
        #endregion

        #region Properties

        public Image ActionSkillImage => _actionSkillImage;

        #endregion

        #region Events

        #endregion

        #region Class overrides

        #endregion

        #region Interface implementations
        
        public void Set(EncounterProcessor encounterProcessor, InkSkillCheckTooltip tooltip, string text)
        {
            string[] checkParams = text.Split(',');

            // Needs at least three comma parts, and the third must parse as an integer. Example:
            // "actor,x,5" gives 5, while "actor,x" or "actor,x,five" hides the widget. Keys are
            // compared exactly, so a space after a comma breaks the key lookup even though the
            // number still parses.
            if (checkParams.Length < 3 || !Int32.TryParse(checkParams[2], out _skillCheckValue))
            {
                Clear();
                return;
            }

            // An unknown check type falls back to the sprite stored under "actor".
            InkIconKey inkIconKey = _sprites.Find(t => t.Key == checkParams[0]);
            if (inkIconKey!=null)
            {
                _checkTypeImage.sprite = inkIconKey.Sprite;

            }
            else
            {
                _checkTypeImage.sprite = _sprites.Find( t=> t.Key =="actor").Sprite;
            }
            // An unknown skill key leaves whatever sprite the image already had.
            inkIconKey = _sprites.Find(t => t.Key == checkParams[1]);
            if (inkIconKey != null)
            {
                _actionSkillImage.sprite = inkIconKey.Sprite;
            }

            _valueText.text =$"{_skillCheckValue}";
            tooltip.SetData(encounterProcessor, checkParams[0], checkParams[1], _skillCheckValue);
            gameObject.SetActive(true);
        }
        #endregion

        #region Other methods

        /// <summary>
        /// Hides the whole widget; used for bad input and for choices without a skill check.
        /// </summary>
        public void Clear()
        {
            gameObject.SetActive(false);
        }
        
        #endregion
    }
}
