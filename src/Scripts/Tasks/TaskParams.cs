/*
 * Serializable, inspector-edited data for one task: display text, icons, type, ID, difficulty,
 * craft settings, fatigue and an ordered list of subtask parameters. Each subtask keeps a
 * dependency list with one entry per subtask. AddTask, InsertNewTaskAfter and RemoveTaskAt keep
 * those lists aligned by index whenever the subtask list changes. CreateTask turns the TaskID into
 * a runtime Task by reflection.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UniRx;
using UnityEngine;
using Interactables;
using Sailors;
using Tasks.SubTasks;
using Workplaces;

namespace Tasks
{
	[Serializable]
	public class TaskParams : ITaskParams, ITaskParams_Basic
	{
		[SerializeField, TabGroup("Data")]
		protected string _taskNameTech;
		[SerializeField, TabGroup("Data")]
		protected string _taskName;
		[SerializeField, TabGroup("Data"), Multiline(5)]
		string _taskDescription;
		[SerializeField, TabGroup("Data")]
		Sprite _taskIconSprite;
		[SerializeField, TabGroup("Data")]
		Sprite _taskIconSpriteLinkedTask;
		[SerializeField, TabGroup("Data")]
		protected TaskType _taskType;
		[SerializeField, TabGroup("Data")]
		protected TaskID _taskID;
		[SerializeField, TabGroup("Data")]
		protected sbyte _taskDifficult;
		/// <summary>
		/// Toggles the inspector display of _resourceCraftID through the ShowIf attribute.
		/// </summary>
		[SerializeField, TabGroup("Data")]
		protected bool _craft = false;
		[SerializeField, TabGroup("Data"), ShowIf("_craft")]
		InteractableObjectID _resourceCraftID;
		/// <summary>
		/// Changing this value in the inspector triggers OnTemplateIDChange, which discards the
		/// current subtasks.
		/// </summary>
		[SerializeField,TabGroup("Data")][OnValueChanged("OnTemplateIDChange")]
		protected TaskTemplateID _templateID;
		/// <summary>
		/// Has no tab group, so it is drawn outside the "Data" tab.
		/// </summary>
		[SerializeField]
		protected List<SubTaskParams> _subTasks = new();
		[SerializeField, TabGroup("Data")]
		float _fatigueOnCompletion;

		public string TaskNameTech => _taskNameTech;
		public string TaskName => _taskName;
		public string TaskDescription => _taskDescription;
		public Sprite TaskIconSprite => _taskIconSprite;
		public Sprite TaskIconSpriteLinkedTask => _taskIconSpriteLinkedTask;
		public TaskType TaskType => _taskType;
		public TaskID TaskID => _taskID;
		public sbyte TaskDifficult => _taskDifficult;
		public bool Craft => _craft;
		public InteractableObjectID ResourceCraftID => _resourceCraftID;
		public List<SubTaskParams> SubTasks => _subTasks;
		public float FatigueOnCompletion => _fatigueOnCompletion;


		/// <summary>
		/// Appends a subtask, resizes every subtask's counts to the new length, and makes the new
		/// last subtask depend on the one before it.
		/// </summary>
		public SubTaskParams AddTask()
		{
			SubTaskParams task = new SubTaskParams(_subTasks.Count + 1);
			_subTasks.Add(task);

			for (int i = 0; i < _subTasks.Count; i++)
			{
				_subTasks[i].UpdateCounts(_subTasks.Count);
            }

			if (_subTasks.Count > 1)
			{
				// With three subtasks this calls SetTaskDependentState(2, 1, true), so index 2
				// waits on index 1.
				SetTaskDependentState(_subTasks.Count - 1, _subTasks.Count - 2, true);
			}

			return task;
		}

		/// <summary>
		/// Rebuilds the subtask list from the chosen template; a template without a case leaves it
		/// empty.
		/// </summary>
		private void OnTemplateIDChange()
        {
			// Clears first so each AddTask call below builds on an empty list, which gives a chain
			// where each subtask depends on its predecessor.
			_subTasks.Clear();

			switch (_templateID)
			{
				case TaskTemplateID.CraftGalley:
					{
						AddTask().SetSubTaskID(SubTaskID.Take);
						AddTask().SetSubTaskID(SubTaskID.Put);
						AddTask().SetSubTaskID(SubTaskID.Craft);
						AddTask().SetSubTaskID(SubTaskID.Put);
					}
					break;
				case TaskTemplateID.CraftBlacksmithSimple:
					{
						AddTask().SetSubTaskID(SubTaskID.Take);
						AddTask().SetSubTaskID(SubTaskID.Craft);
					}
					break;
				case TaskTemplateID.CraftBlacksmithRepeat:
					{
						AddTask().SetSubTaskID(SubTaskID.Take);
						AddTask().SetSubTaskID(SubTaskID.Craft);
						AddTask().SetSubTaskID(SubTaskID.Put);
						AddTask().SetSubTaskID(SubTaskID.Take);
						AddTask().SetSubTaskID(SubTaskID.Craft);
						AddTask().SetSubTaskID(SubTaskID.Put);
						AddTask().SetSubTaskID(SubTaskID.Craft);
					}
					break;
				case TaskTemplateID.CraftBlacksmithLong:
					{
						AddTask().SetSubTaskID(SubTaskID.Take);
						AddTask().SetSubTaskID(SubTaskID.Craft);
						AddTask().SetSubTaskID(SubTaskID.Put);
						AddTask().SetSubTaskID(SubTaskID.Take);
						AddTask().SetSubTaskID(SubTaskID.Craft);
					}
					break;
			}
		}

		/// <summary>
		/// Inserts a new subtask at index after + 1 and shifts the later subtasks up by one.
		/// </summary>
		public void InsertNewTaskAfter(int after)
		{
			SubTaskParams task = new SubTaskParams(_subTasks.Count + 1);
			_subTasks.Insert(after + 1, task);

			for (int i = 0; i < _subTasks.Count; i++)
			{
				// Every other subtask gets a false dependency entry at the same index, so the
				// entries still match subtask positions. With three subtasks and after = 0, old
				// index 1 becomes index 2.
				if (i != after + 1)
					_subTasks[i].TaskDependencies.Dependencies.Insert(after + 1, false);
			}

			for (int i = 0; i < _subTasks.Count; i++)
			{
				_subTasks[i].UpdateCounts(_subTasks.Count);
			}
		}

		/// <summary>
		/// Both arguments are list indexes, and an index out of range throws from the List indexer.
		/// </summary>
		public void SetTaskDependentState(int taskID, int dependsOnTaskID, bool state)
		{
			_subTasks[taskID].TaskDependencies.Dependencies[dependsOnTaskID] = state;
		}

		/// <summary>
		/// Removes the dependency entry at taskID from every subtask, the removed one included,
		/// before removing the subtask itself.
		/// </summary>
		public void RemoveTaskAt(int taskID)
		{
			for (int i = 0; i < _subTasks.Count; i++)
			{
				_subTasks[i].TaskDependencies.Dependencies.RemoveAt(taskID);
			}
			_subTasks.RemoveAt(taskID);
		}

		/// <summary>
		/// Builds the type name "Tasks." plus the enum name of _taskID. A missing type throws
		/// because throwOnError is true. The type also needs a constructor taking
		/// (List&lt;ISubTask&gt;, TaskParams, WorkplaceID), which is the constructor every Player
		/// task class declares.
		/// </summary>
		public ITask CreateTask(WorkplaceID workplaceID, List<ISubTask> subTasks)
		{
			return (ITask)Activator.CreateInstance(Type.GetType($"{nameof(Tasks)}.{_taskID}", true), subTasks, this, workplaceID);
		}

		/// <summary>
		/// Returns a suffix for Fail and Cancel and an empty string for every other result.
		/// </summary>
		public static string TaskResultToString(TaskResultID taskResultID)
		{
			return taskResultID switch
			{
				TaskResultID.Fail => "(failed)",
				TaskResultID.Cancel => "(cancelled)",
				_ => string.Empty
			};
		}

		/// <summary>
		/// Overwrites the display name with the text that ConvertToString produces from the current
		/// ID.
		/// </summary>
		private void OnTaskIDChanged()
		{
			_taskName = _taskID.ConvertToString(false);
		}
	}
}
