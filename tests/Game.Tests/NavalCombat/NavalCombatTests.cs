/*
 * Checks naval combat jobs end to end, driving one shared game at war through input commands,
 * clicks and waits: each test spawns a patrol at a given distance and bearing with `_war.Patrol`,
 * disposes it through `using`, and polls game state with `_war.Until` up to a limit. The player's
 * ship, hull, cannons and the Empire's Fury live in the shared fixture, so tests restore position,
 * heading and sails or close the post-battle window before they end. Each test closes by asserting
 * that the run logged no problems.
 */
using System.Linq;
using CaptainSkills;
using Combat.Naval;
using Empire;
using Game;
using Interactables;
using Sailors;
using Ship;
using ShipResources;
using ShipShooting;
using Stats;
using UnityEngine;
using WorldMap;
using Xunit;

namespace Game.Tests.NavalCombat
{
    // The naval combat jobs, each against a patrol of its own in one game at war.
    [Collection(AtWarCollection.Name)]
    public class NavalCombatTests
    {
        /// <summary>
        /// The one fixture for the whole collection, so whatever a test leaves on the player's ship
        /// carries over into the next test.
        /// </summary>
        private readonly AtWar _war;

        public NavalCombatTests(AtWar war)
        {
            _war = war;
            // xUnit builds a new instance of this class for each test, so `Ready` runs before
            // every test.
            war.Ready();
        }

        /// <summary>
        /// Picks the first target box on the ship with the given tag, the hull box by default;
        /// `First` throws if the ship has no box with that tag.
        /// </summary>
        private static ShipTarget HullTarget(EntityRefs ship, ShipTargetTagsID box = ShipTargetTagsID.Hull) =>
            ship.Get<ShipTargetsCollection>().ShipTargets.First(t => t.ShipTargetTagsID == box);

        [Fact]
        public void APatrolAheadSpawnsItsShipAndSailingTowardItStartsTheBattle()
        {
            // Within its spawn distance the trigger zone brings the NPC ship with its crew; no battle yet.
            using Patrol patrol = _war.Patrol(650f, 0f);
            // The spawned ship brings its crew: five living workers.
            Assert.Equal(5, patrol.Npc.Get<WorkersRegistry>().AliveWorkers.Count);
            Assert.NotNull(patrol.Npc.MarkerSpot);
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            // The ammo counter is not shown before a battle; once the battle starts it shows the
            // round shot count from the hold.
            Assert.Null(_war.Text("AmmoLeftText"));

            var sails = _war.Ship.Get<PlayerShipSails>();
            // Taken before the battle, so the later +0.03 is the manoeuvre's share alone.
            float speed = sails.MaxSpeedBonusFromSkills;
            _war.Do("key W", "key W");
            Assert.True(_war.Until(() => patrol.InBattle, 300), "No battle");

            // The battle: its mode, the combat panel, the enemy's hull block with an icon for each of its orders, and the starting order.
            Assert.Equal(GameModeID.Battle, GameMode.Me.GameModeID);
            int roundShot = _war.Ship.Get<ShipResourcesHolder>().GetAmountOfResource(InteractableObjectID.RoundShot);
            Assert.Equal(roundShot.ToString(), _war.Text("AmmoLeftText"));
            // `Single` also checks that there is exactly one enemy hull block on screen.
            GUIEnemyHull enemyBlock = Object.FindObjectsOfType<GUIEnemyHull>().Single();
            Assert.Equal(patrol.Npc, enemyBlock.EntityRefs);
            int enemyOrders = patrol.Npc.Get<CombatOrders>().CombatOrdersDictionary.Count;
            Assert.True(enemyOrders > 0);
            // `true` counts inactive buttons too, so every order gets an icon, not only the orders
            // that can be used now.
            Assert.Equal(enemyOrders, enemyBlock.OrdersPanel.GetComponentsInChildren<ActivateCombatOrderButton>(true).Length);
            Assert.True(_war.Ship.Get<CombatOrders>().CombatOrdersDictionary[CombatOrderID.Maneuver].IsActive.Value);
            // The manoeuvre's speed reaches the sails at once.
            Assert.Equal(speed + 0.03f, sails.MaxSpeedBonusFromSkills, 3);
            // Two S presses undo the two W presses above, because the next test sails the same
            // ship.
            _war.Do("key S", "key S");
            Assert.Empty(_war.Problems);
        }

