/*
 * Keeps a mutiny chance based on the share of alive non-captain crew whose loyalty is critical.
 * The chance is recomputed whenever a sailor's loyalty stat changes state or the number of alive
 * workers changes. TryToMutiny rolls against that chance and, on success, starts the mutiny
 * encounter. Init must run first because it wires both triggers, and OnDestroy detaches the stat
 * event.
 */
using System;
using System.Collections.Generic;
using Encounters;
using Sailors;
using Ship;
using Stats;
using Tasks;
using UniRx;
using UnityEngine;

public class PlayerMutiny : MonoBehaviour
{
    [SerializeField] private WorldObjectEncountersData _mutinyEncounterData;
    
    private PlayerShipRefs _playerShipRefs;
    private WorkersRegistry _workersRegistry;
    private EncountersData _encountersData;
    private EncounterProcessor _encounterProcessor;
    private SailorStatsModifier _sailorStatsModifier;
    private float _mutinyChance;
    /// <summary>
    /// The chance as a truncated percentage: 0.257 shows as 25.
    /// </summary>
    public int MutinyChanceDisplay => (int)(_mutinyChance * 100);
    public void Init(PlayerShipRefs playerShipRefs, EncountersData encountersData, EncounterProcessor encounterProcessor)
    {
        _playerShipRefs = playerShipRefs;
        _workersRegistry = playerShipRefs.Get<WorkersRegistry>();
        _encountersData = encountersData;
        _encounterProcessor = encounterProcessor;
        _sailorStatsModifier = playerShipRefs.Get<SailorStatsModifier>();
        _sailorStatsModifier.OnStatChangedState += OnStatChangedState;
        // No recalculation runs in Init, so the chance stays 0 until the first loyalty change or
        // worker count change.
        _workersRegistry.AliveWorkers.ObserveCountChanged().Subscribe(x => RecalcDisloyalPercentage()).AddTo(this);
    }
    private void OnDestroy()
    {
        _sailorStatsModifier.OnStatChangedState -= OnStatChangedState;
    }
    private void OnStatChangedState(Sailor sailor, Stat stat)
    {
        if (stat.StatParams.StatID != StatID.Loyalty)
            return;
        RecalcDisloyalPercentage();
    }
    
    private void RecalcDisloyalPercentage()
    {
        int crewMembers = 0;
        for (int i = 0; i < _workersRegistry.AliveWorkers.Count; ++i)
        {
            TaskWorker worker = _workersRegistry.AliveWorkers[i];
            if (worker.Sailor.SailorRankID == SailorRankID.Captain)
                continue;
            if (worker.Sailor.SailorStats.Loyalty.IsCritical)
                crewMembers++;
        }

        // Subtracting one removes the captain, who is skipped in the loop, from the denominator;
        // with one or no alive workers the share is 0.
        int otherWorkers = _workersRegistry.AliveWorkers.Count - 1;
        float fPerc = otherWorkers > 0 ? (float)crewMembers / otherWorkers : 0f;
        // Doubled and shifted, so the chance is 0 up to 25% disloyal and reaches 1 at 75%; for
        // example, 3 of 8 crew gives 0.375 × 2 − 0.5 = 0.25.
        _mutinyChance = Mathf.Clamp(fPerc*2 - 0.5f, 0f, 1f);
    }

    
    public void TryToMutiny()
    {
        // The mutiny goes ahead only when the roll does not exceed the chance.
        if (AlvaNex.Randomizer.GetRandom(0f, 1f) > _mutinyChance)
            return;
        WorldObjectEncountersData encountersData = _mutinyEncounterData;
        // The mutiny encounter is the first encounter of the first chain of the first island point
        // in the assigned data, looked up by ID in the shared encounter list.
        EncounterID encounterID = encountersData.EncounterIslandPoints[0].EncounterChains[0].Encounters[0].EncounterID;
        EncounterParams encounterParams = _encountersData.Encounters.Find(t => t.EncounterID == encounterID);
        EncounterDataEntry eventData = new EncounterDataEntry(-1, 
            new List<byte>(1) { 0 }, 
            new List<byte>(1) { 0 }, 
            new List<byte>(1) { 0 }, 
            new List<int[]>(1) { new int[1] }, 
            new List<int[]>(1) { new int[1] }, 
            new List<int[]>(1) { new int[1] });
        
        // The encounter data is registered before the event starts; its completion callback is
        // empty.
        _encounterProcessor.StartEncounterData(encountersData, () =>
        {
        });
        _encounterProcessor.StartEvent(eventData, encounterParams);
    }
}
