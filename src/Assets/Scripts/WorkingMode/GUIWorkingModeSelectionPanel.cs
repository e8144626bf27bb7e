/*
 * Builds one entry per working mode under _root and, when any entry is clicked, forwards its id to
 * the selection callback and then hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WorkingMode
{
    public class GUIWorkingModeSelectionPanel : ScreenGUI
    {
        [SerializeField] private GUIWorkingModeEntry _guiWorkingModeEntry;
        [SerializeField] private RectTransform _root;

        private List<GUIWorkingModeEntry> _guiWorkingModeEntries = new List<GUIWorkingModeEntry>();

        private System.Action<WorkingModeID> _onSelectWorkingMode;

        public void Init(List<WorkingModeParams> workingModes, System.Action<WorkingModeID> onSelectWorkingMode)
        {
            _onSelectWorkingMode = onSelectWorkingMode;

            // Iterates backwards and each instance is appended as the last child, so modes A, B, C
            // appear as C, B, A.
            for (int i = workingModes.Count - 1; i >= 0; i--)
            {
                var workingModeEntry = Instantiate(_guiWorkingModeEntry, _root);
                workingModeEntry.Init(workingModes[i], OnWorkingModeClick);

                _guiWorkingModeEntries.Add(workingModeEntry);
            }
        }

        private void OnWorkingModeClick(WorkingModeID workingModeID)
        {
            _onSelectWorkingMode(workingModeID);
            Hide();
        }
    }

}