        // At the region's border only the player's ship is turned back: the patrol's ship keeps its course.
        [Fact]
        public void AtTheBorderOnlyThePlayersShipTurnsBack()
        {
            using Patrol patrol = _war.Patrol(650f, 180f);
            // Course and heading are recorded before the teleports so that each turn can be
            // measured against them.
            Transform npc = patrol.Npc.EntityTransform, ship = _war.Ship.EntityTransform;
            float course = npc.eulerAngles.y, heading = ship.eulerAngles.y;
            Vector3 at = ship.position;
            var motor = _war.Ship.Get<PlayerShipMotor>();
            // Each pass teleports the ship to a northern border trigger, first the pre-trigger and
            // then the border trigger itself, and waits 2 after each.
            foreach (bool pre in new[] { true, false })
            {
                motor.TeleportShip(Object.FindObjectsOfType<MapBorderTrigger>().First(t => t.IsPretrigger == pre && t.Direction == Direction.North).transform.position);
                _war.Do("wait 2");
            }
            // Turned back means reversed to within 1 degree: a heading of 10 becomes 190.
            Assert.Equal(0f, Mathf.DeltaAngle(heading + 180f, ship.eulerAngles.y), 1);
            // The patrol's ship must stay within 90 degrees of its old course, so it has not
            // turned around.
            Assert.InRange(Mathf.DeltaAngle(course, npc.eulerAngles.y), -90f, 90f);
            // Puts the ship back where it was and facing the same way, for the tests that follow.
            motor.TeleportShip(at);
            motor.InitRotation(heading);
            _war.Do("wait 2");
            Assert.Empty(_war.Problems);
        }

        [Fact]
        public void FFiresTheBatteryFacingTheTargetTheCrewReloadsAndAnAmmoTypeNotAboardDoesNotFire()
        {
            using Patrol patrol = _war.Patrol(300f, 90f);
            PlayerShipCannons cannons = _war.Cannons;
            // A patrol at bearing 90 lies to starboard, so the right battery is the one facing the
            // target.
            Assert.True(_war.Until(() => cannons.TargetRefs.Value == patrol.Npc, 60), "The view to starboard did not take the enemy as target");
            Assert.Same(cannons.RightCannonBattery, cannons.BatteryFacingTarget);
            Workplaces.Cannon gun = cannons.RightCannonBattery.ShipCannons[0].CannonWorkplace;
            Assert.True(_war.Until(() => gun.ReadyToShoot.Value, 300), "The gunner did not load");

            float hull = patrol.Hull.ValueFLOAT.Value;
            _war.Do("key F");
            // Firing empties the gun at once, and the shot counter rises to one.
            Assert.False(gun.ReadyToShoot.Value);
            Assert.Equal(1, _war.Combat.GetCombatStatistics(_war.Ship).ShotsCount);
            Assert.True(_war.Until(() => patrol.Hull.ValueFLOAT.Value < hull, 120), "The shot did not hit");
            Assert.True(_war.Until(() => gun.ReadyToShoot.Value, 300), "The gunner did not reload");

            // Chain shot aims at the sails; grapeshot, none aboard, leaves the gun empty and F does not fire.
            _war.Do("click NextAmmoButton");
            // The first click switches to chain shot, which aims at the sails.
            Assert.Equal(StatID.Sailing, cannons.TargetSystemToAttack.Value);
            // The second click selects grapeshot; after the wait, F fires nothing, so the shot
            // count stays at 1.
            _war.Do("click NextAmmoButton", "wait 30", "key F", "wait 10");
            Assert.Equal(InteractableObjectID.GrapeShot, cannons.ChosenAmmoType.Value);
            Assert.Equal("0", _war.Text("AmmoLeftText"));
            Assert.False(gun.ReadyToShoot.Value);
            Assert.Equal(1, _war.Combat.GetCombatStatistics(_war.Ship).ShotsCount);
            Assert.Contains("No GrapeShot in PlayerShip (PlayerShipRefs)", _war.Logs);

            // A third click brings back round shot: the buttons cycle round, chain, grape.
            _war.Do("click NextAmmoButton");
            Assert.Equal(InteractableObjectID.RoundShot, cannons.ChosenAmmoType.Value);
            Assert.Empty(_war.Problems);
        }

