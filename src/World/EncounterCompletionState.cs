/*
 * Pairs an encounter's parameters with a reactive completion flag; the flag instance comes from
 * the caller, so updates to it show through this wrapper.
 */
using Encounters;
using UniRx;

namespace World
{
    public class EncounterCompletionStateWrapper
    {
        public ReactiveProperty<bool> CompletionState { get; private set; }
        public EncounterParams EncounterParams { get; private set; }

        public EncounterCompletionStateWrapper(ReactiveProperty<bool> completionState, EncounterParams encounterParams)
        {
            CompletionState = completionState;
            EncounterParams = encounterParams;
        }
    }
}
