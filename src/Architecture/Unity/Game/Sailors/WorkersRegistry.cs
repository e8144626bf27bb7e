/*
 * Tracks the crew of one ship: every worker added, the living ones, the captain, and the workers
 * not assigned to any workplace, each free worker wrapped in its own ReactiveProperty. Init
 * subscribes to static Workplace and Sailor events, and every handler filters by this registry's
 * ship refs so several ships can each have a registry; OnDestroy unsubscribes. Assigning a worker
 * to a workplace takes it out of FreeWorkers, and removing it puts it back. Death goes through
 * RemoveWorker, which also detaches the worker from its workplaces and can end a player game. The
 * crew cap is the default plus a captain skill bonus.
 */
namespace Sailors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Tasks;
    using UniRx;
    using UnityEngine;
    using Workplaces;

    public class WorkersRegistry : MonoBehaviour
    {
        /// <summary>
        /// Base crew cap before bonuses; MAX_SAILORS ends up one below this value plus the bonus.
        /// </summary>
        public const int MAX_SAILORS_DEFAULT = 22;
        public static ushort MaxUniqueWorkerID { get; protected set; }
        public ReactiveProperty<int> MAX_SAILORS                        = new ReactiveProperty<int>();

        public ReactiveCollection<TaskWorker> AllWorkers              { get; private set; } = new ReactiveCollection<TaskWorker>();
        public ReactiveCollection<TaskWorker> AliveWorkers              { get; private set; } = new ReactiveCollection<TaskWorker>();
        public TaskWorker                     Captain                   { get; private set; }
        public ReactiveProperty<int>          CRAFTSMAN_COUNT           { get; private set; } = new ReactiveProperty<int>();
        public ReactiveProperty<int>          DECKHAND_COUNT            { get; private set; } = new ReactiveProperty<int>();
        public ReactiveProperty<int>          FIGHTER_COUNT             { get; private set; } = new ReactiveProperty<int>();
        /// <summary>
        /// Starting with an empty handler lets AddWorker raise the event without a null check.
        /// </summary>
        public event Action<TaskWorker>       OnNewWorkerAdded                                = a => { };

        /// <summary>
        /// Each free worker has its own wrapper, so removal searches by the wrapped Value rather
        /// than by the worker.
        /// </summary>
        public ReactiveCollection<ReactiveProperty<TaskWorker>> FreeWorkers { get; private set; } = new ReactiveCollection<ReactiveProperty<TaskWorker>>();

        Ship.EntityRefs _shipRefs;

        /// <summary>
        /// Per-workplace lists of this ship's assigned workers; RemoveWorker scans them to detach a
        /// worker.
        /// </summary>
        readonly Dictionary<Workplace, List<TaskWorker>> _workplacesWorkers = new Dictionary<Workplace, List<TaskWorker>>();

        int _crewLimitBonus;


        /// <summary>
        /// The index refers to the current AliveWorkers order, which shifts whenever a worker is
        /// removed.
        /// </summary>
        public TaskWorker GetWorkerByIterator(int id)
        {
            return AliveWorkers[id];
        }

        /// <summary>
        /// Only living workers are searched; returns null when no alive worker has that ID.
        /// </summary>
        public TaskWorker GetWorkerByUniqueID(ushort id)
        {
            return AliveWorkers.FirstOrDefault(t => t.Sailor.UniqueID == id);
        }

        /// <summary>
        /// Must be called once before the registry is used, since each call adds another
        /// subscription to the static events.
        /// </summary>
        public void Init(Ship.EntityRefs shipRefs, CaptainSkills.CaptainSkillsHolder captainSkillsHolder = null)
        {
            _shipRefs = shipRefs;

            Workplace.OnWorkerAssignedToWorkplace += OnWorkerAssignedToWorkplace;
            Workplace.OnWorkerRemovedFromWorkplace += OnWorkerRemovedFromWorkplace;
            Sailor.OnSailorDead += OnSailorDead;

            UpdateMaxSailors();

            // Without a skills holder the bonus stays 0 and MAX_SAILORS keeps the default-based
            // value.
            if (!captainSkillsHolder)
                return;

            // The first skill of type Crew_Limit_Bonus is used; the holder must contain one, or
            // the Subscribe below throws on null.
            var crewLimitBonus = captainSkillsHolder.CaptainSkills.Find(t => t is CaptainSkills.Crew_Limit_Bonus) as
                CaptainSkills.Crew_Limit_Bonus;
            // The bonus is stored by the first subscription before the second recomputes the cap,
            // and AddTo ties both to this GameObject's lifetime.
            crewLimitBonus.ReceivedState.Subscribe(x => _crewLimitBonus = crewLimitBonus.Bonus).AddTo(this);

            crewLimitBonus.ReceivedState.Subscribe(x => UpdateMaxSailors()).AddTo(this);
        }
        void UpdateMaxSailors()
        {
            // Example: with no bonus, 22 + 0 - 1 = 21; with a bonus of 3, 22 + 3 - 1 = 24.
            MAX_SAILORS.Value = MAX_SAILORS_DEFAULT + _crewLimitBonus - 1;
        }

        private void OnDestroy()
        {
            Workplace.OnWorkerAssignedToWorkplace -= OnWorkerAssignedToWorkplace;
            Workplace.OnWorkerRemovedFromWorkplace -= OnWorkerRemovedFromWorkplace;
            Sailor.OnSailorDead -= OnSailorDead;
        }

        void OnSailorDead(Sailor sailor)
        {
            // OnSailorDead is static and fires for sailors of every ship, so only this ship's
            // sailors are handled.
            if (sailor.MasterShip != _shipRefs)
                return;

            OnWorkerDestroyed(sailor.TaskWorker);
        }

        public void AddWorker(TaskWorker worker, bool isAlive)
        {
            // Captain is set before NewFreeWorker runs, which keeps the captain out of
            // FreeWorkers.
            if (worker.Sailor.SailorRankID == SailorRankID.Captain)
                Captain = worker;

            if (isAlive)
            {
                AliveWorkers.Add(worker);
                NewFreeWorker(worker);
                OnNewWorkerAdded(worker);
            }

            // Workers added as not alive, for example dead crew, still go into AllWorkers but
            // never into AliveWorkers or FreeWorkers.
            AllWorkers.Add(worker);

            // Keeps the shared ID counter above every ID seen: a sailor with ID 7 and a counter of
            // 5 moves the counter to 8. The cast wraps ID 65535 to 0.
            if (GameSetup.CrewPreset.NextUniqueID <= worker.Sailor.UniqueID)
            {
                GameSetup.CrewPreset.NextUniqueID = (ushort) (worker.Sailor.UniqueID + 1);
            }
        }

        public void RemoveWorker(TaskWorker worker)
        {
            if (worker.Sailor.SailorRankID == SailorRankID.Captain)
                Captain = null;

            AliveWorkers.Remove(worker);

            // Sailors that were ever in the crew stay in AllWorkers after removal.
            if(!worker.Sailor.WasInCrew)
                AllWorkers.Remove(worker);

            // The worker is detached from every workplace list that holds it; the FreeWorkers
            // cleanup follows afterwards.
            foreach (var pair in _workplacesWorkers)
            {
                if (pair.Value.Contains(worker)) pair.Key.RemoveWorker(worker, false);
            }

            var freeWorkerToRemove = FreeWorkers.FirstOrDefault(t => t.Value == worker);
            if (freeWorkerToRemove != null)
                FreeWorkers.Remove(freeWorkerToRemove);

            // The condition holds when exactly one worker is still alive after this removal, for
            // example 2 before and 1 after. Only the player's ship triggers game over.
            if (_shipRefs is Ship.PlayerShipRefs && AliveWorkers.Count - 1 == 0)
                GUIHub.Me.ShowGameOver(GameOverReason.Sailors);
        }

        void OnWorkerDestroyed(TaskWorker worker)
        {
            RemoveWorker(worker);
        }

        void OnWorkerAssignedToWorkplace(Workplace workplace, TaskWorker worker)
        {
            if (_shipRefs != workplace.ShipRefs)
                return;

            // Lists are created the first time a workplace of this ship receives a worker.
            if (!_workplacesWorkers.ContainsKey(workplace))
                _workplacesWorkers.Add(workplace, new List<TaskWorker>());
            _workplacesWorkers[workplace].Add(worker);

            var freeWorkerToRemove = FreeWorkers.FirstOrDefault(t => t.Value == worker);
            if (freeWorkerToRemove != null)
                FreeWorkers.Remove(freeWorkerToRemove);
        }

        void OnWorkerRemovedFromWorkplace(Workplace workplace, TaskWorker worker)
        {
            if (_shipRefs != workplace.ShipRefs)
                return;

            // Removals from a workplace never seen by this registry are ignored and do not return
            // the worker to the free list.
            if (_workplacesWorkers.ContainsKey(workplace))
            {
                _workplacesWorkers[workplace].Remove(worker);
                NewFreeWorker(worker);
            }
        }

        void NewFreeWorker(TaskWorker worker)
        {
            // The captain is never listed as a free worker.
            if (Captain == worker)
                return;

            FreeWorkers.Add(new ReactiveProperty<TaskWorker>(worker));
        }
    }
}
