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
            // Read before any skill is taken, so the last check sees only the neighbour's bonus.
            float turnSpeed = ship.Get<PlayerShipMotor>().TurnSpeed.Value;

            // No skill point yet: the skill is refused.
            skills.TryToReceiveSkill(perception);
            Assert.False(perception.ReceivedState.Value);

            // The tutorial's first quest gives 100 experience: a level and its skill point.
            game.Do("hover TutorialQuestBack");
            // The tuple is (level, experience, skill points). Experience back at 0 means the 100
            // points went fully into the level and none carried over.
            Assert.Equal((1, 0, 1), (exp.CurrentLevel.Value, exp.CurrentExp.Value, exp.SkillPointsAvailable.Value));

            // A skill far from the captain's first one is refused; the tree's button takes a neighbour, whose bonus turns the ship faster.
            skills.TryToReceiveSkill(hull);
            // Hull is tried while the skill point is still unspent. Its refusal therefore comes
            // from its place in the tree, not from a lack of points.
            game.Do("key J", "click CaptainSkillsButton", "click Crew_Perception_BonusButton");
            Assert.False(hull.ReceivedState.Value);
            Assert.True(perception.ReceivedState.Value);
            // The one point went to perception, so nothing is left for another skill.
            Assert.Equal(0, exp.SkillPointsAvailable.Value);
            Assert.True(ship.Get<PlayerShipMotor>().TurnSpeed.Value > turnSpeed);
            Assert.Empty(game.Problems);
        }

        [Fact]
        public void TheCaptainsSpeedSkillAndARiggersSpecializationRaiseTheShipsSpeedAtOnce()
        {
            using var game = new HostGame(2);
            game.Do("click IntroSkipAll", "hover TutorialQuestBack");
            var sails = HostGame.Find<PlayerShipRefs>().Get<PlayerShipSails>();
            // Read after the quest's level, so both checks below measure only the skill and the
            // specialization.
            float speed = sails.MaxSpeedBonusFromSkills;

            // The skill's bonus reaches the ship's speed with no change among the riggers.
            game.Do("key J", "click CaptainSkillsButton", "click Ship_Speed_BoostButton");
            // Compared to 3 decimal places, because the float sums need not match exactly.
            Assert.Equal(speed + 0.05f, sails.MaxSpeedBonusFromSkills, 3);

            // A rigger made a rigger by specialization, as his card does it, counts his fitness twice.
            var rigger = sails.RiggersWorkplace.WorkersAssigned.First(w => w.Value).Value.Sailor;
            rigger.SailorStats.ApplySpecializationID(Stats.SailorSpecializationID.Rigger);
            rigger.SailorAttributes.Recalculate();
            // Each point of fitness adds 0.01. For example, fitness 7 gives speed + 0.05 + 0.07.
            Assert.Equal(speed + 0.05f + rigger.SailorAttributes.Fitness.Value * 0.01f, sails.MaxSpeedBonusFromSkills, 3);
            Assert.Empty(game.Problems);
        }
    }
}
