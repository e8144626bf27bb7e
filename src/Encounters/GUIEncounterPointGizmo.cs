/*
 * Marks one island encounter point on a canvas, and [ExecuteAlways] makes it run in edit mode as
 * well as in play. Init stores the point, its ID, a position callback and the encounters data,
 * then shows the point's name. It then rebuilds one encounter entry for each encounter in the
 * chain chosen by DrawChainID.
 */
using System;
using System.Collections.Generic;

using TMPro;

using UnityEngine;

namespace Encounters
{
    [Serializable]
    [ExecuteAlways]
    public class GUIEncounterPointGizmo : MonoBehaviour
    {
        public RectTransform RectTransform;
        public TextMeshProUGUI Text;
        public GUIEncounterEntry guiEncounterPrefab;
        public RectTransform GUIIslandEncountersRoot;
        public int DrawChainID;

        [Header("DATA")]
        public IslandEncounterPoint islandEncounterPoint;

        /// <summary>
        /// Does nothing until Init replaces it.
        /// </summary>
        private Action<Vector3, int> _onPositionChanged = (a, b) => { };
        List<GUIEncounterEntry> _guiIslandEncountersEntries = new List<GUIEncounterEntry>();

        EncountersData _encountersData;

        int _pointID;

        public void Init(int pointID, Action<Vector3, int> onPositionChanged, EncountersData encountersData, ref IslandEncounterPoint islandEncounterPoint)
        {
            _pointID = pointID;

            _onPositionChanged = onPositionChanged;

            _encountersData = encountersData;

            this.islandEncounterPoint = islandEncounterPoint;

            Text.text = this.islandEncounterPoint.Name;

            // DestroyImmediate removes the old entries in edit mode too, where Destroy cannot be
            // used.
            _guiIslandEncountersEntries.ForEach(t => DestroyImmediate(t.gameObject));
            _guiIslandEncountersEntries.Clear();
            // DrawChainID must be a valid index into the point's chains.
            for (int i = 0; i < this.islandEncounterPoint.EncounterChains[DrawChainID].Encounters.Length; i++)
            {
                var entry = Instantiate(guiEncounterPrefab, GUIIslandEncountersRoot);
                _guiIslandEncountersEntries.Add(entry);
            }
        }
    }
}
