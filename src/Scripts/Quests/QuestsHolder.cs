/*
 * Tracks the scenario quests: it rebuilds every known quest from saved IDs and goal progress, then
 * marks the saved active ones as current. It listens for each quest's completion and moves
 * completed quests out of the active list, activating their follow-ups. On each completion it
 * raises events, checks whether every quest is done, and republishes the first unfinished quest.
 * Init must run first, because it supplies the save data and resources every other path relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Quests
{
    public class QuestsHolder : MonoBehaviour
    {
        #region Subscriptions
        public event Action OnAllScenarioQuestsCompleted = () => { };

        public event Action<Quest> OnScenarioQuestAdded = (Quest a) => { };
        public event Action<Quest> OnSideQuestAdded = (Quest a) => { };

        /// <summary>
        /// Known quests, including follow-ups reached recursively, are all created before the
        /// active IDs are resolved. Activation searches AllScenarioQuests, so reversing the loops
        /// would log not-found errors. IsInitialized becomes true only after the current quest is
        /// published.
        /// </summary>
        public void Init(CommonPlayerData commonPlayerData, Resourcer resourcer)
        {
            _resourcer = resourcer;
            _commonPlayerData = commonPlayerData;

            //подготовим все квесты которые уже выдались, и начальные, и те, которые уже выполнены
            for (int i = 0; i < _commonPlayerData.QuestsScenarioIDs.Value.Length; i++)
            {
                TryAddScenarioQuest((QuestScenarioID)_commonPlayerData.QuestsScenarioIDs.Value[i]);
            }

            //загрузим те которые текущие
            for (int i = 0; i < _commonPlayerData.QuestScenariosActiveIDs.Value.Length; i++)
            {
                AddScenarioQuestToCurrent((QuestScenarioID)_commonPlayerData.QuestScenariosActiveIDs.Value[i]);
            }

            UpdateCurrentFirstQuestScenario();

            IsInitialized = true;
        }

        /// <summary>
        /// The quest is added to AllScenarioQuests before its follow-ups are visited, so the
        /// presence check at the top stops cycles in the follow-up lists. A quest whose parameters
        /// are missing is skipped, and follow-ups reachable only through it are never created.
        /// </summary>
        private void TryAddScenarioQuest(QuestScenarioID questScenarioID)
        {
            //если квест уже есть, ничего не делаем
            if (GetScenarioQuest(questScenarioID) != null)
            {
                return;
            }

            QuestScenario quest = CreateScenarioQuest(questScenarioID);

            if (quest == null)
            {
                return;
            }

            // Quests absent from the save start with zero goal iterations.
            ushort goalIterations = GetGoalIterationsFromSave(
                (ushort)quest.QuestParamsScenario.QuestID,
                _commonPlayerData.QuestsScenarioIDs.Value,
                _commonPlayerData.QuestsScenarioGoalIterations.Value);

            quest.GoalIterations.Value = goalIterations;

            //подпишемся на событие выполнения квеста
            quest.OnQuestComplete += QuestCompleted;

            if (!AllScenarioQuests.Contains(quest))
            {
                AllScenarioQuests.Add(quest);

                // Here the added event fires only for quests already complete; active quests raise
                // it when they are put on the current list.
                if (quest.IsComplete)
                {
                    OnScenarioQuestAdded(quest);
                }
            }

            foreach (QuestScenarioID questScenarioIDToAdd in quest.QuestParamsScenario.NewScenarioQuestsOnComplete)
            {
                TryAddScenarioQuest(questScenarioIDToAdd);
            }
        }

        /// <summary>
        /// No existence check is made on the active list, so activating the same ID twice adds it
        /// twice.
        /// </summary>
        private void AddScenarioQuestToCurrent(QuestScenarioID questScenarioID)
        {
            QuestScenario questScenario = AllScenarioQuests.Find(
                    (QuestScenario t) => t.QuestParamsScenario.QuestID == questScenarioID);

            if (questScenario == null)
            {
                Debug.LogError($"{questScenarioID} not found");
                return;
            }

            ActivatedScenarioQuests.Add(questScenario);
            OnScenarioQuestAdded(questScenario);
        }

        /// <summary>
        /// The ID and iteration arrays are parallel. With IDs [5, 9] and iterations [2, 0], ID 5
        /// gives 2, and an absent ID such as 7 gives 0.
        /// </summary>
        private ushort GetGoalIterationsFromSave(
            ushort questID,
            ushort[] listIDs,
            ushort[] listGoalIterations)
        {
            int index = -1;
            for (int i = 0; i < listIDs.Length; i++)
            {
                if (listIDs[i] == questID)
                {
                    index = i;
                    break;
                }
            }
            if (index == -1)
            {
                return 0;
            }

            return listGoalIterations[index];
        }

        /// <summary>
        /// Removes the completion handler from every quest it was attached to in
        /// TryAddScenarioQuest.
        /// </summary>
        private void OnDisable()
        {
            foreach (QuestScenario quest in AllScenarioQuests)
            {
                quest.OnQuestComplete -= QuestCompleted;
            }
        }
        #endregion

        #region Publics
        public List<QuestScenario> ActivatedScenarioQuests { get; private set; } = new List<QuestScenario>();
        public List<QuestScenario> AllScenarioQuests { get; private set; } = new List<QuestScenario>();
        public ReactiveProperty<QuestScenario> CurrentFirstQuestScenario { get; private set; } = new ReactiveProperty<QuestScenario>();
        public List<QuestSide> AllSideQuests { get; private set; } = new List<QuestSide>();
        public event Action<Quest> OnQuestCompleted = (Quest a) => { };

        /// <summary>
        /// Returns null when the ID is not among the known quests.
        /// </summary>
        public QuestScenario GetScenarioQuest(QuestScenarioID id)
        {
            return AllScenarioQuests.Find((QuestScenario t) => t.QuestParamsScenario.QuestID == id);
        }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Searches all known quests, not just active ones. It returns true whenever the quest
        /// exists, whether or not the iteration completes it.
        /// </summary>
        public bool IterateScenarioQuestGoal(QuestScenarioID questScenarioID)
        {
            Quest questToIterate = AllScenarioQuests.Find(
                (QuestScenario t) => t.QuestParamsScenario.QuestID == questScenarioID);

            if (questToIterate != null)
            {
                questToIterate.IterateGoal();
                return true;
            }

            return false;
        }
        #endregion

        #region Privates
        private Resourcer _resourcer;
        private CommonPlayerData _commonPlayerData;

        /// <summary>
        /// Completions from quests not on the active list are logged and ignored. Follow-up
        /// activation depends on the follow-ups having been created earlier by TryAddScenarioQuest.
        /// The completion check runs before the current quest is republished, so a finish quest it
        /// adds can become current in the same pass.
        /// </summary>
        private void QuestCompleted(Quest quest)
        {
            if (!ActivatedScenarioQuests.Contains<Quest>(quest))
            {
                Debug.LogError("Wut?");
                return;
            }

            if (quest is QuestScenario questScenario)
            {
                ActivatedScenarioQuests.Remove(questScenario);

                //добавим доп квесты, если квест был выполнен полностью
                foreach (QuestScenarioID questScenarioIDToAdd in questScenario.QuestParamsScenario.NewScenarioQuestsOnComplete)
                {
                    AddScenarioQuestToCurrent(questScenarioIDToAdd);
                }
            }

            OnQuestCompleted(quest);

            CheckScenarioQuestsCompletion();
            UpdateCurrentFirstQuestScenario();
        }

        /// <summary>
        /// Picks the first unfinished quest in insertion order, which is save order with follow-ups
        /// added depth-first. If every quest is complete, the previous value is kept instead of
        /// null.
        /// </summary>
        private void UpdateCurrentFirstQuestScenario()
        {
            QuestScenario questScenario = AllScenarioQuests.Find((QuestScenario t) => t.IsComplete == false);

            if (questScenario != null)
                CurrentFirstQuestScenario.Value = questScenario;
        }

        /// <summary>
        /// Every known quest except the finish quest must be complete; an empty list also passes.
        /// While that holds, each later call raises the event again and appends the finish quest to
        /// the active list again. TryAddScenarioQuest returns early once the finish quest exists.
        /// </summary>
        private void CheckScenarioQuestsCompletion()
        {
            bool complete = true;

            foreach (QuestScenario quest in AllScenarioQuests)
            {
                if (!quest.IsComplete
                    && quest.QuestParamsScenario.QuestID != QuestScenarioID._FinishQuestDONTTOUCH)
                {
                    complete = false;
                    break;
                }
            }

            if (complete)
            {
                OnAllScenarioQuestsCompleted();

                TryAddScenarioQuest(QuestScenarioID._FinishQuestDONTTOUCH);
                AddScenarioQuestToCurrent(QuestScenarioID._FinishQuestDONTTOUCH);
            }
        }

        /// <summary>
        /// Returns null when no parameters match the ID, and also when CreateQuest yields something
        /// other than a QuestScenario.
        /// </summary>
        private QuestScenario CreateScenarioQuest(QuestScenarioID questScenarioID)
        {
            QuestParams_Scenario questParams = _resourcer.QuestsData.ScenarioQuests.Find((QuestParams_Scenario t) => t.QuestID == questScenarioID);

            if (questParams == null)
            {
                Debug.Log($"No questParams {questScenarioID} found in collection");
                return null;
            }

            return questParams.CreateQuest() as QuestScenario;
        }
        #endregion
    }
}
