/*
 * Shows one travel note as a text line with a tooltip, styled as an effect or an issue by its ID.
 * It refreshes both texts whenever the note raises OnIssueUpdated.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using World;

namespace WorldMap
{
    public class GUITravelNote : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Tooltip _tooltip;
        [SerializeField] private Image _icon;
        [SerializeField] private Sprite _effectSprite;
        [SerializeField] private Color _effectColor;
        [SerializeField] private Sprite _issueSprite;
        [SerializeField] private Color _issueColor;
        
        public TravelNote TravelNote { get; private set; }

        public void Init(TravelNote travelNote)
        {
            TravelNote = travelNote;
            // IDs ordered below ISSUES are treated as effects and the rest as issues; the same
            // split picks the text colour.
            _icon.sprite =  travelNote.TravelNoteID < TravelNoteID.ISSUES ? _effectSprite : _issueSprite;
            _text.color = travelNote.TravelNoteID < TravelNoteID.ISSUES ? _effectColor : _issueColor;
            UpdateIssue();
            // Texts are filled once before subscribing, so the note shows correct text even if no
            // update ever fires; the handler is removed in OnDisable.
            TravelNote.OnIssueUpdated += UpdateIssue;
        }
        
        private void OnDisable()
        {
            TravelNote.OnIssueUpdated -= UpdateIssue;
        }
        
        private void UpdateIssue()
        {
            SetTexts(TravelNote.Text, TravelNote.TooltipText);

        }
        
        public void SetTexts(string text, string tooltipText)
        {
            _text.text = text;
            _tooltip.TooltipData.Body = tooltipText;
        }
    }
}
