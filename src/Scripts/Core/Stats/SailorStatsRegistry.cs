/*
 * Keeps the list of sailor stats for one ship. A sailor's stats are added when the ship's worker
 * registry reports a new worker, and removed when a sailor dies whose master ship is this one.
 * Init must run before workers are added. The death event is static and shared by all ships, hence
 * the ship check.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using Sailors;
using Ship;
using Tasks;
using UniRx;
using UnityEngine;

namespace Stats
{
    public class SailorStatsRegistry : MonoBehaviour
    {
        private float _sailorsMoraleTotal;
        
        private WorkersRegistry _workersRegistry;
        
        private List<SailorStats> _sailorStats = new List<SailorStats>();
        
        private int _specializedSailorsCount;
        
        private EntityRefs _shipRefs;
        
        public ReactiveProperty<float> SailorsMoralNormalized { get; private set; } = new ReactiveProperty<float>();

        public int SailorStatsCount => _sailorStats.Count;

        public SailorStats GetSailorStats(int id) => _sailorStats[id];

        public virtual void Init(EntityRefs shipRefs)
        {
            _shipRefs = shipRefs;
            _workersRegistry = shipRefs.Get<WorkersRegistry>();
            
            _workersRegistry.OnNewWorkerAdded += OnNewWorkerAdded;
        }

        private void OnEnable()
        {
            Sailor.OnSailorDead += OnSailorDead;
        }

        private void OnDisable()
        {
            Sailor.OnSailorDead -= OnSailorDead;
        }

        private void OnDestroy()
        {
            // Init may not have run, so the worker registry can be missing here.
            if(_workersRegistry)
               _workersRegistry.OnNewWorkerAdded -= OnNewWorkerAdded;
        }

        protected virtual void OnNewWorkerAdded(TaskWorker worker)
        {
            _sailorStats.Add(worker.Sailor.SailorStats);
        }

        protected virtual void OnSailorDead(Sailor sailor)
        {
            if (sailor.MasterShip != _shipRefs)
                return;

            _sailorStats.Remove(sailor.SailorStats);
        }
    }
}