        [Fact]
        public void AHitDamagesTheHullAndTheTargetsSystemCritsDoubleGrapeshotSparesTheFuryHardensTheEnemysShotsAndTheLastHitCounts()
        {
            using Patrol patrol = _war.Patrol(300f, 90f);
            Assert.True(_war.Until(() => patrol.InBattle, 60), "No battle");
            var dealer = Object.FindObjectOfType<ShipCombatDamageDealer>();
            ShipStats enemy = patrol.Npc.Get<ShipStats>();
            // Baseline values; the later asserts measure each hit against them.
            float hull = patrol.Hull.ValueFLOAT.Value, guns = enemy.GetStat(StatID.ShipGuns).ValueFLOAT.Value;

            // The guns' box (the armory) takes the shot's damage on the hull and on its system, the guns; a crit twice over.
            dealer.OnAmmoHitShip(new ShipAmmoParams(InteractableObjectID.RoundShot, _war.Ship, 3f, false), HullTarget(patrol.Npc, ShipTargetTagsID.Guns));
            // A 3-point non-critical hit on the guns' box takes 3 off the hull and 3 off the guns.
            Assert.Equal(hull - 3f, patrol.Hull.ValueFLOAT.Value, 3);
            Assert.Equal(guns - 3f, enemy.GetStat(StatID.ShipGuns).ValueFLOAT.Value, 3);
            // A critical hit doubles the 3 to 6, so both the hull and the guns end 9 below the
            // baseline.
            dealer.OnAmmoHitShip(new ShipAmmoParams(InteractableObjectID.RoundShot, _war.Ship, 3f, true), HullTarget(patrol.Npc, ShipTargetTagsID.Guns));
            Assert.Equal(hull - 9f, patrol.Hull.ValueFLOAT.Value, 3);
            // A critical grapeshot hit on the hull box leaves the hull unchanged.
            dealer.OnAmmoHitShip(new ShipAmmoParams(InteractableObjectID.GrapeShot, _war.Ship, 3f, true), HullTarget(patrol.Npc));
            Assert.Equal(hull - 9f, patrol.Hull.ValueFLOAT.Value, 3);
            // The sails' box takes it on the sails; chain shot only on the hull, as the game's damage dealer counts it.
            dealer.OnAmmoHitShip(new ShipAmmoParams(InteractableObjectID.RoundShot, _war.Ship, 2f, false), HullTarget(patrol.Npc, ShipTargetTagsID.Sails));
            dealer.OnAmmoHitShip(new ShipAmmoParams(InteractableObjectID.ChainShot, _war.Ship, 1f, false), HullTarget(patrol.Npc, ShipTargetTagsID.Sails));
            // The round shot takes 2 off the hull and the sails, and the chain shot takes 1 off
            // the hull only: hull -12, sails at 98, guns still -9.
            Assert.Equal((hull - 12f, 98f, guns - 9f), (patrol.Hull.ValueFLOAT.Value, enemy.GetStat(StatID.Sailing).ValueFLOAT.Value, enemy.GetStat(StatID.ShipGuns).ValueFLOAT.Value));

            // Player damage totals: hull 3 + 6 + 2 + 1 = 12, guns 3 + 6 = 9, sails 2, four hits,
            // one of them critical.
            CombatStatistics statistics = _war.Combat.GetCombatStatisticsShooter(patrol.Npc);
            Assert.Equal(12f, statistics.DamageDealt_Hull, 3);
            Assert.Equal(9f, statistics.DamageDealt_Guns, 3);
            Assert.Equal(2f, statistics.DamageDealt_Sails, 3);
            Assert.Equal(4, statistics.HitsCount);
            Assert.Equal(1, statistics.HitsCriticalCount);

            // The damage dealt shows over the enemy ship a moment later.
            _war.Do("wait 10");
            Assert.Contains("WorldEventText: -12 hull", _war.Screen());
            Assert.Contains("WorldEventText: -9 guns hp", _war.Screen());

            // The Empire's Fury, a tier up, makes the enemy's shots hit harder.
            var fury = Object.FindObjectOfType<EmpiresFury>();
            // Adding 50 fury moves the fury up to tier 1.
            fury.AddFury(50);
            Assert.Equal(1, fury.CurrentTierModified);
            float playerHull = _war.Hull.ValueFLOAT.Value;
            dealer.OnAmmoHitShip(new ShipAmmoParams(InteractableObjectID.RoundShot, patrol.Npc, 10f, false), HullTarget(_war.Ship));
            // At tier 1 an enemy shot of 10 takes 10.5 off the player's hull.
            Assert.Equal(playerHull - 10.5f, _war.Hull.ValueFLOAT.Value, 3);

            // The hit that sinks the enemy counts in the post-battle statistics, shown as it sinks.
            dealer.OnAmmoHitShip(new ShipAmmoParams(InteractableObjectID.RoundShot, _war.Ship, 50f, false), HullTarget(patrol.Npc));
            Assert.False(patrol.InBattle);
            Assert.Equal("62", _war.Text("PlayerDealtDamage_Hull"));
            // Closes the post-battle window so that the next test starts out of battle.
            _war.Do("click PostCombatOkayButton");
            Assert.Empty(_war.Problems);
        }

