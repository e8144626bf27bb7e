using Empire;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Empire
{
    public class EmpiresFuryTests
    {
        [Fact]
        public void FuryRisesThroughTheThreeLevelsOfEachTierAndStopsAtTheLastTiersTop()
        {
            var fury = new GameObject("EmpiresFury").AddComponent<EmpiresFury>()
                .Set("_numberOfLevelsInTier", 3).Set("_levelStepsInTiers", new ushort[] { 10, 20, 40, 80 });
            try
            {
                int levelsUp = 0;
                fury.OnLevelIncreased += () => levelsUp++;
                fury.Init(5);

                // As an encounter adds it: 12 points make the first level; 30 make the tier's three, the next tier.
                fury.AddFury(7);
                Assert.Equal((1, 0, 1), (fury.CurrentLevel.Value, fury.CurrentTier.Value, levelsUp));
                fury.AddFury(18);
                Assert.Equal((0, 1, 3), (fury.CurrentLevel.Value, fury.CurrentTier.Value, levelsUp));
                // The bar of the new tier's first level starts empty.
                Assert.Equal(0f, fury.CurrentPointsForLevelNormalized.Value);

                // The most there is: 3 levels of 10, 20, 40 and 80 points; the fourth tier is the last.
                fury.AddFury(1000);
                fury.AddFury(5);
                Assert.Equal((450, 3, 3, 12), (fury.CurrentPoints.Value, fury.CurrentLevel.Value, fury.CurrentTier.Value, levelsUp));
                Assert.Equal(1f, fury.CurrentPointsForLevelNormalized.Value);
            }
            finally
            {
                Object.Destroy(fury.gameObject);
                EngineLoop.Frame();
            }
        }
    }
}
