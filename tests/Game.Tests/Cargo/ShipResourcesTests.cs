using System.Linq;
using Game.Tests.Crew;
using Interactables;
using ShipResources;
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
            using var game = new SailingGame();
            var hold = game.Get<ShipResourcesHolder>();
            int food = hold.TotalFoodAmount.Value;
            float weight = hold.ResourcesWeight;

            hold.AddResource(InteractableObjectID.Meat, 10);
            Assert.Equal(food + 10, hold.TotalFoodAmount.Value);
            Assert.Equal(weight + 10 * hold.AvailableResources[InteractableObjectID.Meat].ResourceOptions.Weight, hold.ResourcesWeight);
            int rum = hold.GetAmountOfResource(InteractableObjectID.Rum);
            Assert.Equal(rum, hold.TakeResource(InteractableObjectID.Rum, rum + 3));
            Assert.Equal(0, hold.TakeResource(InteractableObjectID.Rum, 1));
            InteractableObjectID none = hold.AvailableResources.First(r => r.Value.Amount.Value == 0).Key;
            Assert.Equal(0, hold.TakeResource(none, 1));

            game.Do("key I", "click FilterFoodButton");
            var names = game.Screen().Where(l => l.StartsWith("ResourceName: ")).Select(l => l.Substring(14)).OrderBy(n => n);
            Assert.Equal(hold.AvailableResources.Where(r => r.Value.Amount.Value > 0 && r.Value.ResourceOptions.Tags.Contains(ResourceTags.Food))
                .Select(r => r.Key.ToString()).OrderBy(n => n), names);
            Assert.Contains($"ResourceAmount: {hold.GetAmountOfResource(InteractableObjectID.Meat)}", game.Screen());
            string Capacity() => $"CapacityText: {(int)System.Math.Ceiling(hold.ResourcesWeight / 100)}/{hold.Capacity.Value / 100}";
            Assert.Contains(Capacity(), game.Screen());
            // The capacity follows each load as it comes aboard or goes.
            hold.AddResource(InteractableObjectID.Meat, 150);
            Assert.Contains(Capacity(), game.Screen());
            hold.TakeResource(InteractableObjectID.Meat, 150);
            Assert.Contains(Capacity(), game.Screen());
            Assert.Contains($"GoldAmount: {hold.GetAmountOfResource(InteractableObjectID.Gold)}", game.Screen());
            Assert.Equal("", game.Problems);
        }
    }
}
