/*
 * Builds and drives a row of encounter entries for one map point. Init instantiates one entry per
 * sprite pair under the root and places the row on the canvas. UpdateEncountersStates then marks
 * entries as passed, available or locked relative to the next encounter to play. Every entry's
 * click reports the chain's PointID to the callback, not the entry's index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Encounters
{
    [Serializable, ExecuteAlways]
    public class GUIEncountersChain : MonoBehaviour
    {
        [SerializeField] private RectTransform _rectTransform = null;
        [SerializeField] private GUIEncounterEntry guiEncounterPrefab = null;
        [SerializeField] private RectTransform GUIEncountersRoot = null;

        public byte PointID { get; private set; }

        private List<GUIEncounterEntry> _guiEncountersEntries = new List<GUIEncounterEntry>();
        private Action<byte> _onEncounterInChainClick = (byte a) => { };

        public void Init(byte pointID, string[] names, Sprite[] encountersSpritesAvailable, Sprite[] encountersSpritesPassed, Action<byte> onEncounterInChainClick, Vector3 localPositionOnCanvas)
        {
            PointID = pointID;
            // The loop count comes from encountersSpritesPassed, so names and
            // encountersSpritesAvailable must be at least as long.
            for (var i = 0; i < encountersSpritesPassed.Length; ++i)
            {
                GUIEncounterEntry encounterEntry = Instantiate(guiEncounterPrefab, GUIEncountersRoot);
                encounterEntry.Init(encountersSpritesAvailable[i], encountersSpritesPassed[i], names[i], OnEncounterClick);
                _guiEncountersEntries.Add(encounterEntry);
            }
            _onEncounterInChainClick = onEncounterInChainClick;
            _rectTransform.localPosition = localPositionOnCanvas;
        }

        public void UpdateEncountersStates(byte nextEncounterIDToPlay)
        {
            for (var i = 0; i < _guiEncountersEntries.Count; ++i)
            {
                // Example: with four entries and nextEncounterIDToPlay = 2, entries 0 and 1 become
                // Passed, 2 becomes Available and 3 becomes Locked; every entry is also unblocked.
                var state = i < nextEncounterIDToPlay
                    ? GUIEncounterEntry.EncounterState.Passed
                    : (i == nextEncounterIDToPlay
                        ? GUIEncounterEntry.EncounterState.Available
                        : GUIEncounterEntry.EncounterState.Locked);
                _guiEncountersEntries[i].UpdateEncounterState(state);
                _guiEncountersEntries[i].Block(false);
            }
        }

        public void HighlightCurrentEncounter(byte nextEncounterIDToPlay)
        {
            // byte.MaxValue means there is no current encounter and clears every highlight. Any
            // other value highlights only that entry without clearing the rest, and it must be a
            // valid index.
            if (nextEncounterIDToPlay != byte.MaxValue)
            {
                _guiEncountersEntries[nextEncounterIDToPlay].SetHighlightState(true);
                return;
            }
            for (var i = 0; i < _guiEncountersEntries.Count; ++i)
            {
                _guiEncountersEntries[i].SetHighlightState(false);
            }
        }

        public void BlockEncounters(bool v)
        {
            for (var i = 0; i < _guiEncountersEntries.Count; ++i)
            {
                _guiEncountersEntries[i].Block(v);
            }
        }

        private void OnEncounterClick()
        {
            _onEncounterInChainClick.Invoke(PointID);
        }
    }
}
