/*
 * Serializable data for one island encounter point: a name, a canvas position and an array of
 * encounter chains that starts with a single chain named "Chain 0".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Encounters
{
    [Serializable]
    public class IslandEncounterPoint
    {
        [SerializeField] string _name;
        [SerializeField] Vector3 _positionOnCanvas;
        [SerializeField] EncounterChain[] _encounterChains = new[] { new EncounterChain("Chain 0") };

        public string Name => _name;
        public Vector3 PositionOnCanvas => _positionOnCanvas;
        public EncounterChain[] EncounterChains => _encounterChains;

        public IslandEncounterPoint(string name)
        {
            SetName(name);
        }

        public void SetName(string name)
        {
            _name = name;
        }

        public void UpdatePositionOnCanvas(Vector3 pos)
        {
            _positionOnCanvas = pos;
        }

        /// <summary>
        /// Builds a chain named after the current count, for example "Chain 2" when two exist; it
        /// does not add the chain to the array.
        /// </summary>
        EncounterChain AddChain()
        {
            var encounter = new EncounterChain();
            encounter.SetName($"Chain {_encounterChains.Length}");

            return encounter;
        }

        /// <summary>
        /// Refuses to remove the last chain, then renames the remaining chains to their new
        /// indices. For example, removing index 0 of three turns Chain 1 and Chain 2 into Chain 0
        /// and Chain 1.
        /// </summary>
        void RemoveChain(int index)
        {
            if (_encounterChains.Length == 1) return;

            List<EncounterChain> chains = _encounterChains.ToList();
            chains.RemoveAt(index);
            for (int i = 0; i < chains.Count; i++)
            {
                chains[i].SetName($"Chain {i}");
            }
            _encounterChains = chains.ToArray();
        }
    }
}
