/*
 * Represents one sailor slot in the UI: it shows the portrait, an attribute value and a tooltip.
 * Clicks open the sailor's window or ask to assign someone, and sailors can be swapped between
 * slots by drag and drop. A slot can follow a reactive worker property, re-subscribing to the
 * current sailor's attribute and stat streams whenever the worker changes.
 * GUISailorInteractableParams decides whether the slot can be dragged and whether it is a dynamic
 * entry, which blocks unassigning and drop swaps.
 */
using DevLocker.Utils;
using Sailors;
using Stats;
using System;
using TMPro;
using UIMisc;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Workplaces
{
    public class GUISailorInteractable : MonoBehaviour, DragnDrop.IDraggable, IEventSystemHandler
    {
        [SerializeField]
        protected GUISailorPortrait _guiSailorPortrait;

        [SerializeField]
        protected ColorTweening _levelAchievedGlow;

        [SerializeField]
        protected TextMeshProUGUI _skillValue;

        /// <summary>
        /// _workerProperty is set only by the property-based Init; the plain-worker Init leaves it
        /// unset, and _worker then holds the worker alone.
        /// </summary>
        protected ReactiveProperty<Tasks.TaskWorker> _workerProperty;

        protected Tasks.TaskWorker _worker;

        protected Tooltip _tooltip;

        protected GUISailorInteractableParams GUISailorInteractableParams;

        protected Action<GUISailorInteractable> _onClick;

        /// <summary>
        /// The attribute last passed to UpdateAttributeValue; the worker subscriptions use it to
        /// refresh the same attribute when Fitness or Combat changes.
        /// </summary>
        protected SailorAttributeID _lastOuterSailorSkillID;

        /// <summary>
        /// Holds the subscriptions to the current sailor's streams; they are disposed when the
        /// worker changes and when the object is disabled.
        /// </summary>
        protected System.Collections.Generic.List<IDisposable> _disposables = new System.Collections.Generic.List<IDisposable>();

        public ReactiveProperty<Tasks.TaskWorker> WorkerProperty => _workerProperty;

        public Tasks.TaskWorker AssignedWorker => _worker;

        public Workplace IWorkersAssignable { get; protected set; }

        public byte AttributeSum { get; protected set; }

        protected void Awake()
        {
            ToggleHighlight(v: false);
        }

        protected void OnDisable()
        {
            ClearDisposables();
        }

        /// <summary>
        /// The slot subscription is tied to this object's lifetime, not to _disposables, so
        /// ClearDisposables leaves it in place while sailor subscriptions are renewed.
        /// </summary>
        public void Init(Workplace iWorkersAssignable, ReactiveProperty<Tasks.TaskWorker> workerProperty, Action<GUISailorInteractable> onClick, GUISailorInteractableParams guiSailorInteractableParams)
        {
            ClearDisposables();
            GUISailorInteractableParams = guiSailorInteractableParams;
            _workerProperty = workerProperty;
            _workerProperty.Subscribe(OnWorkerChanged).AddTo(this);
            SubscribeToWorker();
            Init(iWorkersAssignable, workerProperty.Value, onClick, GUISailorInteractableParams);
        }

        public void Init(Workplace iWorkersAssignable, Tasks.TaskWorker worker, Action<GUISailorInteractable> onClick, GUISailorInteractableParams guiSailorInteractableParams)
        {
            IWorkersAssignable = iWorkersAssignable;
            _worker = worker;
            _onClick = onClick;
            GUISailorInteractableParams = guiSailorInteractableParams;
            _tooltip = GetComponentInChildren<Tooltip>();
            UpdateWorkerInfo();
            ToggleHighlight(v: false);
        }

        /// <summary>
        /// Does nothing for an empty slot. Fitness and Combat changes refresh both the displayed
        /// attribute and the tooltip, while Health, Morale and Loyalty changes refresh only the
        /// tooltip.
        /// </summary>
        protected virtual void SubscribeToWorker()
        {
            if ((bool)_workerProperty.Value)
            {
                _workerProperty.Value.Sailor.SailorAttributes.Fitness.Subscribe(delegate
                {
                    UpdateAttributeValue(_lastOuterSailorSkillID, show: true);
                }).AddTo(_disposables);
                _workerProperty.Value.Sailor.SailorAttributes.Combat.Subscribe(delegate
                {
                    UpdateAttributeValue(_lastOuterSailorSkillID, show: true);
                }).AddTo(_disposables);
                _workerProperty.Value.Sailor.SailorAttributes.Fitness.Subscribe(delegate
                {
                    UpdateTooltip();
                }).AddTo(_disposables);
                _workerProperty.Value.Sailor.SailorAttributes.Combat.Subscribe(delegate
                {
                    UpdateTooltip();
                }).AddTo(_disposables);
                _workerProperty.Value.Sailor.SailorStats.Health.ValueFLOAT.Subscribe(delegate
                {
                    UpdateTooltip();
                }).AddTo(_disposables);
                _workerProperty.Value.Sailor.SailorStats.Morale.ValueFLOAT.Subscribe(delegate
                {
                    UpdateTooltip();
                }).AddTo(_disposables);
                _workerProperty.Value.Sailor.SailorStats.Loyalty.ValueFLOAT.Subscribe(delegate
                {
                    UpdateTooltip();
                }).AddTo(_disposables);
            }
        }

        protected void OnExpStatAchieved()
        {
            _levelAchievedGlow.StartTween();
            _levelAchievedGlow.StopTween();
        }

        protected void OnExpStatApplied()
        {
            _levelAchievedGlow.StopTween();
        }

        protected void OnWorkerChanged(Tasks.TaskWorker worker)
        {
            // The old sailor's subscriptions are disposed before switching, so that sailor's stat
            // changes no longer update this slot.
            ClearDisposables();
            _worker = worker;
            SubscribeToWorker();
            UpdateWorkerInfo();
            if (!worker)
            {
                _levelAchievedGlow.StopTween();
            }
        }

        protected void UpdateTooltip()
        {
            if (!_tooltip)
            {
                return;
            }
            // With a worker, the tooltip becomes a new GUITooltipData built from the sailor's
            // tooltip data. An empty slot shows an assign hint, or an empty body for a dynamic
            // entry.
            _tooltip.TooltipData.Clear();
            if ((bool)_worker)
            {
                _tooltip.TooltipData = new GUITooltipData(_worker.Sailor.Tooltip.TooltipData);
                return;
            }
            GUITooltipData tooltipData = _tooltip.TooltipData;
            string body;
            if (!GUISailorInteractableParams.IsDynamicEntry)
            {
                body = "Click to assign sailor with highest key attribute";
            }
            else
            {
                body = "";
            }
            tooltipData.Body = body;
        }

        /// <summary>
        /// A filled slot opens the sailor's character window; an empty slot forwards to the click
        /// callback to pick a sailor.
        /// </summary>
        public virtual void AssignWorkerClick()
        {
            if ((bool)AssignedWorker)
            {
                GUIHub.Me.ShowCharacterWindow(AssignedWorker.Sailor);
            }
            else
            {
                _onClick?.Invoke(this);
            }
        }

        public void UnassignWorkerClick()
        {
            // Works only for a non-dynamic slot that is attached to a workplace and holds a worker
            // in either the property or the field. It removes that worker from the workplace.
            if (!GUISailorInteractableParams.IsDynamicEntry && !(_workerProperty.Value == null && _worker == null) && !(IWorkersAssignable == null))
            {
                IWorkersAssignable.RemoveWorker(_worker, byGUIClick: true);
                ToggleHighlight(v: false);
            }
        }

        /// <summary>
        /// Removes the current worker first, then stores the new one in both the property and the
        /// field, and registers it with the workplace.
        /// </summary>
        public void AssignWorkerCallback(Tasks.TaskWorker worker)
        {
            UnassignWorkerClick();
            _workerProperty.Value = worker;
            _worker = worker;
            IWorkersAssignable.AssignWorker(worker, byGUIClick: true);
            UpdateTooltip();
        }

        public virtual void ToggleHighlight(bool v)
        {
            if ((bool)_tooltip && (bool)_worker)
            {
                _tooltip.ShowTooltip(v);
            }
        }

        public void UpdateAttributeValue(SailorAttributeID sailorAttributeID, bool show)
        {
            _lastOuterSailorSkillID = sailorAttributeID;
            // Reads one attribute of the assigned sailor, or 0 when the slot is empty. When show
            // is false, the text is blanked but AttributeSum is still updated.
            AttributeSum = (byte)((!AssignedWorker) ? 0 : AssignedWorker.Sailor.SailorAttributes.GetAtrribute(sailorAttributeID));
            if ((bool)_skillValue)
            {
                _skillValue.text = (show ? AttributeSum.ToString() : "");
            }
        }

        public void UpdateSkillValueSum()
        {
            if ((bool)_skillValue)
            {
                byte sum = 0;
                // Sums five consecutive attribute IDs starting at None. The total is a byte, so
                // sums above 255 wrap around.
                for (SailorAttributeID sailorAttributeID = SailorAttributeID.None; sailorAttributeID < SailorAttributeID.None + 5; sailorAttributeID++)
                {
                    sum += (byte)((!_worker) ? 0 : _worker.Sailor.SailorAttributes.GetAtrribute(sailorAttributeID));
                }
                AttributeSum = sum;
                _skillValue.text = AttributeSum.ToString();
            }
        }

        protected virtual void UpdateWorkerInfo()
        {
            // Shows the workplace's key attribute, or None when there is no workplace, and shows
            // the value only when there is a worker. The GameObject is renamed after the sailor or
            // "No worker".
            UpdateAttributeValue(IWorkersAssignable?.SailorAttributeID ?? SailorAttributeID.None, _worker != null);
            name = ((bool)_worker ? _worker.Sailor.Name : "No worker");
            _guiSailorPortrait.TogglePortrait((_worker != null) ? _worker.Sailor : null);
            UpdateTooltip();
        }

        protected void ClearDisposables()
        {
            _disposables.ForEach(delegate (IDisposable t)
            {
                t.Dispose();
            });
            _disposables.Clear();
        }

        public virtual bool IsDraggable => GUISailorInteractableParams.IsDraggable;

        public RectTransform ClonedObjectToDrag { get; protected set; }

        /// <summary>
        /// Only draggable slots that hold a worker start a drag. The portrait is cloned under the
        /// shared drag holder with centered anchors, at this slot's position and the portrait's
        /// size.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsDraggable || !AssignedWorker)
            {
                return;
            }
            ClonedObjectToDrag = Instantiate(_guiSailorPortrait, MonoSingleton<GUIHub>.Me.DraggableObjectsHolder.GetComponent<RectTransform>()).GetComponent<RectTransform>();
            ClonedObjectToDrag.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            ClonedObjectToDrag.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            ClonedObjectToDrag.position = transform.position;
            ClonedObjectToDrag.sizeDelta = _guiSailorPortrait.GetComponent<RectTransform>().rect.size;
            ClonedObjectToDrag.name = "DRAG ITEM";
            // The clone's own DragnDrop is removed. blocksRaycasts off lets the pointer reach the
            // slot underneath, so OnDrop can fire there.
            Destroy(ClonedObjectToDrag.GetComponent<DragnDrop.DragnDrop>());
            CanvasGroup component = ClonedObjectToDrag.gameObject.AddComponent<CanvasGroup>();
            component.alpha = 0.5f;
            component.blocksRaycasts = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (IsDraggable && (bool)AssignedWorker)
            {
                // Converts the screen-pixel delta to canvas units; a 20-pixel move at CanvasScale
                // 2 moves the clone 10 units.
                ClonedObjectToDrag.anchoredPosition += eventData.delta / MonoSingleton<GUIHub>.Me.CanvasScale;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (IsDraggable && (bool)AssignedWorker && !(ClonedObjectToDrag == null))
            {
                Destroy(ClonedObjectToDrag.gameObject);
            }
        }

        /// <summary>
        /// Handles a drop onto this slot from another slot's clone; drops on itself, on a dynamic
        /// entry or with no clone are ignored. Example: this slot holds A and the source holds B.
        /// The source unassigns B, this slot unassigns A, A goes to the source, and B comes here.
        /// If this slot was empty, B just moves here. A dynamic source keeps its worker and
        /// receives nothing.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            DragnDrop.DragnDrop component = eventData.pointerDrag.GetComponent<DragnDrop.DragnDrop>();
            if (!component)
            {
                return;
            }
            GUISailorInteractable component2 = component.ObjectWithDraggable.GetComponent<GUISailorInteractable>();
            if (!(component2 == this) && !(component2 == null) && !(component2.ClonedObjectToDrag == null) && !GUISailorInteractableParams.IsDynamicEntry)
            {
                Tasks.TaskWorker assignedWorker = _worker;
                Tasks.TaskWorker assignedWorker2 = component2.AssignedWorker;
                if (!component2.GUISailorInteractableParams.IsDynamicEntry)
                {
                    component2.UnassignWorkerClick();
                }
                if ((bool)assignedWorker && !GUISailorInteractableParams.IsDynamicEntry)
                {
                    UnassignWorkerClick();
                    if (!component2.GUISailorInteractableParams.IsDynamicEntry)
                    {
                        component2.AssignWorkerCallback(assignedWorker);
                    }
                }
                if (!GUISailorInteractableParams.IsDynamicEntry)
                {
                    AssignWorkerCallback(assignedWorker2);
                }
                // The source's clone is destroyed here, and pointerDrag is cleared so the event
                // system no longer treats the source as being dragged.
                Destroy(component2.ClonedObjectToDrag.gameObject);
                eventData.pointerDrag = null;
            }
        }
    }
}
