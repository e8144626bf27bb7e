using System.Linq;
using Game.Tests.Crew;
using POILoot;
using ShipResources;
using World;
using Xunit;

namespace Game.Tests.Cargo
{
    public class LootTests
    {
        // Under full sail and the helm to port, then again to port, the ship reaches the barrel that the seed (12345) set
        // afloat 1.4 km to the north, out past the floating origin's 2000 m; in its zone the marker's interact button clicks
        // the loot box, which goes, and one of the barrel's resources comes into the hold.
        [Fact]
        public void ABarrelReachedUnderSailPaysItsContentsIntoTheHold()
        {
            using var game = new SailingGame();
            var hold = game.Get<ShipResourcesHolder>();
            // Single fails if the seed ever sets afloat other than exactly one barrel.
            LootBox barrel = UnityEngine.Object.FindObjectsOfType<LootBox>().Single();

            game.Do("key W", "key W", "key W", "wait 100", "hold A 44", "wait 400", "hold A 54");
            // The distance must fall under 25 units within 1500 steps of the game, or the test
            // fails here.
            Assert.True(game.Until(() => UnityEngine.Vector3.Distance(game.Ship.EntityTransform.position, barrel.transform.position) < 25f, 1500));
            // The island's marker is on screen too, its button off out of its zone: the barrel's is the one on.
            UnityEngine.UI.Button interact = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Single(b => b.name == "InteractButton" && b.IsInteractable());
            // A snapshot taken just before the click, so only what the loot brings shows up as a
            // change.
            var before = hold.AvailableResources.ToDictionary(r => r.Key, r => r.Value.Amount.Value);
            // The button's grandparent is the barrel's marker, and its name makes the click path
            // unique.
            game.Do($"click {interact.transform.parent.parent.name}/InteractPanel/InteractButton");

            Assert.False(barrel.gameObject.activeSelf);
            var gained = hold.AvailableResources.Where(r => r.Value.Amount.Value != before[r.Key])
                .Select(r => (r.Key, r.Value.Amount.Value - before[r.Key])).ToList();
            // Exactly one resource may change. A second change would mean the click also took from
            // or added to another resource.
            var (kind, amount) = Assert.Single(gained);
            POILootResourceData inBarrel = UnityEngine.Object.FindObjectOfType<Data.Resourcer>().LootData.ResourcesInBarrel.Single(r => r.ResourceID == kind);
            // Both ends of the barrel's range are allowed.
            Assert.InRange(amount, inBarrel.AmountMinMax.x, inBarrel.AmountMinMax.y);
            Assert.Equal("", game.Problems);
        }
    }
}