        [Fact]
        public void TheEnemyChoosesItsAmmoAndTargetTakesOrdersAndItsGunsHitThePlayersHull()
        {
            using Patrol patrol = _war.Patrol(300f, 90f);
            Assert.True(_war.Until(() => patrol.InBattle, 60), "No battle");
            var cannons = patrol.Npc.Get<ShipCannons>();
            // The enemy's cannons target the player's ship.
            Assert.Same(_war.Ship, cannons.TargetRefs.Value);
            // Round shot for the hull or the guns, chain shot for the sails.
            Assert.Contains((cannons.ChosenAmmoType.Value, cannons.TargetSystemToAttack.Value), new[]
            {
                (InteractableObjectID.RoundShot, StatID.ShipHull), (InteractableObjectID.RoundShot, StatID.ShipGuns),
                (InteractableObjectID.ChainShot, StatID.Sailing),
            });

            float hull = _war.Hull.ValueFLOAT.Value;
            // Waits up to 600 for an enemy hit on the player's hull.
            Assert.True(_war.Until(() => _war.Hull.ValueFLOAT.Value < hull, 600), "The enemy's guns did not hit");
            Assert.True(_war.Until(() => patrol.Npc.Get<CombatOrders>().CurrentCombatOrder.Value != null, 200), "The enemy took no order");
            Assert.Empty(_war.Problems);
        }

