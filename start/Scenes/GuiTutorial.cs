/*
 * Places a "<- here" pointer beside the element each tutorial step asks for. It finds that element
 * by name under _root, so it must run after those elements exist.
 */
using System.Linq;
using Quests;
using UITutorial;
using UnityEngine;

namespace Start
{
    // The tutorial's pointers: one beside what each step asks the player to use, bouncing while the step is on.
    internal sealed partial class GuiBuilder
    {
        private void BuildTutorialPointers()
        {
            Pointer(QuestScenarioID.TTR_HoverOver, "TutorialQuestContent");
            Pointer(QuestScenarioID.TTR_OpenCrewView, "OpenCrewButton");
            Pointer(QuestScenarioID.TTR_OpenCaptainUi, "CaptainJournalButton");
            Pointer(QuestScenarioID.TTR_SpendSkillPoint, "CaptainSkillsButton");
        }

        private void Pointer(QuestScenarioID step, string beside)
        {
            // The true argument includes inactive objects, so buttons inside windows that are not
            // active are still found. First takes the first match and throws
            // InvalidOperationException when no object has the name.
            Transform parent = _root.GetComponentsInChildren<Transform>(true).First(t => t.name == beside);
            GameObject pointer = Build.Ui("TutorialPointer", parent);
            Build.Text("TutorialPointerArrow", pointer.transform, "<- here");
            pointer.AddComponent<GUITutorialPointer>().Set("_tutorialStep", step).Set("_rect", (RectTransform)pointer.transform)
                .Set("_canvasGroup", pointer.AddComponent<CanvasGroup>());
        }
    }
}
