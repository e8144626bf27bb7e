using System.Linq;
using Game.Tests.Start;
using Quests;
using UITutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests.Quests
{
    public class TutorialTests
    {
        [Fact]
        public void ThePlayersActionsStepTheTutorialOnAndTheJournalAndThePointersFollowIt()
        {
            // Scenario 2 is the tutorial.
            using var game = new HostGame(2);
            game.Do("click IntroSkipAll");
            var quests = HostGame.Find<QuestsHolder>();
            GUITutorialPointer[] pointers = Object.FindObjectsOfType<GUITutorialPointer>();
            // First throws when no pointer belongs to the step.
            CanvasGroup Pointer(QuestScenarioID step) => pointers.First(p => p.TutorialStep == step).GetComponent<CanvasGroup>();
            // The parent's name tells active from completed entries; sorting makes the order of
            // the entries irrelevant.
            string[] Journal() => Object.FindObjectsOfType<GUIQuestEntry>().Select(e => $"{e.transform.parent.name}: {e.Quest.QuestParams.Name}")
                .OrderBy(e => e).ToArray();

            // The start quest is in the journal, and its pointer bounces.
            Assert.Equal(new[] { "ActiveQuestsContent: Your orders" }, Journal());
            Assert.Equal((1f, 0f), (Pointer(QuestScenarioID.TTR_HoverOver).alpha, Pointer(QuestScenarioID.TTR_OpenCrewView).alpha));

            // Hovering over the quest does it: the next one comes, its pointer shows, and the done step's pointer hides and stops.
            game.Do("hover TutorialQuestBack");
            Assert.Equal(QuestScenarioID.TTR_OpenCrewView, quests.CurrentFirstQuestScenario.Value.QuestParamsScenario.QuestID);
            Assert.Equal(new[] { "ActiveQuestsContent: The crew", "CompletedQuestsContent: Your orders" }, Journal());
            Assert.Equal((0f, 1f), (Pointer(QuestScenarioID.TTR_HoverOver).alpha, Pointer(QuestScenarioID.TTR_OpenCrewView).alpha));
            Vector3 stopped = Pointer(QuestScenarioID.TTR_HoverOver).transform.localPosition;
            // A pointer still bouncing would have moved in five frames.
            global::Start.Player.Frames(5);
            Assert.Equal(stopped, Pointer(QuestScenarioID.TTR_HoverOver).transform.localPosition);

            // Opening the crew, closing it and opening the captain's journal do the next two.
            game.Do("key C", "key C", "key J");
            Assert.Equal(QuestScenarioID.TTR_SpendSkillPoint, quests.CurrentFirstQuestScenario.Value.QuestParamsScenario.QuestID);
            Assert.Empty(game.Problems);
        }
    }
}
