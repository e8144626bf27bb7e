using System.Linq;
using Game.Tests.Start;
using Interactables;
using Xunit;

namespace Game.Tests.Cargo
{
    public class ShipResourcesTests
    {
        // The hold adds and takes resources with their weight and keeps the food total; asked for more than it has it gives
        // what there is, and of what it has none it gives nothing. Its window lists what it holds, by tag, with the capacity.
        [Fact]
        public void TheHoldAddsAndTakesResourcesWithTheirWeight_AndItsWindowListsThemByTag()
        {
            using var game = new NewGame();
            var hold = game.Hold;
            int food = hold.TotalFoodAmount.Value;
            float weight = hold.ResourcesWeight;

            hold.AddResource(InteractableObjectID.Meat, 10);
            Assert.Equal(food + 10, hold.TotalFoodAmount.Value);
            Assert.Equal(weight + 10 * hold.AvailableResources[InteractableObjectID.Meat].ResourceOptions.Weight, hold.ResourcesWeight);
            Assert.Equal(5, hold.TakeResource(InteractableObjectID.Rum, 8));
            Assert.Equal(0, hold.TakeResource(InteractableObjectID.Rum, 1));
            Assert.Equal(0, hold.TakeResource(InteractableObjectID.Axe, 1));

            game.Player.Do("key I");
            game.Player.Do("click FilterFoodButton");
            var names = game.Screen().Where(l => l.StartsWith("ResourceName: ")).Select(l => l.Substring(14)).ToList();
            Assert.Equal(new[] { "Biscuit", "Meat", "Fish", "Water" }.OrderBy(n => n), names.OrderBy(n => n));
            Assert.Contains($"ResourceAmount: {hold.GetAmountOfResource(InteractableObjectID.Meat)}", game.Screen());
            Assert.Contains($"CapacityText: {(int)System.Math.Ceiling(hold.ResourcesWeight / 100)}/{hold.Capacity.Value / 100}", game.Screen());
            Assert.Contains("GoldAmount: 100", game.Screen());
            Assert.True(game.Problems.Count == 0, string.Join("\n", game.Problems));
        }
    }
}
