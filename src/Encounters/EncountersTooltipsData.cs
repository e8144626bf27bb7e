/*
 * Stores, as a Unity asset created from the editor menu, a list of tooltip entries, each pairing a
 * string key with tooltip data, and exposes them through read-only properties.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Encounters
{
    [CreateAssetMenu(menuName = "SO/Encounters tooltips")]
    public class EncountersTooltipsData : ScriptableObject
    {
        [SerializeField] List<EncounterTooltipParams> _tooltipParams = new List<EncounterTooltipParams>();
        public List<EncounterTooltipParams> TooltipParams => _tooltipParams;
    }

    [Serializable]
    public class EncounterTooltipParams
    {
        [SerializeField] string _key;
        [SerializeField] protected GUITooltipData _tooltipData;

        public string Key => _key;
        public GUITooltipData TooltipData => _tooltipData;
    }
}
