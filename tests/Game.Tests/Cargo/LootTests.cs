using System.Linq;
using Game.Tests.Start;
using Interactables;
using POILoot;
using World;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Cargo
{
    public class LootTests
    {
        // Under full sail the ship reaches the barrel that floats ahead; in its zone the marker's interact button clicks the
        // loot box, which goes, and one of the barrel's resources comes into the hold.
        [Fact]
        public void ABarrelReachedUnderSailPaysItsContentsIntoTheHold()
        {
            using var game = new NewGame();
            LootBox barrel = UnityEngine.Object.FindObjectsOfType<LootBox>().Single();
            var before = game.Hold.AvailableResources.ToDictionary(r => r.Key, r => r.Value.Amount.Value);

            foreach (string line in new[] { "click SpeedX3Button", "key W", "key W", "key W" })
                game.Player.Do(line);
            for (int frame = 0; frame < 1500 && !game.Screen().Contains("InteractButtonText: Interact"); frame += 10)
                Host.Player.Frames(10);
            game.Player.Do("click InteractButton");

            Assert.False(barrel.gameObject.activeSelf);
            var gained = game.Hold.AvailableResources.Where(r => r.Value.Amount.Value != before[r.Key])
                .Select(r => (r.Key, r.Value.Amount.Value - before[r.Key])).ToList();
            var (kind, amount) = Assert.Single(gained);
            POILootResourceData inBarrel = UnityEngine.Object.FindObjectOfType<Data.Resourcer>().LootData.ResourcesInBarrel.Single(r => r.ResourceID == kind);
            Assert.InRange(amount, inBarrel.AmountMinMax.x, inBarrel.AmountMinMax.y);
            Assert.True(game.Problems.Count == 0, string.Join("\n", game.Problems));
        }
    }
}
