using System.Linq;
using Combat.Naval;
using Game;
using Interactables;
using Sailors;
using Workplaces;
using Ship;
using ShipResources;
using Stats;
using Xunit;

namespace Game.Tests.NavalCombat
{
    /// <summary>
    /// This test ends the game, so its fixture is a separate AtWar from the other combat tests'.
    /// </summary>
    [Collection(LastBattleCollection.Name)]
    public class BattleEndTests
    {
        private readonly AtWar _war;

        public BattleEndTests(AtWar war)
        {
            _war = war;
            // xUnit builds a new instance for each test, so Ready runs before every test.
            war.Ready();
        }

        [Fact]
        public void TheSunkEnemyIsLootedItsSailorsArePickedFromTheWaterOkayReturnsToSailingAndTheHullAtZeroEndsTheGame()
        {
            using Patrol patrol = _war.Patrol(300f, 90f);
            // This is the first starboard gun, the one manned by the gunner moved in AtWar.
            Workplaces.Cannon gun = _war.Cannons.RightCannonBattery.ShipCannons[0].CannonWorkplace;
            Assert.True(_war.Until(() => _war.Cannons.TargetRefs.Value == patrol.Npc, 60), "The view to starboard did not take the enemy as target");
            // As a boarding encounter leaves it: two of the enemy's sailors go into the water when the ship sinks.
            CombatHandler.CurrentBoardingData.EnemySailorsLeftAfterBoarding = 2;
            ShipResourcesHolder hold = _war.Ship.Get<ShipResourcesHolder>();
            // The amounts in the hold before the battle are kept here, to check the loot against
            // them.
            var aboard = new[] { InteractableObjectID.Gold, InteractableObjectID.Rum, InteractableObjectID.Plank, InteractableObjectID.ChainShot }
                .ToDictionary(id => id.ToString(), id => hold.GetAmountOfResource(id));
            int crew = _war.Ship.Get<WorkersRegistry>().AliveWorkers.Count;
            // At most four shots are fired, stopping once the hull reaches zero. Each shot waits
            // for loading and then for the hit.
            for (int shot = 0; shot < 4 && patrol.Hull.ValueFLOAT.Value > 0f; shot++)
            {
                Assert.True(_war.Until(() => gun.ReadyToShoot.Value, 300), "The gunner did not load");
                float hull = patrol.Hull.ValueFLOAT.Value;
                _war.Do("key F");
                Assert.True(_war.Until(() => patrol.Hull.ValueFLOAT.Value < hull, 120), "The shot did not hit");
            }

            // Sunk: the battle is over, the post-battle screen shows the statistics, the loot taken and the sailors in the water.
            Assert.Equal(0f, patrol.Hull.ValueFLOAT.Value);
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            Assert.StartsWith("3/", _war.Text("PlayerAccuracy"));
            // The loot: 60 % of the kinds left in the patrol's hold, each added to the ship's hold.
            var loot = UnityEngine.Object.FindObjectsOfType<GUILootEntry>()
                .Select(e => (Name: e.GetComponentInChildren<Tooltip>().TooltipData.Header, Amount: int.Parse(e.GetComponentInChildren<TMPro.TMP_Text>().text)))
                .ToList();
            ShipResourcesHolder wreck = patrol.Npc.Get<ShipResourcesHolder>();
            int kinds = wreck.AvailableResources.Values.Count(r => r.Amount.Value > 0);
            // The cast truncates: 5 kinds give 3 entries, and 4 kinds give (int)2.4 = 2.
            Assert.Equal((int)(kinds * 0.6f), loot.Count);
            // Only kinds recorded before the battle are compared.
            foreach (var (name, amount) in loot.Where(l => aboard.ContainsKey(l.Name)))
                Assert.Equal(aboard[name] + amount, hold.GetAmountOfResource((InteractableObjectID)System.Enum.Parse(typeof(InteractableObjectID), name)));
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<GUISailorInteractablePostCombat>().Length);

            // Taken aboard, the two join the crew; Okay removes the wreck, and the sails answer W and S again.
            _war.Do("click AllToShipButton", "click PostCombatOkayButton");
            Assert.Equal(crew + 2, _war.Ship.Get<WorkersRegistry>().AliveWorkers.Count);
            // A destroyed Unity object equals null only through Unity's ==, so the check is
            // written this way rather than with Assert.Null.
            Assert.True(patrol.Npc == null, "The wreck is still there");
            _war.Do("key W", "wait 30");
            Assert.Equal(SailsRaisedStateID.First, _war.Ship.Get<ShipSails>().CurrentSailsRaisedStateID.Value);
            Assert.True(_war.Ship.Get<ShipMotor>().CurrentShipSpeed > 0.5f);
            _war.Do("key S", "wait 30");
            Assert.Equal(SailsRaisedStateID.None, _war.Ship.Get<ShipSails>().CurrentSailsRaisedStateID.Value);

            // The ship's own hull at zero ends the game.
            _war.Ship.Get<PlayerShipStatsModifier>().ModifyHull(-_war.Hull.MaxValue);
            // Taking the hull's maximum brings any hull to zero.
            Assert.Equal(GameModeID.EndGameScreen, GameMode.Me.GameModeID);
            Assert.True(_war.Until(() => _war.Text("ScoreHeader") == "Defeat", 300), "No defeat screen");
            Assert.Equal("Your ship sank in the Pale Islands.", _war.Text("ScoreDescription"));
            Assert.Empty(_war.Problems);
        }
    }
}
