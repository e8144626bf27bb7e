/*
 * Builds one entry per ration mode under a root transform. A click passes the mode ID to the
 * caller's callback and then hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rations
{
    public class GUIRationSelectionPanel : ScreenGUI
    {
        [SerializeField] private GUIRationModeEntry _guiRationModeEntryPrefab;
        [SerializeField] private RectTransform _root;

        private List<GUIRationModeEntry> _guiRationModes = new List<GUIRationModeEntry>();
        private ShipResources.ShipResourcesHolder _shipResourcesHolder;
        private Action<RationModeID> _onSelectRation;

        public void Init(List<RationModeParams> rationModes, Action<RationModeID> onSelectRation)
        {
            _onSelectRation = onSelectRation;
            var foodModesAmount = rationModes.Count;

            // The loop runs backwards, so the first entry built shows the last mode in the list,
            // and the last entry shows rationModes[0].
            for (int i = foodModesAmount - 1; i >= 0; i--)
            {
                var entry = Instantiate(_guiRationModeEntryPrefab, _root);
                entry.Init(rationModes[i], OnRationModeClick);
                _guiRationModes.Add(entry);

            }
        }

        public void UpdateAvailabilities(int totalAmountOfFood)
        {
            for (int i = 0; i < _guiRationModes.Count; i++)
                _guiRationModes[i].UpdateAvailability(i != _guiRationModes.Count - 1 && totalAmountOfFood > 0);
        }

        private void OnRationModeClick(RationModeID rationModeID)
        {
            // The callback runs before Hide.
            _onSelectRation(rationModeID);
            Hide();
        }
    }
}
