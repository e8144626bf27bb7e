/*
 * Renders one pooled choice button. SetChoice reads the ink choice text in two steps. An optional
 * "[key]" prefix picks an icon from the key list given in Init. An optional "{...}" segment
 * configures the skill-check widget. The remaining text is shown after the slot number, padded
 * with spaces that leave room for those widgets. OnClick reports the slot index through the
 * callback set in Init.
 */
using System;
using System.Collections.Generic;
using Encounters;
using Ink.Runtime;
using Sailors;
using ShipResources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BranoTo
{
    public class GUIInkChoice : MonoBehaviour
    {
        #region Const Fields

        /// <summary>
        /// Stays at -1 until Init assigns the widget's slot in the pool.
        /// </summary>
        private int _choiceIndex = -1;
        private Action<int> _onChoiceSelected = a => { };

        /// <summary>
        /// Spaces inserted before the text for each shown element. An icon plus a skill check gives
        /// 8 + 18 = 26 spaces.
        /// </summary>
        [SerializeField] private int _extraSpacesFromIcon = 8;
        [SerializeField] private int _extraSpacesFromSkillCheck = 18;

        #endregion

        #region Fields

        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private GUITextMeshProTooltip[] _textMeshProTooltips;
        [SerializeField] private InkIconInChoice _choiceIconKey;
        [SerializeField] private InkSkillCheckInChoice _skillCheckRef;
        [SerializeField] private Color _defaultTextColor;
        [SerializeField] private Color _selectedTextColor;
        [SerializeField] private FontStyles _defaultFontStyle;
        [SerializeField] private FontStyles _selectedFontStyle;
        private List<InkIconKey> _iconsKeys;
        private string _parsedKey;

        [SerializeField] private CanvasGroup _canvasGroup;
        private EncounterProcessor _encounterProcessor;

        #endregion

        #region Properties
        [SerializeField] private InkSkillCheckTooltip _tooltipRef;
        public TextMeshProUGUI Text => _text;
        public Choice Choice { get; private set; }

        public CanvasGroup ChoiceCanvasGroup => _canvasGroup;

        #endregion

        #region Events

        #endregion

        #region Class overrides

        #endregion

        #region Interface implementations

        public void Init(EncounterProcessor encounterProcessor,List<InkIconKey> iconsKeys, int index, Action<int> onChoiceSelected)
        {
            _encounterProcessor = encounterProcessor;
            _iconsKeys = iconsKeys;
            _choiceIndex = index;
            _onChoiceSelected = onChoiceSelected;
            ToggleHighlight(false);
        }

        public void InitTextMeshProTooltip(Sailors.WorkersRegistry workersRegistry, EncountersTooltipsData encountersTooltipsData, ShipResources.ShipResourcesHolder shipResourcesHolder)
        {
            foreach (GUITextMeshProTooltip textMeshProTooltip in _textMeshProTooltips)
            {
                textMeshProTooltip.Init(workersRegistry, encountersTooltipsData, shipResourcesHolder);
            }
        }

        public void SetChoice(Choice choice)
        {
            Choice = choice;
            // A null choice yields empty text, so both parsing steps are skipped and the widget
            // ends up inactive.
            string text = (bool) choice ? choice.text : String.Empty;
            _parsedKey = string.Empty;
            _choiceIconKey.SetData(null);
            int spaces = 0;
            // The key is the text between the first '[' and the first ']'. Everything up to and
            // including ']' is dropped. Example: "[gold]Pay the toll" gives key "gold" and text
            // "Pay the toll".
            if (text.Length>0 && text.Contains("[") && text.Contains("]"))
            {
                int keyStart = text.IndexOf('[');
                int keyEnd = text.IndexOf(']');
                _parsedKey = text.Substring(keyStart + 1, keyEnd - keyStart - 1);
                text = text.Substring(keyEnd + 1, text.Length - keyEnd - 1);
                spaces += _extraSpacesFromIcon;
            }

            // Runs on the text left after the icon step. Example: "{actor,x,5}Lift the crate"
            // passes "actor,x,5" to the skill check and leaves "Lift the crate". Without braces
            // the skill check is hidden.
            if (text.Length > 0  && text.Contains("{") && text.Contains("}"))
            {
                int skillCheckStart = text.IndexOf('{');
                int skillCheckEnd = text.IndexOf('}');
                string skillCheckText = text.Substring(skillCheckStart + 1, skillCheckEnd - skillCheckStart - 1);
                _skillCheckRef.Set(_encounterProcessor, _tooltipRef, skillCheckText);
                text = text.Substring(skillCheckEnd + 1, text.Length - skillCheckEnd - 1);
                spaces += _extraSpacesFromSkillCheck;
            }
            else
            {
                _skillCheckRef.Clear();
            }

            // Hides a tooltip still showing for the previous choice in this slot.
            if (_tooltipRef.gameObject.activeSelf)
            {
                _tooltipRef.Hide();
            }
            // Looks up the key by exact match. An unknown key leaves the icon hidden from the
            // SetData(null) above, but its padding spaces are still added.
            if (_parsedKey.Length>0)
            {
                InkIconKey data = _iconsKeys.Find(t => t.Key == _parsedKey);
                if (data!=null)
                {
                    _choiceIconKey.SetData(data);
                }
            }
            string extraSpaces = "";
            for (int i = 0; i < spaces; i++)
            {
                extraSpaces += " ";
            }
            // Example: slot 0 with an icon only shows "1. ", then 8 spaces, then the text.
            _text.text = $"{_choiceIndex+1}. {extraSpaces}{text}";
            // Starts invisible so GUIInk.ShowTextGradually can fade it in.
            _canvasGroup.alpha = 0;
            gameObject.SetActive(Choice!=null);
        }
        #endregion

        #region Other methods
        
        /// <summary>
        /// Set only through ToggleHighlight.
        /// </summary>
        public bool IsHovered;
        
        /// <summary>
        /// Swaps the text color and font style between the default and selected values and records
        /// the hover state.
        /// </summary>
        public void ToggleHighlight(bool mode)
        {
            IsHovered = mode;
            _text.color = mode ? _selectedTextColor : _defaultTextColor;
            _text.fontStyle = mode ? _selectedFontStyle : _defaultFontStyle;
        }

        public void OnClick()
        {
            _onChoiceSelected.Invoke(_choiceIndex);
        }
        
        #endregion
    }
}
