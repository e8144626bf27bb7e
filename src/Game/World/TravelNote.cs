/*
 * Holds one travel note keyed by its ID; UpdateTexts replaces text and tooltip together and then
 * raises OnIssueUpdated, whose empty default delegate lets it fire without subscribers.
 */
using System;
using UniRx;
using WorldMap;

namespace World
{
    public class TravelNote
    {
        public TravelNoteID TravelNoteID{ get; private set; }
        public string Text { get; private set; }
        public string TooltipText { get; private set; }

        public event Action OnIssueUpdated = delegate { };

        public TravelNote(TravelNoteID travelNoteID)
        {
            TravelNoteID = travelNoteID;
        }

        public void UpdateTexts(string text, string tooltipText)
        {
            Text = text;
            TooltipText = tooltipText;
            OnIssueUpdated();
            
        }
    }
}
