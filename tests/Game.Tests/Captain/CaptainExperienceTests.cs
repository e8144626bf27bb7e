using System.Linq;
using CaptainSkills;
using Game.Tests.Start;
using Ship;
using Xunit;

namespace Game.Tests.Captain
{
    public class CaptainExperienceTests
    {
        [Fact]
        public void TheFirstQuestDoneGivesALevelWhoseSkillPointTheTreeSpendsOnANeighbourOfATakenSkill()
        {
            using var game = new HostGame(2);
            game.Do("click IntroSkipAll");
            var ship = HostGame.Find<PlayerShipRefs>();
            var exp = ship.Get<CaptainExp.CaptainExp>();
            var skills = HostGame.Find<CaptainSkillsHolder>();
            CaptainSkill perception = skills.CaptainSkills.First(s => s is Crew_Perception_Bonus);
            CaptainSkill hull = skills.CaptainSkills.First(s => s is Hull_Bonus);
            float turnSpeed = ship.Get<PlayerShipMotor>().TurnSpeed.Value;

            // No skill point yet: the skill is refused.
            skills.TryToReceiveSkill(perception);
            Assert.False(perception.ReceivedState.Value);

            // The tutorial's first quest gives 100 experience: a level and its skill point.
            game.Do("hover TutorialQuestBack");
            Assert.Equal((1, 0, 1), (exp.CurrentLevel.Value, exp.CurrentExp.Value, exp.SkillPointsAvailable.Value));

            // A skill far from the captain's first one is refused; the tree's button takes a neighbour, whose bonus turns the ship faster.
            skills.TryToReceiveSkill(hull);
            game.Do("key J", "click CaptainSkillsButton", "click Crew_Perception_BonusButton");
            Assert.False(hull.ReceivedState.Value);
            Assert.True(perception.ReceivedState.Value);
            Assert.Equal(0, exp.SkillPointsAvailable.Value);
            Assert.True(ship.Get<PlayerShipMotor>().TurnSpeed.Value > turnSpeed);
            Assert.Empty(game.Problems);
        }
    }
}
