/*
 * Keeps per-marker encounter progress: the chosen points and chains, and for each point the index
 * of the next encounter to play plus arrays of feature, attitude and attempt states. Callers map a
 * point ID to its inner position with InnerPointIDIndex, then pass that position to the other
 * methods. Each state getter and setter reads the point's next-encounter index, clamps it to the
 * last slot of that point's array, and uses it to pick one entry. Advancing the index with
 * IterateNextEncounterToPlay therefore changes which entry they touch.
 */
using UniRx;
using UnityEngine;
using System.Collections.Generic;

namespace Encounters
{
    public class EncounterDataEntry
    {
          //indexed by markerIndex
        public int MarkerIndex { get; private set; }
        public List<byte> SelectedPointsIDs{ get; private set; }
        public List<byte> SelectedChainsIDs{ get; private set; }
        //indexed by innerPointID
        public List<ReactiveProperty<byte>> NextEncountersToPlayIDs { get; private set; } = new List<ReactiveProperty<byte>>();
          //indexed by innerPointID
        public List<int[]> FeaturesStates{ get; }
        public List<int[]> AttitudeStates{ get; }
        public List<int[]> AttemptsStates{ get; }
          //indexed by innerPointID
        public ReactiveProperty<bool>[] EncountersCompletionStates { get; private set; }



        /// <summary>
        /// The state lists are stored as given, not copied, so the setters write into the caller's
        /// arrays. nextEncountersToPlayIDs and featuresStates need at least as many entries as
        /// selectedPointsIDs, because the completion loop reads index i of both.
        /// </summary>
        public EncounterDataEntry(int markerIndex
                                , List<byte> selectedPointsIDs
                                , List<byte> selectedChainsIDs
                                , List<byte> nextEncountersToPlayIDs
                                , List<int[]> featuresStates
                                , List<int[]> attitudeStates
                                , List<int[]> attemptsStates)
        {
            MarkerIndex = markerIndex;
            SelectedPointsIDs = selectedPointsIDs;
            SelectedChainsIDs = selectedChainsIDs;
            // Each ID gets its own ReactiveProperty, so later changes notify that point's
            // subscribers.
            for (int i = 0; i < nextEncountersToPlayIDs.Count; i++)
                NextEncountersToPlayIDs.Add(new ReactiveProperty<byte>(nextEncountersToPlayIDs[i]));
            FeaturesStates = featuresStates;
            AttitudeStates = attitudeStates;
            AttemptsStates = attemptsStates;
            EncountersCompletionStates = new ReactiveProperty<bool>[selectedPointsIDs.Count];
            for (int i = 0; i < EncountersCompletionStates.Length; i++)
                EncountersCompletionStates[i] = new ReactiveProperty<bool>(nextEncountersToPlayIDs[i] >= FeaturesStates[i].Length);
        }



        //indexed by innerPointID
        public int  GetEncounterFeaturesState(byte innerPointID)
        {
            byte ID = (GetNextEncounterToPlayID(innerPointID)).Value;
            // Clamping keeps a finished point on its last entry: with a 3-entry array and a next
            // ID of 5, slot 2 is read.
            ID = (byte)Mathf.Clamp(ID, 0, FeaturesStates[innerPointID].Length-1);
            return FeaturesStates[innerPointID][ID];
        }

        //indexed by innerPointID
        public void SetEncounterFeaturesState(byte innerPointID, int state)
        {
            byte ID = (GetNextEncounterToPlayID(innerPointID)).Value;
            ID = (byte)Mathf.Clamp(ID, 0, FeaturesStates[innerPointID].Length-1);
            FeaturesStates[innerPointID][ID] = state;
        }



        //indexed by innerPointID
        public int  GetEncounterAttitudeState(byte innerPointID)
        {
            byte ID = (GetNextEncounterToPlayID(innerPointID)).Value;
            ID = (byte)Mathf.Clamp(ID, 0, AttitudeStates[innerPointID].Length-1);
            return AttitudeStates[innerPointID][ID];
        }

        //indexed by innerPointID
        public void SetEncounterAttitudeState(byte innerPointID, int state)
        {
            byte ID = (GetNextEncounterToPlayID(innerPointID)).Value;
            ID = (byte)Mathf.Clamp(ID, 0, AttitudeStates[innerPointID].Length-1);
            AttitudeStates[innerPointID][ID] = state;
        }



        //indexed by innerPointID
        public int  GetEncounterAttemptsState(byte innerPointID)
        {
            byte ID = (GetNextEncounterToPlayID(innerPointID)).Value;
            ID = (byte)Mathf.Clamp(ID, 0, AttemptsStates[innerPointID].Length-1);
            return AttemptsStates[innerPointID][ID];
        }

        //indexed by innerPointID
        public void SetEncounterAttemptsState(byte innerPointID, int state)
        {
            byte ID = (GetNextEncounterToPlayID(innerPointID)).Value;
            ID = (byte)Mathf.Clamp(ID, 0, AttemptsStates[innerPointID].Length-1);
            AttemptsStates[innerPointID][ID] = state;
        }



        public byte InnerPointIDIndex(byte pointID)
        {
            // IndexOf gives -1 for an ID that is not in the list, and the byte cast turns that
            // into 255.
            return (byte)SelectedPointsIDs.IndexOf(pointID);
        }



        //indexed by innerPointID
        public byte GetEncounterChainID(byte innerPointID)
        {
            return SelectedChainsIDs[innerPointID];
        }



        //indexed by innerPointID
        public ReactiveProperty<byte> GetNextEncounterToPlayID(byte innerPointID)
        {
            // Returns the shared ReactiveProperty itself, so callers can subscribe to it or set it
            // directly.
            return NextEncountersToPlayIDs[innerPointID];
        }

        //indexed by innerPointID
        public void IterateNextEncounterToPlay(byte innerPointID)
        {
            // Reads and then writes Value, so subscribers are notified; a byte at 255 wraps to 0.
            GetNextEncounterToPlayID(innerPointID).Value++;
        }
    }
}
