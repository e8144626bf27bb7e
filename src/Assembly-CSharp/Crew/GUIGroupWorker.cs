/*
 * Builds the hover panel for the workplace groups. Init collects the worker slots linked to each
 * group's tasks and wires each group widget's hover and click callbacks. It then starts a
 * coroutine that creates one task list per group over several frames. That coroutine also creates
 * info panels for linked tasks and one default-task panel per group, then restores saved task
 * choices. Hovering, clicking and task events from the lists flow back through the private
 * handlers into the group widgets. The static CurrentGroupIndex records which group is hovered.
 */
using Crew;
using Sirenix.Utilities;
using System;
using System.Collections;
using TMPro;
using UIMisc;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Workplaces
{

    public class WorkplacesPanelGUI : ScreenGUI
    {
        [SerializeField]
        private Tasks.WorkplacesGroupsTasksCollection _groupsTasksCollection;

        [SerializeField]
        private WorkplaceGroupGUI[] _workplaceGroups;

        [SerializeField]
        private Sprite _idleTaskSprite;

        [SerializeField]
        private WorkplaceGroupTasksListGUI tasksListPrefab;

        /// <summary>
        /// One list per entry of _workplaceGroups, in the same order; it stays null until the
        /// InitGroups coroutine has run its first loop.
        /// </summary>
        private WorkplaceGroupTasksListGUI[] _tasksLists;

        [SerializeField]
        private WorkplaceGroupTaskInfo _taskInfoPrefab;

        [SerializeField]
        private Transform _taskInfoRoot;

        [SerializeField]
        private CanvasGroup _resourcesCanvasGroup;

        private CaptainSkills.CaptainSkillsHolder _captainSkillsHolder;

        private WorkplacesRegistry _workplacesRegistry;

        private ShipResources.ShipResourcesHolder _shipResourcesHolder;

        private Stats.ShipStats _shipStats;

        private WorkplaceGroupTaskInfo _currentHoveredDefaultTask;

        private CameraControl.CameraControl _cameraControl;

        private SaveSystem.TasksData _tasksData;

        private bool _goalCompleted;

        /// <summary>
        /// One default-task info panel per group, indexed like _workplaceGroups; it is filled only
        /// at the end of InitGroups.
        /// </summary>
        private System.Collections.Generic.List<WorkplaceGroupTaskInfo> defaultTaskInfos = new System.Collections.Generic.List<WorkplaceGroupTaskInfo>();

        /// <summary>
        /// Shared by every instance; -1 means no group is hovered. It is written by
        /// OnGroupHoverStateChanged and CancelCurrentGroupIndex.
        /// </summary>
        public static int CurrentGroupIndex { get; private set; } = -1;

        public WorkplaceGroupTasksListGUI[] TasksLists => _tasksLists;

        public void Init(CaptainSkills.CaptainSkillsHolder captainSkillsHolder, WorkplacesRegistry workplacesRegistry, Sailors.WorkersRegistry workersRegistry, ShipResources.ShipResourcesHolder shipResourcesHolder, Stats.ShipStats shipStats, SaveSystem.TasksData tasksData)
        {
            _cameraControl = FindObjectOfType<CameraControl.CameraControl>();
            _captainSkillsHolder = captainSkillsHolder;
            _workplacesRegistry = workplacesRegistry;
            _shipResourcesHolder = shipResourcesHolder;
            _shipStats = shipStats;
            _tasksData = tasksData;
            // A while loop with a shared counter; the Find lambda below reads groupIndex
            // synchronously, so it sees the current group.
            int groupIndex = 0;
            while (groupIndex < _workplaceGroups.Length)
            {
                WorkplaceGroupGUI workplaceGroupGUI = _workplaceGroups[groupIndex];
                // Each group type must have a matching entry in the collection, because the result
                // is used directly below without a null check.
                Tasks.WorkplaceGroupTasks workplaceGroupTasks = _groupsTasksCollection.WorkplaceGroupTasks.Find((Tasks.WorkplaceGroupTasks t) => t.WorkplaceGroupType == _workplaceGroups[groupIndex].WorkplaceGroupType);
                System.Collections.Generic.List<ReactiveProperty<Tasks.TaskWorker>> list = new System.Collections.Generic.List<ReactiveProperty<Tasks.TaskWorker>>();
                for (int j = 0; j < workplaceGroupTasks.WorkplaceGroupTaskParams.Count; j++)
                {
                    Tasks.WorkplaceGroupTaskParams workplaceGroupTaskParams = workplaceGroupTasks.WorkplaceGroupTaskParams[j];
                    // Only task params linked to workplaces contribute slots; params with a null
                    // or empty link array are skipped.
                    if (workplaceGroupTaskParams.TasksLinks != null && workplaceGroupTaskParams.TasksLinks.Length != 0)
                    {
                        Tasks.WorkplaceGroupTasksLink[] tasksLinks = workplaceGroupTaskParams.TasksLinks;
                        for (int k = 0; k < tasksLinks.Length; k++)
                        {
                            // Gathers every worker slot of each linked workplace. Contains removes
                            // duplicates, so a workplace linked from two tasks adds its slots
                            // once.
                            foreach (ReactiveProperty<Tasks.TaskWorker> item in workplacesRegistry.GetWorkplaceByID(tasksLinks[k].WorkplaceID).WorkersAssigned)
                            {
                                if (!list.Contains(item))
                                {
                                    list.Add(item);
                                }
                            }
                        }
                    }
                }
                // The group widget receives its own index, so each callback reports which group
                // raised it.
                workplaceGroupGUI.Init(groupIndex, list.ToArray(), OnGroupHoverStateChanged, OnGroupClickLeft, OnGroupClickRight);
                groupIndex++;
            }
            // The task lists are built in a coroutine; TasksLists and the handlers that index
            // _tasksLists need it to have reached its first loop.
            StartCoroutine(InitGroups());
        }

        private IEnumerator InitGroups()
        {
            Data.Resourcer resourcer = UnityEngine.Object.FindObjectOfType<Data.Resourcer>();
            Tasks.TasksCollection tasksCollection = resourcer.TasksCollection;
            ShipResources.ResourcesCollectionSO resourcesCollection = resourcer.ResourcesCollection;
            // Task lists are created under each group's DefaultTaskRoot. They are moved to the
            // first sibling position and start hidden until their group is hovered.
            _tasksLists = new WorkplaceGroupTasksListGUI[_workplaceGroups.Length];
            for (int j = 0; j < _workplaceGroups.Length; j++)
            {
                WorkplaceGroupTasksListGUI tasksList = UnityEngine.Object.Instantiate(tasksListPrefab, _workplaceGroups[j].DefaultTaskRoot);
                _tasksLists[j] = tasksList;
                _tasksLists[j].GetComponent<RectTransform>().SetAsFirstSibling();
                // The group's task params are looked up again by group type, the same way Init
                // does.
                tasksList.Init(j, _captainSkillsHolder, _workplacesRegistry, _shipStats, _shipResourcesHolder, _groupsTasksCollection.WorkplaceGroupTasks.Find((Tasks.WorkplaceGroupTasks t) => t.WorkplaceGroupType == _workplaceGroups[j].WorkplaceGroupType), tasksCollection, resourcesCollection, OnGroupTaskChanged, _workplaceGroups[j].OnHoverStateChange);
                // Sets the initial icon and zeroes the progress bar before the list starts raising
                // progress events.
                OnGroupTaskChanged(j);
                OnGroupTaskProgress(j, 0f);
                tasksList.OnGroupTaskProgress += OnGroupTaskProgress;
                _tasksLists[j].SetVisibility(v: false);
                _tasksLists[j].name = $"Task list - {_workplaceGroups[j].WorkplaceGroupType}";
                // The subscription is disposed with this panel, so repeat-count changes stop
                // reaching the widget once the panel is destroyed.
                tasksList.CurrentTaskRepeatTimes.Subscribe(_workplaceGroups[j].SetCurrentTaskRepeatTime).AddTo(this);
            }
            // Waits five frames before reading GroupTasksEntries below.
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            for (int k = 0; k < _tasksLists.Length; k++)
            {
                System.Collections.Generic.List<WorkplaceGroupTaskInfo> list = new System.Collections.Generic.List<WorkplaceGroupTaskInfo>();
                foreach (WorkplaceGroupTaskGUI groupTasksEntry in _tasksLists[k].GroupTasksEntries)
                {
                    // An info panel is made only for entries whose task params have workplace
                    // links, and it starts hidden. Each list receives its panels in entry order
                    // through AssignTasksInfos.
                    if (groupTasksEntry.GroupTaskParams.TasksLinks != null && groupTasksEntry.GroupTaskParams.TasksLinks.Length != 0)
                    {
                        WorkplaceGroupTaskInfo workplaceGroupTaskInfo = UnityEngine.Object.Instantiate(_taskInfoPrefab, _taskInfoRoot);
                        workplaceGroupTaskInfo.Init(_shipResourcesHolder, resourcesCollection, tasksCollection, groupTasksEntry.GroupTaskParams);
                        list.Add(workplaceGroupTaskInfo);
                        workplaceGroupTaskInfo.SetVisibility(v: false);
                    }
                }
                _tasksLists[k].AssignTasksInfos(list.ToArray());
            }
            yield return null;
            yield return null;
            yield return null;
            // One default info panel per group, created with null task params and named after the
            // group type. Both problem indicators are cleared.
            for (int l = 0; l < _workplaceGroups.Length; l++)
            {
                WorkplaceGroupTaskInfo workplaceGroupTaskInfo2 = UnityEngine.Object.Instantiate(_taskInfoPrefab, _taskInfoRoot);
                workplaceGroupTaskInfo2.Init(_shipResourcesHolder, resourcesCollection, tasksCollection, null);
                workplaceGroupTaskInfo2.SetDefaultTaskName(_workplaceGroups[l].WorkplaceGroupType);
                workplaceGroupTaskInfo2.SetNoWorkerProblemState(v: false);
                workplaceGroupTaskInfo2.SetNoResourcesProblemState(v: false);
                defaultTaskInfos.Add(workplaceGroupTaskInfo2);
            }
            // Availability is checked after all info panels exist, before saved task indices are
            // loaded.
            ForceAllTasksChecking();
            for (int m = 0; m < _workplaceGroups.Length; m++)
            {
                // Only the Blacksmith group restores a saved task index from _tasksData; every
                // other group receives -1.
                short taskIndex = -1;
                if (_workplaceGroups[m].WorkplaceGroupType == WorkplaceGroupType.Blacksmith)
                {
                    taskIndex = _tasksData.GroupTaskIndex_Blacksmith.Value;
                }
                _tasksLists[m].LoadTaskIndex(taskIndex);
            }
        }

        /// <summary>
        /// Asks every task list to re-check its task availability; this throws if it is called
        /// before InitGroups has created _tasksLists.
        /// </summary>
        public void ForceAllTasksChecking()
        {
            _tasksLists.ForEach(delegate (WorkplaceGroupTasksListGUI t)
            {
                t.ForceCheckTasksAvailability();
            });
        }

        /// <summary>
        /// Removes the progress handlers that InitGroups attached, so destroyed lists don't call
        /// back into this panel.
        /// </summary>
        private void OnDestroy()
        {
            for (int index = 0; index < _tasksLists.Length; index++)
            {
                _tasksLists[index].OnGroupTaskProgress -= OnGroupTaskProgress;
            }
        }

        private void OnGroupTaskChanged(int groupIndex)
        {
            // Picks the icon for the group's current task. If the group has no current task
            // params, it uses the group's override idle sprite when one is assigned, and the
            // shared _idleTaskSprite otherwise.
            Sprite sprite = ((_tasksLists[groupIndex].CurrentGroupTaskParams.Value != null) ? _tasksLists[groupIndex].CurrentGroupTaskParams.Value.TaskIconSprite : ((!_workplaceGroups[groupIndex].OverrideIdleSprite) ? _idleTaskSprite : _workplaceGroups[groupIndex].OverrideIdleSprite));
            _workplaceGroups[groupIndex].SetCurrentTaskSprite(sprite);
        }

        private void OnGroupTaskProgress(int groupIndex, float progress)
        {
            _workplaceGroups[groupIndex].SetProgress(progress);
        }

        /// <summary>
        /// Hides every task list, then shows only the hovered group's list. It then refreshes hover
        /// visuals on all group widgets and sets which info panels are visible.
        /// </summary>
        private void OnGroupHoverStateChanged(int groupIndex, bool state)
        {
            _tasksLists.ForEach(delegate (WorkplaceGroupTasksListGUI t)
            {
                t.SetVisibility(v: false);
            });
            // When the hover ends, the index becomes -1 and every list stays hidden.
            CurrentGroupIndex = (state ? groupIndex : (-1));
            if (CurrentGroupIndex != -1)
            {
                _tasksLists[CurrentGroupIndex].SetVisibility(state);
            }
            _workplaceGroups.ForEach(delegate (WorkplaceGroupGUI t)
            {
                t.CheckHoverState();
            });
            bool showDefaultTask = false;
            // Example: the pointer is over group 1, whose current task index is 2. The current
            // task info shows when no task is hovered (index -1) or the hovered task is 2, and
            // stays hidden for hovered task 3.
            bool showCurrentTask = state && (WorkplaceGroupTasksListGUI.CurrentHoveredTaskIndex == -1 || _tasksLists[groupIndex].CurrentGroupTaskIndex == WorkplaceGroupTasksListGUI.CurrentHoveredTaskIndex);
            // Because showDefaultTask is fixed at false here, the default panel is hidden and
            // _currentHoveredDefaultTask is set to null on every call.
            defaultTaskInfos[groupIndex].SetVisibility(showDefaultTask && WorkplaceGroupTasksListGUI.CurrentHoveredGroupIndex == -1);
            _tasksLists[groupIndex].SetCurrentTaskInfoVisibility(showCurrentTask);
            _currentHoveredDefaultTask = (showDefaultTask ? defaultTaskInfos[groupIndex] : null);
        }

        public static void CancelCurrentGroupIndex()
        {
            CurrentGroupIndex = -1;
        }

        /// <summary>
        /// A left click raises the repeat count of the group's current task and a right click
        /// lowers it; the list's CurrentTaskRepeatTimes stream then updates the widget.
        /// </summary>
        private void OnGroupClickLeft(int groupIndex)
        {
            _tasksLists[groupIndex].IncreaseTaskRepeatTimes();
        }

        private void OnGroupClickRight(int groupIndex)
        {
            _tasksLists[groupIndex].DecreaseTaskRepeatTimes();
        }

        public void OnReturnMainCameraClick()
        {
            _cameraControl.SwitchCameraPoint(CameraControl.CameraPointID.Maneuver);
        }

        /// <summary>
        /// Flips the resources panel between visible and hidden.
        /// </summary>
        public void ToggleResources()
        {
            _resourcesCanvasGroup.SetVisibility(!_resourcesCanvasGroup.IsVisible());
        }
    }
}
