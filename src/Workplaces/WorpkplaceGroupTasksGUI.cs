/*
 * Shows the group tasks of one workplace group as a list of entries, keeps each entry's
 * availability current, and runs the chosen group task by placing task requests on its linked
 * workplaces. Init builds one entry per group task that has task links, and indexes each entry's
 * workplaces, stat IDs and resource IDs. Changes to those values only mark entries as dirty, and
 * LateUpdate re-evaluates the dirty entries once per frame through CheckGroupTask. Choosing an
 * entry runs CancelGroupTask and then AddGroupTask, which spends the group's resources and tracks
 * request progress, while ClearCurrent resets that state. When every request completes,
 * OnTaskRequestIterate applies the stat effects and may start the same group task again.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using GameResources;
using Interactables;
using ShipResources;
using Sirenix.Utilities;
using Stats;
using Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;

namespace Workplaces
{
    public class WorkplaceGroupTasksListGUI : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup = default!;

        [SerializeField] private WorkplaceGroupTaskGUI _groupTaskPrefab = default!;
        [SerializeField] private RectTransform _groupTasksRoot = default!;

        /// <summary>
        /// Entry of the running group task; OnTaskRequestIterate copies it before ClearCurrent
        /// nulls it, so it can restart that entry.
        /// </summary>
        private WorkplaceGroupTaskGUI? _currentGroupTask;


        /// <summary>
        /// Index of this list among its sibling groups; it is passed to both callbacks and to
        /// OnGroupTaskProgress so listeners know which group changed.
        /// </summary>
        private int _groupIndex;

        private WorkplaceGroupTasks? _groupTasks;

        public WorkplaceGroupTasks? GroupTasks => _groupTasks;
        public List<WorkplaceGroupTaskGUI> GroupTasksEntries { get; private set; } = new List<WorkplaceGroupTaskGUI>();

        /// <summary>
        /// Keyed by entry index, which is the position in GroupTasksEntries. Each list holds one
        /// workplace per task link in link order, so [i][j] is the workplace for TasksLinks[j] of
        /// entry i. The same workplace can appear more than once.
        /// </summary>
        private  Dictionary<int, List<Workplace>> _workplacesByTasks = new Dictionary<int, List<Workplace>>();
        /// <summary>
        /// Stat IDs each entry affects; used to find which entries to re-check when a stat changes.
        /// </summary>
        private Dictionary<int, List<StatID>> _statsByTasks = new Dictionary<int, List<StatID>>();
        /// <summary>
        /// Resource IDs each entry depends on, each stored once per entry: the resources it spends
        /// plus the craft ingredients of its linked craft tasks.
        /// </summary>
        private Dictionary<int, List<InteractableObjectID>> _resourcesByTasks = new Dictionary<int, List<InteractableObjectID>>();

        /// <summary>
        /// Info panels indexed like GroupTasksEntries. The field stays null until AssignTasksInfos
        /// is called, and CheckGroupTask skips the problem flags while it is null.
        /// </summary>
        private WorkplaceGroupTaskInfo[]? _taskInfos;


        /// <summary>
        /// Null while no group task runs; ClearCurrent sets it back to null.
        /// </summary>
        public ReactiveProperty<WorkplaceGroupTaskParams?> CurrentGroupTaskParams { get; private set; } = new();
        public int CurrentGroupTaskIndex { get; private set; } = -1;

        /// <summary>
        /// Sends the group index and the blended total progress, which OnTotalProgress keeps
        /// between 0 and 1.
        /// </summary>
        public event Action<int, float> OnGroupTaskProgress = (a, b) => { };

        /// <summary>
        /// Entry indexes marked dirty by value changes. Duplicates are filtered when added, and
        /// LateUpdate drains the list.
        /// </summary>
        List<int> _groupTaskIDsToCheck = new List<int>();

        /// <summary>
        /// One request per atomic task that was needed and possible when the group task started;
        /// OnTaskRequestIterate removes the completed ones.
        /// </summary>
        private List<TaskRequest> _currentTaskRequests = new List<TaskRequest>();

        /// <summary>
        /// The real and fake progress lists run in parallel, with one slot per placed request at
        /// the same index in both.
        /// </summary>
        List<float> _currentTasksProgresses = new List<float>();
        List<float> _currentTasksProgresses_Fake = new List<float>();
        /// <summary>
        /// Subscriptions for the running group task. ClearCurrent disposes them so a finished or
        /// cancelled task stops writing progress or repeat counts.
        /// </summary>
        List<IDisposable> _currentTaskDisposables = new List<IDisposable>();
        List<IDisposable> _currentRequestTimesLeftDisposables = new List<IDisposable>();

        /// <summary>
        /// Mirrors the TimesLeft of the requests; 0 when nothing runs.
        /// </summary>
        public ReactiveProperty<int> CurrentTaskRepeatTimes
        {
            get;
            private set;
        } = new ReactiveProperty<int>(0);

        private Action<int> _onGroupTaskChanged = default!;
        private Action<int, bool> _onTaskHoverStateChanged = default!;
        private Action _onHoverStateChanged = default!;

        private Stats.ShipStats _shipStats = default!;
        private ShipResourcesHolder _shipResourcesHolder = default!;
        private TasksCollection _tasksCollection = default!;
        private ResourcesCollectionSO _resourcesCollection = default!;


        /// <summary>
        /// Static, so every list instance shares these values; -1 means nothing is hovered.
        /// </summary>
        public static int CurrentHoveredTaskIndex { get; private set; } = -1;
        public static int CurrentHoveredGroupIndex{ get; private set; } = -1;


        /// <summary>
        /// Does nothing if groupTasks is null, which leaves the list empty. All subscriptions made
        /// here are tied to this component's lifetime through AddTo(this).
        /// </summary>
        public void Init(int groupIndex, CaptainSkills.CaptainSkillsHolder captainSkillsHolder, WorkplacesRegistry workplacesRegistry, Stats.ShipStats shipStats, ShipResourcesHolder shipResourcesHolder, WorkplaceGroupTasks groupTasks, TasksCollection tasksCollection, ResourcesCollectionSO resourcesCollection,  Action<int> onGroupTaskChanged, Action onHoverStateChanged)
        {
            if (groupTasks == null)
                return;
            
            _groupIndex = groupIndex;
            _shipStats = shipStats;
            _shipResourcesHolder = shipResourcesHolder;
            _tasksCollection = tasksCollection;
            _resourcesCollection = resourcesCollection;

            _onGroupTaskChanged = onGroupTaskChanged;
            _onHoverStateChanged = onHoverStateChanged;

            _groupTasks = groupTasks;

            // Counts only the entries that are created, so dictionary keys match GroupTasksEntries
            // indexes. Example: params [A with no links, B, C] give B index 0 and C index 1.
            int groupTaskIndex = 0;
            for (int i = 0; i < groupTasks.WorkplaceGroupTaskParams.Count; i++)
            {
                var groupTaskParams = groupTasks.WorkplaceGroupTaskParams[i];
                if (groupTaskParams.TasksLinks == null || groupTaskParams.TasksLinks.Length == 0)
                    continue;

                var groupTaskPrefab = Instantiate(_groupTaskPrefab, _groupTasksRoot);

                groupTaskPrefab.Init(groupTaskIndex, groupTaskParams, OnTaskClick, OnTaskHoverStateChanged);

                GroupTasksEntries.Add(groupTaskPrefab);

                List<Workplace> currentGroupTasksWorkplaces = new List<Workplace>();

                foreach (var taskLink in groupTaskParams.TasksLinks)
                {
                    var workplace = workplacesRegistry.GetWorkplaceByID(taskLink.WorkplaceID);

                    currentGroupTasksWorkplaces.Add(workplace);
                }

                List<StatID> currentGroupTasksStats = new List<StatID>();

                foreach(var gtse in groupTaskParams.GroupTaskStatEffects)
                {
                    currentGroupTasksStats.Add(gtse.StatID);

                    // A change to any stat the entry affects marks every entry using that stat for
                    // re-check.
                    _shipStats.GetStat(gtse.StatID).ValueFLOAT.Subscribe(x => { OnStatValueChanged(gtse.StatID); }).AddTo(this);
                }

                _statsByTasks.Add(groupTaskIndex, currentGroupTasksStats);

                List<InteractableObjectID> currentGroupTasksResources = new List<InteractableObjectID>();

                foreach (var resourceSpend in groupTaskParams.ResourcesToSpend)
                {
                    // The Contains check keeps one subscription per resource ID even if the entry
                    // lists that resource twice.
                    if (!currentGroupTasksResources.Contains(resourceSpend.ResourceID))
                    {
                        currentGroupTasksResources.Add(resourceSpend.ResourceID);

                        _shipResourcesHolder.AvailableResources[resourceSpend.ResourceID].Amount.Subscribe(x => { OnResourceValueChanged(resourceSpend.ResourceID); }).AddTo(this);
                    }
                }

                // Adds craft ingredients. For each linked workplace, every task in its collection
                // that this entry also links is looked up, and if that task crafts, the
                // ingredients of the crafted resource are tracked as well.
                foreach (var workplace in currentGroupTasksWorkplaces)
                {
                    foreach (var taskID in workplace.WorkplaceParams.TasksCollection)
                    {
                        if (groupTaskParams.TasksLinks.Any(t => t.TaskID == taskID))
                        {
                            var tp = _tasksCollection.Tasks.Find(t => t.TaskID == taskID);
                            if (tp.Craft)
                            {
                                var craftRi = resourcesCollection.Resources.Find(t => t.InteractableObjectType == tp.ResourceCraftID);

                                for (int j = 0; j < craftRi.ResourceOptions.ResourcesForCraft.Count; j++)
                                {
                                    var ri = craftRi.ResourceOptions.ResourcesForCraft[j];

                                    if (!currentGroupTasksResources.Contains(ri.ResourceID))
                                    {
                                        currentGroupTasksResources.Add(ri.ResourceID);

                                        _shipResourcesHolder.AvailableResources[ri.ResourceID].Amount.Subscribe(x => { OnResourceValueChanged(ri.ResourceID); }).AddTo(this);
                                    }
                                }
                            }
                        }
                    }
                }

                _resourcesByTasks.Add(groupTaskIndex, currentGroupTasksResources);

                _workplacesByTasks.Add(groupTaskIndex, currentGroupTasksWorkplaces);

                groupTaskIndex++;
            }

            // Runs after every entry exists. For each workplace it watches the current task, every
            // worker slot and the current request.
            foreach (var wp in _workplacesByTasks)
            {
                foreach (var workplace in wp.Value)
                {
                    workplace.CurrentTask.Subscribe(x => { OnTaskOrWorkersCountChangedInWorkplace(workplace); }).AddTo(this);

                    foreach (var worker in workplace.WorkersAssigned)
                    {
                        worker.Subscribe(x => { OnTaskOrWorkersCountChangedInWorkplace(workplace); }).AddTo(this);
                    }

                    // Any change to a workplace's request, including its completion, lets
                    // OnTaskRequestIterate prune finished requests.
                    workplace.CurrentTaskRequest.Subscribe(x => { TestTaskRequest(x); }).AddTo(this);
                }
            }
        }


        /// <summary>
        /// Restores an entry by index; -1 means none. Setting the params first makes the cancel
        /// that follows refund that entry's ResourcesToSpend, and AddGroupTask then takes them
        /// again. The resources therefore end unchanged unless AddGroupTask places no request.
        /// </summary>
        public void LoadTaskIndex(short taskIndex)
        {
            if (taskIndex == -1)
                return;

            CurrentGroupTaskParams.Value = GroupTasksEntries[taskIndex].GroupTaskParams;
            OnTaskClick(GroupTasksEntries[taskIndex], true);
        }

        public void AssignTasksInfos(WorkplaceGroupTaskInfo[] taskInfos)
        {
            _taskInfos = taskInfos;
        }

        /// <summary>
        /// Marks every entry that uses the changed workplace for re-check. Then each entry flagged
        /// NeedCoolBSPerception is shown only when the changed workplace's first worker slot holds
        /// an Artisan with Perception of at least 4; an empty slot hides it.
        /// </summary>
        private void OnTaskOrWorkersCountChangedInWorkplace(Workplace workplaceWithChanges)
        {
            foreach(var task in _workplacesByTasks)
            {
                if(task.Value.Contains(workplaceWithChanges))
                {
                    if (task.Key < GroupTasksEntries.Count && !_groupTaskIDsToCheck.Contains(task.Key))
                        _groupTaskIDsToCheck.Add(task.Key);
                }
            }

            foreach(var groupTask in GroupTasksEntries)
            {
                if (groupTask.GroupTaskParams.NeedCoolBSPerception)
                {
                    var mainWorker = workplaceWithChanges.WorkersAssigned[0].Value;

                    var condition = mainWorker != null && mainWorker.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID == SailorSpecializationID.Artisan &&
                            !(mainWorker.Sailor.SailorAttributes.GetAtrribute(SailorAttributeID.Perception) < 4);

                    groupTask.CanvasG.SetVisibility(condition);
                }
            }
        }

        /// <summary>
        /// Marks every entry whose stat list contains this stat for the next LateUpdate check.
        /// </summary>
        private void OnStatValueChanged(StatID statID)
        {
            foreach (var statGroup in _statsByTasks)
            {
                if (statGroup.Value.Contains(statID))
                {
                    if (statGroup.Key < GroupTasksEntries.Count && !_groupTaskIDsToCheck.Contains(statGroup.Key))
                    {
                        _groupTaskIDsToCheck.Add(statGroup.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Marks every entry whose resource list contains this resource for the next LateUpdate
        /// check.
        /// </summary>
        private void OnResourceValueChanged(InteractableObjectID resourceType)
        {
            foreach (var resourceGroup in _resourcesByTasks)
            {
                if (resourceGroup.Value.Contains(resourceType))
                {
                    if (resourceGroup.Key < GroupTasksEntries.Count && !_groupTaskIDsToCheck.Contains(resourceGroup.Key))
                    {
                        _groupTaskIDsToCheck.Add(resourceGroup.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Fake progress advances every frame. Each dirty entry is checked once per frame however
        /// many changes marked it, and then the list is cleared.
        /// </summary>
        private void LateUpdate()
        {
            UpdateFakeProgress();

            if (_groupTaskIDsToCheck.Count > 0)
            {
                for (int i = 0; i < _groupTaskIDsToCheck.Count; i++)
                {
                    CheckGroupTask(_groupTaskIDsToCheck[i]);
                }

                _groupTaskIDsToCheck.Clear();
            }
        }

        /// <summary>
        /// Re-checks every entry immediately instead of waiting for LateUpdate.
        /// </summary>
        public void ForceCheckTasksAvailability()
        {
            for (int i = 0; i < GroupTasksEntries.Count; i++)
            {
                CheckGroupTask(i);
            }
        }

        /// <summary>
        /// Decides whether an entry can be chosen and updates its info panel. After the first step,
        /// each step can only turn the result off: a task that is needed but not possible blocks
        /// it; otherwise at least one task must be needed; the running group task is hidden; with
        /// stat effects, some stat must be below full; all ResourcesToSpend must be on hand; and
        /// every linked craft task's ingredients must be on hand.
        /// </summary>
        private void CheckGroupTask(int groupTaskId)
        {
            var groupTask = GroupTasksEntries[groupTaskId];

            bool[] TaskIsNeeded = new bool[groupTask.GroupTaskParams.TasksLinks.Length];
            bool[] TaskIsPossible = new bool[groupTask.GroupTaskParams.TasksLinks.Length];

            for (int i = 0; i < groupTask.GroupTaskParams.TasksLinks.Length; i++)
            {
                var taskLink = groupTask.GroupTaskParams.TasksLinks[i];
                // Relies on the [i][j] alignment between links and workplaces built in Init.
                var workplace = _workplacesByTasks[groupTaskId][i];
                var taskID = taskLink.TaskID;

                TaskIsNeeded[i] = workplace.TaskIsNeeded(taskID);

                TaskIsPossible[i] = workplace.TaskIsPossible(taskID);
            }


            bool taskIsNeeded = true;

            //Если какой то атомарный таск нужен но не возможен, то СГ таск не доступен 
            for (int i = 0; i < groupTask.GroupTaskParams.TasksLinks.Length; i++)
            {
                if (TaskIsNeeded[i] && !TaskIsPossible[i])
                {
                    taskIsNeeded = false;
                    break;
                }
            }

            if (taskIsNeeded)
            {
                //Если какой либо атомарный таск нужен, то СГ таск нужен
                taskIsNeeded = TaskIsNeeded.Any(t => t);
            }

            //Если СГ таск сейчас и так засабмичен, то скрываем его
            if (taskIsNeeded && CurrentGroupTaskParams.Value != null)
            {
                // The running group task is matched by GroupTaskID, so its own entry is shown as
                // unavailable while it runs.
                taskIsNeeded = groupTask.GroupTaskParams.GroupTaskID != CurrentGroupTaskParams.Value.GroupTaskID;
            }

            if (taskIsNeeded && groupTask.GroupTaskParams.GroupTaskStatEffects.Length > 0)
            {
                bool statsIsNotFull = false;

                foreach (var sp in groupTask.GroupTaskParams.GroupTaskStatEffects)
                {
                    // A normalized value of 1 means the stat is full; for example, a stat at 0.95
                    // keeps the entry needed.
                    if (_shipStats.GetStat(sp.StatID).ValueNormalized.Value < 1)
                    {
                        statsIsNotFull = true;
                        break;
                    }
                }

                taskIsNeeded = statsIsNotFull;
            }

            // Stays true when this check is skipped because the entry was already ruled out. In
            // that case the panel's no-resources flag reflects only the craft ingredients.
            bool resourcesToSpendEnough = true;

            if (taskIsNeeded && groupTask.GroupTaskParams.ResourcesToSpend.Length > 0)
            {
                foreach (var rp in groupTask.GroupTaskParams.ResourcesToSpend)
                {
                    if (_shipResourcesHolder.AvailableResources[rp.ResourceID].Amount.Value < rp.Amount)
                    {
                        resourcesToSpendEnough = false;
                        break;
                    }
                }

                taskIsNeeded = resourcesToSpendEnough;
            }

            // Evaluated for every entry even when it is already ruled out, so the panel can still
            // show missing ingredients. The first ingredient in short supply stops both loops.
            bool gtResourcesEnough = true;
            foreach (var gt in groupTask.GroupTaskParams.TasksLinks)
            {
                var taskID = gt.TaskID;

                var tasksCollections = _tasksCollection.Tasks.Find(t => t.TaskID == taskID);

                if (tasksCollections.Craft)
                {
                    var resourcesToCraft = _resourcesCollection.Resources.Find(t => t.InteractableObjectType == tasksCollections.ResourceCraftID).ResourceOptions.ResourcesForCraft;

                    foreach(var rc in resourcesToCraft)
                    {
                        if(_shipResourcesHolder.AvailableResources[rc.ResourceID].Amount.Value < rc.Amount)
                        {
                            gtResourcesEnough = false;
                            break;
                        }
                    }

                    if (!gtResourcesEnough)
                        break;
                }
            }

            if(taskIsNeeded && !gtResourcesEnough)
            {
                taskIsNeeded = false;
            }
            

            // The problem flags are reset and then set: no-resources when either resource check
            // failed, and no-worker only when the entry is unavailable and some atomic task is not
            // possible.
            if (_taskInfos != null)
            {
                _taskInfos[groupTaskId].SetNoWorkerProblemState(false);
                _taskInfos[groupTaskId].SetNoResourcesProblemState(!resourcesToSpendEnough | !gtResourcesEnough);

                if (!taskIsNeeded)
                {
                    if (TaskIsPossible.Any(t => !t))
                    {
                        _taskInfos[groupTaskId].SetNoWorkerProblemState(true);
                    }
                }
            }

            groupTask.SetAvailabilityState(taskIsNeeded);
        }

        /// <summary>
        /// Only Cook and Blacksmith groups can repeat. Every request gets one more repeat, and the
        /// shown count follows the first request.
        /// </summary>
        public void IncreaseTaskRepeatTimes()
        {
            if (CurrentGroupTaskParams.Value == null)
                return;

            if (_groupTasks.WorkplaceGroupType != WorkplaceGroupType.Cook && _groupTasks.WorkplaceGroupType != WorkplaceGroupType.Blacksmith)
                return;

            foreach (var taskRequest in _currentTaskRequests)
            {
                taskRequest.ModifyRepeatTimes(1);
            }

            CurrentTaskRepeatTimes.Value = _currentTaskRequests[0].TimesLeft.Value;
        }

        /// <summary>
        /// For other group types, or when the first request has one repeat left, the whole group
        /// task is cancelled instead, so the count never drops to 0 while a task runs.
        /// </summary>
        public void DecreaseTaskRepeatTimes()
        {
            if (CurrentGroupTaskParams.Value == null)
                return;

            if (_groupTasks.WorkplaceGroupType != WorkplaceGroupType.Cook && _groupTasks.WorkplaceGroupType != WorkplaceGroupType.Blacksmith)
            {
                CancelGroupTask(true);
                return;
            }

            if (_currentTaskRequests[0].TimesLeft.Value == 1)
            {
                CancelGroupTask(true);
                return;
            }

            foreach (var taskRequest in _currentTaskRequests)
            {
                taskRequest.ModifyRepeatTimes(-1);
            }

            CurrentTaskRepeatTimes.Value = _currentTaskRequests[0].TimesLeft.Value;
        }

        /// <summary>
        /// The params are captured before ClearCurrent nulls them, so their ResourcesToSpend can be
        /// returned. Then every distinct workplace linked by any entry, not only the running one,
        /// has its request cancelled if it has a current task.
        /// </summary>
        public void CancelGroupTask(bool anywayCancel)
        {
            var currentGroupTaskParams = CurrentGroupTaskParams.Value;
           
            ClearCurrent();

            if (currentGroupTaskParams != null)
            {
                for (int i = 0; i < currentGroupTaskParams.ResourcesToSpend.Length; i++)
                {
                    var rp = currentGroupTaskParams.ResourcesToSpend[i];

                    _shipResourcesHolder.AddResource(rp.ResourceID, rp.Amount);
                }
            }


            List<Workplace> _processedWorkplaces = new List<Workplace>();

            for (int i = 0; i < GroupTasksEntries.Count; i++)
            {
                var groupTaskParams = GroupTasksEntries[i].GroupTaskParams;

                for (int j = 0; j < groupTaskParams.TasksLinks.Length; j++)
                {
                    var currentWorkplace = _workplacesByTasks[i][j];

                    if(!_processedWorkplaces.Contains(_workplacesByTasks[i][j]))
                        _processedWorkplaces.Add(currentWorkplace);
                }
            }

            foreach (var workplace in _processedWorkplaces)
            {
                if (workplace.CurrentTask.Value != null)
                {
                    workplace.CancelTaskRequest();
                }
            }
        }

        /// <summary>
        /// Starts the entry as the running group task. For each link, a different task already
        /// running at the workplace is cancelled, and a one-repeat request is placed only if the
        /// task is needed and possible there. With no request placed, the state is cleared and
        /// nothing is spent; otherwise ResourcesToSpend are taken and the repeat count starts at 1.
        /// </summary>
        public void AddGroupTask(WorkplaceGroupTaskGUI groupTask, bool withClosingPanel = true)
        {
            _currentGroupTask = groupTask;

            CurrentGroupTaskParams.Value = groupTask.GroupTaskParams;
            
            _onGroupTaskChanged.Invoke(_groupIndex);

            CurrentGroupTaskIndex = groupTask.TaskIndex;

            for (int i = 0; i < CurrentGroupTaskParams.Value.TasksLinks.Length; i++)
            {
                var taskLink = CurrentGroupTaskParams.Value.TasksLinks[i];
                var workplace = _workplacesByTasks[CurrentGroupTaskIndex][i];
                var taskID = taskLink.TaskID;

                if(workplace.CurrentTask.Value != null && workplace.CurrentTask.Value.TaskParams.TaskID != taskID)
                {
                    workplace.CurrentTask.Value.Cancel();
                }

                if (workplace.TaskIsNeeded(taskID) && workplace.TaskIsPossible(taskID))
                {
                    _currentTaskRequests.Add(workplace.AddTaskRequest(taskID, 1));

                    // The slot index is captured per request so its progress callback writes to
                    // its own slot.
                    int taskIndex = _currentTasksProgresses.Count;
                    _currentTasksProgresses.Add(0f);
                    _currentTasksProgresses_Fake.Add(0f);

                    // Reads the workplace's current task right after the request is added and
                    // subscribes to that task's progress.
                    workplace.CurrentTask.Value.Progress.Subscribe(x => { OnTaskProgressChanged(taskIndex, x); }).AddTo(_currentTaskDisposables);
                }
            }

            if(_currentTaskRequests.Count == 0)
            {
                ClearCurrent();
            }
            else
            {
                foreach (var taskRequest in _currentTaskRequests)
                {
                    taskRequest.TimesLeft.Subscribe(x => { CurrentTaskRepeatTimes.Value = x; }).AddTo(_currentRequestTimesLeftDisposables);
                }

                CurrentTaskRepeatTimes.Value = 1;

                for (int i = 0; i < CurrentGroupTaskParams.Value.ResourcesToSpend.Length; i++)
                {
                    var rs = CurrentGroupTaskParams.Value.ResourcesToSpend[i];

                    _shipResourcesHolder.TakeResource(rs.ResourceID, rs.Amount);
                }
            }

            // Passing false, as OnTaskRequestIterate does, keeps the panel open when a task
            // restarts automatically.
            if (withClosingPanel)
            {
                SetVisibility(false);
                WorkplacesPanelGUI.CancelCurrentGroupIndex();
            }
        }

        /// <summary>
        /// Each fake slot rises by DeltaTime / FakeProgressBarTime per frame, because the per-task
        /// time (total / n) is divided by n again and n cancels out. Example: FakeProgressBarTime 4
        /// with two slots gives a per-task time of 2 and a step of DeltaTime/2/2 = DeltaTime/4, so
        /// each slot fills in 4 game seconds. A slot jumps to 1 once its real progress is above 0.
        /// </summary>
        private void UpdateFakeProgress()
        {
            for (int i = 0; i < _currentTasksProgresses_Fake.Count; i++)
            {
                if (_currentTasksProgresses[i] > 0)
                {
                    _currentTasksProgresses_Fake[i] = 1;
                    continue;
                }

                float fakeBarTimeForTask = CurrentGroupTaskParams.Value.FakeProgressBarTime / ((float)_currentTasksProgresses_Fake.Count);

                float currentTimePart = GameTimeManager.Me.DeltaTime / fakeBarTimeForTask / ((float)_currentTasksProgresses_Fake.Count);

                _currentTasksProgresses_Fake[i] = Mathf.Clamp(currentTimePart + _currentTasksProgresses_Fake[i], 0, 1);

                OnTotalProgress();
            }
        }

        private void OnTaskProgressChanged(int taskID, float v)
        {
            _currentTasksProgresses[taskID] = v;

            OnTotalProgress();
        }

        /// <summary>
        /// Each slot counts real progress with weight 1.8 and fake progress with weight 0.2, and
        /// the sum is divided by twice the slot count. Real work therefore makes up 90% of the bar
        /// and the fake bar 10%. Example: one slot at real 0.5 and fake 1 gives (0.9 + 0.2) / 2 =
        /// 0.55.
        /// </summary>
        private void OnTotalProgress()
        {
            float totalProgress = 0;

            for (int i = 0; i < _currentTasksProgresses.Count; i++)
            {
                totalProgress += (_currentTasksProgresses[i] * 1.8f)  + (_currentTasksProgresses_Fake[i] * 0.2f);
            }

            OnGroupTaskProgress.Invoke(_groupIndex, (totalProgress / (_currentTasksProgresses.Count + _currentTasksProgresses_Fake.Count)));
        }
        

        /// <summary>
        /// Runs on any request change at a watched workplace. Completed requests are removed from
        /// the back so the remaining indexes stay valid. Only when the last request goes does the
        /// group task finish: the stat effects are applied once, and the same entry restarts
        /// without closing the panel if every ResourcesToSpend amount is still on hand and some
        /// effect stat is below full.
        /// </summary>
        private void OnTaskRequestIterate()
        {
            bool needToRemove = false;

            for (int i = _currentTaskRequests.Count - 1; i >= 0; i--)
            {
                if (_currentTaskRequests[i].IsComplete)
                {
                    needToRemove = true;
                    _currentTaskRequests.RemoveAt(i);
                }
            }

            if (needToRemove && _currentTaskRequests.Count == 0)
            {
                for (int j = 0; j < CurrentGroupTaskParams.Value.GroupTaskStatEffects.Length; j++)
                {
                    var gtse = CurrentGroupTaskParams.Value.GroupTaskStatEffects[j];

                    float val = gtse.EffectValue;

                    _shipStats.GetStat(gtse.StatID).ModifyValue(val);
                }

                bool needToContinue = true;

                for (int i = 0; i < CurrentGroupTaskParams.Value.ResourcesToSpend.Length; i++)
                {
                    var rp = CurrentGroupTaskParams.Value.ResourcesToSpend[i];

                    if (_shipResourcesHolder.AvailableResources[rp.ResourceID].Amount.Value < rp.Amount)
                    {
                        needToContinue = false;
                        break;
                    }
                }

                // Guns_Training is treated as having a stat below full, so only its resources
                // decide whether it restarts.
                bool anyStatBelowMax = CurrentGroupTaskParams.Value.GroupTaskID == WorkplaceGroupTaskID.Guns_Training;
                for (int j = 0; j < CurrentGroupTaskParams.Value.GroupTaskStatEffects.Length; j++)
                {
                    var gtse = CurrentGroupTaskParams.Value.GroupTaskStatEffects[j];

                    if (_shipStats.GetStat(gtse.StatID).ValueNormalized.Value < 1)
                    {
                        anyStatBelowMax = true;
                        break;
                    }
                }

                // Copied because ClearCurrent nulls the field.
                var currentGroupTask = _currentGroupTask;

                ClearCurrent();

                if(anyStatBelowMax && needToContinue)
                    AddGroupTask(currentGroupTask, false);
            }
        }

        /// <summary>
        /// Choosing an entry, even the one that is running, first cancels the current group task,
        /// then starts the chosen one and closes the panel.
        /// </summary>
        private void OnTaskClick(WorkplaceGroupTaskGUI groupTask, bool cancelAnyway = false)
        {
            CancelGroupTask(cancelAnyway);

            AddGroupTask(groupTask);
        }

        /// <summary>
        /// Hides every info panel, then toggles: a second event for the same index clears the
        /// hover, and any other index shows that entry's panel.
        /// </summary>
        private void OnTaskHoverStateChanged(int groupTaskIndex, bool v)
        {
            _taskInfos.ForEach(t => { t.SetVisibility(false); });

            CurrentHoveredTaskIndex = CurrentHoveredTaskIndex == groupTaskIndex ? -1 : groupTaskIndex;

            if(CurrentHoveredTaskIndex != -1)
                _taskInfos[CurrentHoveredTaskIndex].SetVisibility(true);
        }

        public void SetCurrentTaskInfoVisibility(bool v)
        {
            if (CurrentGroupTaskParams.Value == null)
                return;

            _taskInfos[CurrentGroupTaskIndex].SetVisibility(v);
        }

        /// <summary>
        /// Resets all running-task state and tells listeners that the group changed and its
        /// progress is 0. Workplace requests and resources are left alone; CancelGroupTask handles
        /// those around this call.
        /// </summary>
        private void ClearCurrent()
        {
            if (CurrentGroupTaskIndex != -1)
            {
                if (_taskInfos != null && _taskInfos.Length > CurrentGroupTaskIndex)
                {
                    _taskInfos[CurrentGroupTaskIndex].SetVisibility(false);
                }
            }

            CurrentTaskRepeatTimes.Value = 0;
            CurrentGroupTaskParams.Value = null;

            _onGroupTaskChanged.Invoke(_groupIndex);

            _currentTaskRequests.Clear();
            CurrentGroupTaskIndex = -1;
            _currentGroupTask = null;
            _currentTasksProgresses.Clear();
            _currentTasksProgresses_Fake.Clear();
            _currentTaskDisposables.ForEach(t => { t.Dispose(); });
            _currentTaskDisposables.Clear();

            _currentRequestTimesLeftDisposables.ForEach(t => { t.Dispose(); });
            _currentRequestTimesLeftDisposables.Clear();

            OnGroupTaskProgress.Invoke(_groupIndex, 0);
        }


        public void SetVisibility(bool v)
        {
            _canvasGroup.SetVisibility(v);
        }

        /// <summary>
        /// The static hovered group index lets other code tell which group is under the pointer;
        /// the callback receives no arguments.
        /// </summary>
        public void OnHover()
        {
            CurrentHoveredGroupIndex = _groupIndex;
            OnHoverStateChange(true);
        }

        public void UnHover()
        {
            CurrentHoveredGroupIndex = -1;
            OnHoverStateChange(false);
        }

        private void OnHoverStateChange(bool v)
        {
            _onHoverStateChanged.Invoke();
        }

        /// <summary>
        /// The request value is ignored; any change only triggers OnTaskRequestIterate.
        /// </summary>
        private void TestTaskRequest(TaskRequest x)
        {
            OnTaskRequestIterate();
        }
    }
}
