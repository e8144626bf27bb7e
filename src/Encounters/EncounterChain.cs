/*
 * Holds a serializable array of chain entries that starts with one default entry. Neither
 * constructor nor SetName stores anything. The private helpers either build a new entry or remove
 * one by index, and removal never leaves the array empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BranoTo;
using Sirenix.Serialization;
using UnityEngine;
using Random = System.Random;

namespace Encounters
{
    [Serializable]
    public class EncounterChain
    {

        #region Const Fields

        #endregion

        #region Fields

        /// <summary>
        /// Starts with one default entry, so a freshly created chain always has at least one
        /// element for RemoveEntry to keep.
        /// </summary>
        [SerializeField] private EncounterInChainEntry[] _encounters = new EncounterInChainEntry[1]{new EncounterInChainEntry()};

        #endregion

        #region Properties

        public EncounterInChainEntry[] Encounters => _encounters;

        #endregion

        #region Events

        #endregion

        #region Class overrides

        public EncounterChain(){}

        public EncounterChain(string name)
        {
        }
        
        public void SetName(string name)
        {
        }
        #endregion

        #region Interface implementations

        #endregion

        #region Other methods

        private EncounterInChainEntry AddEntry()
        {
            return new EncounterInChainEntry();
        }

        /// <summary>
        /// Removes the entry at index by going through a List and back to an array; an out-of-range
        /// index makes List.RemoveAt throw.
        /// </summary>
        private void RemoveEntry(int index)
        {
            // With a single entry left the call returns before the index is used, so the array
            // never shrinks to zero.
            if (_encounters.Length==1)
            {
                return;
            }

            List<EncounterInChainEntry> list = _encounters.ToList();
            list.RemoveAt(index);
            _encounters = list.ToArray();
        }
        #endregion
    }
}
