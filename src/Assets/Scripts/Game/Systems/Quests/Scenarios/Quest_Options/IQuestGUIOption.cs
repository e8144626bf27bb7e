/*
 * Declares the calls for showing, highlighting and selecting a quest option, and for handling its
 * fade-in.
 */
namespace Quests
{
    interface IQuestGUIOption
    {
        public void Show();
        public void ToggleHighlight(bool mode);
        public void SelectOption();
        public void OnFadeInComplete();
        public void SkipFadeIn();
    }
}