        [Fact]
        public void TheBattleStartsWithTheManoeuvreAndTheSharedCooldownHoldsTheNextOrderBack()
        {
            using Patrol patrol = _war.Patrol(300f, 90f);
            Assert.True(_war.Until(() => patrol.InBattle, 60), "No battle");
            var orders = _war.Ship.Get<CombatOrders>().CombatOrdersDictionary;
            ShipSails sails = _war.Ship.Get<ShipSails>();
            Rudder rudder = _war.Ship.Get<PlayerRudder>();

            // The manoeuvre: more speed and a quicker turn.
            Assert.True(orders[CombatOrderID.Maneuver].IsActive.Value);
            // Both the speed bonus and the turn-speed factor are 3 while the manoeuvre is active.
            Assert.Equal(3f, sails.ShipSpeedBonusFromManeuver);
            Assert.Equal(3f, rudder.ShipTurnSpeedBonusFactor_FromOrder);

            // `CombatOrder_1` is the gunners' order; clicked during the shared cooldown it does
            // nothing, and the manoeuvre stays active.
            _war.Do("click CombatOrder_1");
            Assert.False(orders[CombatOrderID.ShootaBoyz].IsActive.Value);
            Assert.True(orders[CombatOrderID.Maneuver].IsActive.Value);

            // After the cooldown the gunners' order replaces it: faster reloading, worse aim.
            Assert.True(_war.Until(() => !orders[CombatOrderID.ShootaBoyz].OnCooldown.Value, 200), "The cooldown did not end");
            _war.Do("click CombatOrder_1");
            Assert.True(orders[CombatOrderID.ShootaBoyz].IsActive.Value);
            Assert.False(orders[CombatOrderID.Maneuver].IsActive.Value);
            // The order that was replaced goes on cooldown, and its speed bonus drops to 0.
            Assert.True(orders[CombatOrderID.Maneuver].OnCooldown.Value);
            Assert.Equal(0f, sails.ShipSpeedBonusFromManeuver);
            var fastReloading = Object.FindObjectOfType<CaptainSkillsHolder>().CaptainSkills.Find(s => s is BetterOrder_FastReloading) as BetterOrder_FastReloading;
            // The gunners' order applies the captain skill's accuracy debuff to the player's
            // cannons.
            Assert.Equal(fastReloading.AccuracyDebuff, _war.Cannons.AdditionalAccuracyModifier);
            Assert.Empty(_war.Problems);
        }

        [Fact]
        public void BWithinRangeFillsTheBoardingDataAndTheBoardingEncounterTakesTheShip()
        {
            using Patrol patrol = _war.Patrol(80f, 90f);
            Assert.True(_war.Until(() => _war.Cannons.TargetRefs.Value == patrol.Npc, 60), "The view to starboard did not take the enemy as target");
            _war.Do("key B");
            BoardingData boarding = CombatHandler.CurrentBoardingData;
            Assert.Same(patrol.Npc, boarding.Enemy);
            Assert.InRange(boarding.Distance, 0, 99);
            // The boarding data records enemy type 1 and the enemy's current normalized hull.
            Assert.Equal(1, boarding.EnemyType);
            Assert.Equal(patrol.Hull.ValueNormalized.Value, boarding.EnemyHullNormalized);
            // No grapeshot is loaded in the player's cannons.
            Assert.False(boarding.HasGrapeshotInCannons);

            // The boarding encounter plays on the ink events' screen; its end takes the ship, and the battle ends with its loot.
            Assert.Equal(GameModeID.Ink, GameMode.Me.GameModeID);
            Assert.Equal("Boarding", _war.Text("InkHeader"));
            _war.Do("click InkChoice_0", "wait 5");
            // The first choice ends the encounter with the enemy's hull at 0, which ends the
            // battle.
            Assert.Equal(0f, patrol.Hull.ValueFLOAT.Value);
            Assert.False(patrol.InBattle);
            Assert.Equal("Okay", _war.Text("PostCombatOkayButtonLabel"));
            // Closing the post-battle window returns the game to sailing.
            _war.Do("click PostCombatOkayButton", "wait 5");
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            Assert.Empty(_war.Problems);
        }
    }
}
