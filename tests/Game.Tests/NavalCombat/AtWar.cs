using System;
using System.Collections.Generic;
using System.Linq;
using Combat.Naval;
using Game;
using Game.Tests.Saves;
using Pathfinding;
using Quests;
using Ship;
using ShipShooting;
using Stats;
using UnityEngine;
using World;
using Xunit;
using Host = global::Start;

namespace Game.Tests.NavalCombat
{
    // A new game at sea for the naval combat jobs: the host boots once and plays a new game to sailing (the intro clicked through),
    // the port gunner moves to a starboard gun and the view turns to starboard and up, as the example does. Each test
    // meets its own patrol (Patrol), placed as the region places its markers; at the end everything built is removed.
    public sealed class AtWar : IDisposable
    {
        private readonly HostRuns _runs = new HostRuns();
        /// <summary>
        /// Each patrol's marker takes the next number from 1000 up, so no two patrols in one game
        /// share a number.
        /// </summary>
        private short _patrols = 1000;

        public AtWar()
        {
            // This order is required: boot, play the new game up to its start, then begin sailing.
            _runs.Boot();
            _runs.NewGameUpToBegin();
            _runs.Begin();
            // The second C closes the crew window before the view is turned, and ten frames let
            // the view settle.
            Do("key C", "drag \"Sam Hawkins/Portrait\" \"RightCannons/No worker/Portrait\"", "key C", "orbit 1920 0", "orbit 0 300", "wait 10");
            // The ship is found once and kept for the whole fixture.
            Ship = UnityEngine.Object.FindObjectOfType<PlayerShipRefs>();
        }

        public List<string> Problems => _runs.Problems;
        public List<string> Logs => _runs.Logs;
        public PlayerShipRefs Ship { get; }
        public PlayerShipCannons Cannons => Ship.Get<PlayerShipCannons>();
        /// <summary>
        /// The combat handler is looked up on each use, never cached.
        /// </summary>
        public CombatHandler Combat => UnityEngine.Object.FindObjectOfType<CombatHandler>();
        public Stat Hull => Ship.Get<ShipStats>().GetStat(StatID.ShipHull);

        public void Do(params string[] lines) => _runs.Do(lines);

        public List<string> Screen() => _runs.Screen();

        public string Text(string name) => _runs.Text(name);

        public bool Until(Func<bool> condition, int frames) => _runs.Until(condition, frames);

        // Each test starts out of battle at three times the speed, the sails down and the hull whole.
        public void Ready()
        {
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            GameTimeManager.Me.TogglePause(true, false);
            GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.X3);
            // Two presses of S, then 30 frames for the sails to come down.
            Do("key S", "key S", "wait 30");
            // Adding the hull's maximum keeps a previous test's damage from carrying over.
            Hull.ModifyValue(Hull.MaxValue);
            // These are cleared so that each test's Assert.Empty sees only its own problems.
            Problems.Clear();
            Logs.Clear();
        }

        // The world's patrol once more, its marker at a distance and bearing from the ship (90: to starboard), given to the
        // loader that spawns the objects around the player: its trigger zone spawns the NPC ship when the ship comes near.
        public Patrol Patrol(float distance, float bearing)
        {
            // The region's patrol marker serves as the template; First throws if the region has
            // none.
            WorldObjectMarker region = UnityEngine.Object.FindObjectOfType<RegionInitializer>().Ships.First(s => s.WorldObjectParams.WorldObjectID == WorldObjectID.Imperial_Patrol_0);
            // A bearing of 90 turns the ship's forward 90° about the vertical to starboard. For
            // example, Patrol(300f, 90f) places the marker 300 m to starboard.
            Vector3 at = Ship.EntityTransform.position + Quaternion.Euler(0f, bearing, 0f) * Ship.EntityTransform.forward * distance;
            var data = new MarkerData(region.WorldObjectParams, at, Quaternion.identity, Vector3.zero, QuestScenarioID.None,
                region.transform.parent, _patrols++, -1, false, false);
            var marker = new GameObject("Marker_TestPatrol").AddComponent<WorldObjectMarker>();
            marker.transform.SetParent(data.Root);
            marker.transform.position = at;
            marker.SetMarkerData(data);
            marker.SetGridGenerator(UnityEngine.Object.FindObjectOfType<GridsGenerator>());
            marker.SetDistanceChecker(UnityEngine.Object.FindObjectOfType<MarkersSpotsDistanceChecker>());
            marker.SetMarkersSpotsSpawner(UnityEngine.Object.FindObjectOfType<MarkersSpotsSpawner>());
            UnityEngine.Object.FindObjectOfType<ObjectsLoaderAroundPlayer>().AddMarker(marker);
            var patrol = new Patrol(this, marker);
            // The loader may take up to 120 frames to spawn the ship and set it up.
            Assert.True(Until(() => patrol.Npc != null && patrol.Npc.Get<NPCShipInitializer>().IsInitialized, 120), "The patrol's ship did not come");
            return patrol;
        }

        public void Dispose() => _runs.Dispose();
    }

    // A test's patrol: its marker, trigger zone and NPC ship; leaving it ends its battle and removes them.
    public sealed class Patrol : IDisposable
    {
        private readonly AtWar _war;

        public Patrol(AtWar war, WorldObjectMarker marker)
        {
            _war = war;
            Marker = marker;
        }

        public WorldObjectMarker Marker { get; }
        public EnemyShipTriggerZone Zone => Marker.WorldObject.Value as EnemyShipTriggerZone;
        /// <summary>
        /// This is null until the zone spawns the ship, and again after the wreck is removed.
        /// </summary>
        public NPCShipRefs Npc => Zone != null ? Zone.SpawnedNPCRefs as NPCShipRefs : null;
        public Stat Hull => Npc.Get<ShipStats>().GetStat(StatID.ShipHull);
        public bool InBattle => _war.Combat.EnemiesInCombat.Contains(Npc);

        public void Dispose()
        {
            // A sunk enemy has already left the battle, so only a ship still fighting is told to
            // stop.
            if (Npc != null && InBattle)
                _war.Combat.ShipStopAttackingPlayer(Npc);
            // The loader lets go of the marker before its world object and game object are
            // destroyed.
            UnityEngine.Object.FindObjectOfType<ObjectsLoaderAroundPlayer>().RemoveMarker(Marker);
            Marker.DestroyWorldObject();
            UnityEngine.Object.Destroy(Marker.gameObject);
            // Unity's Destroy takes effect at the end of a frame, so frames are run before the
            // next test.
            Host.Player.Frames(2);
        }
    }

    /// <summary>
    /// xUnit gives every test class in this collection one shared AtWar, disposes it after the last
    /// test, and never runs these tests in parallel.
    /// </summary>
    [CollectionDefinition(Name)]
    public sealed class AtWarCollection : ICollectionFixture<AtWar>
    {
        public const string Name = "At war";
    }

    // The end of a battle ends the game with the ship's hull: a game of its own.
    [CollectionDefinition(Name)]
    public sealed class LastBattleCollection : ICollectionFixture<AtWar>
    {
        public const string Name = "The last battle";
    }
}
