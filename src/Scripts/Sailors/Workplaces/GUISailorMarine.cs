/*
 * A marine squad slot in the GUI that shows a sailor plus two item slots. Init wires each item
 * slot to its own left and right click handlers, empties both slots, then runs the base
 * sailor-slot Init. A left click records the slot index (0 or 1) and passes that slot's
 * RectTransform, the sailor's unique id and the index to the supplied callback. A right click
 * clears the sailor's desired item for that slot in the squad. UpdateItems fills each slot with
 * the ship resource that matches the sailor's desired item.
 */
using System;
using DG.Tweening;
using Encounters;
using Interactables;
using RenderHeads.Media.AVProVideo;
using Ship;
using ShipResources;
using Sirenix.Utilities;
using Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Workplaces
{
  public class GUISailorMarine : GUISailorInteractable
  {
    /// <summary>
    /// Holds 0 for the first item slot and 1 for the second, set by both left and right clicks.
    /// </summary>
    public int LastItemSlotClickedID { get; protected set; }
    public int SquadSlotID { get; private set; }
    [SerializeField] private GUIEncounterItemSlot _itemFirst;
    [SerializeField] private GUIEncounterItemSlot _itemSecond;
    private EncountersSquad _encountersSquad;
    private ShipResourcesHolder _shipResourcesHolder;
    private Action<RectTransform, ushort, int> _onItemLeftClick;
    private static bool _goalCompleted_AssignEncounterSailorItem = false;
    
    public void Init(ShipResourcesHolder shipResourcesHolder, EncountersSquad encountersSquad, int squadSlotID,
        Action<RectTransform, ushort, int> onItemLeftClick,
        Workplace iWorkersAssignable, ReactiveProperty<TaskWorker> worker, Action<GUISailorInteractable> onClick,
        GUISailorInteractableParams guiSailorInteractableParams)
    {
      _shipResourcesHolder = shipResourcesHolder;
      _encountersSquad = encountersSquad;
      _onItemLeftClick = onItemLeftClick;

      SquadSlotID = squadSlotID;
      _itemFirst.Init(shipResourcesHolder, OnItem1LeftClick, OnItem1RightClick);
      _itemSecond.Init(shipResourcesHolder, OnItem2LeftClick, OnItem2RightClick);
      // Both slots start empty; UpdateItems assigns the real resources later.
      _itemFirst.AssignResource(null);
      _itemSecond.AssignResource(null);
      
      Init(iWorkersAssignable, worker, onClick, guiSailorInteractableParams);
    }

    /// <summary>
    /// The clicked resource id is ignored. Clicks do nothing when the slot has no worker or the
    /// worker's sailor is not in condition.
    /// </summary>
    private void OnItem1LeftClick(InteractableObjectID resourceID)
    {
      if (!_worker) return;
      if (!_worker.Sailor.SailorStats.InCondition.Value) return;
      
      LastItemSlotClickedID = 0;
      _onItemLeftClick(_itemFirst.RectTransform, _worker.Sailor.UniqueID, 0);
    }
    
    private void OnItem2LeftClick(InteractableObjectID resourceID)
    {
      if (!_worker) return;
      if (!_worker.Sailor.SailorStats.InCondition.Value) return;
      
      LastItemSlotClickedID = 1;
      _onItemLeftClick(_itemSecond.RectTransform, _worker.Sailor.UniqueID, 1);
    }

    private void OnItem1RightClick(InteractableObjectID resourceID)
    {
      if (!_worker) return;
      if (!_worker.Sailor.SailorStats.InCondition.Value) return;
      
      LastItemSlotClickedID = 0;
      // Sets the first desired item to None in the squad record keyed by the sailor's unique id.
      _encountersSquad.AllSailors[_worker.Sailor.UniqueID].SetDesiredItem_First(InteractableObjectID.None);
    }
    
    private void OnItem2RightClick(InteractableObjectID resourceID)
    {
      if (!_worker) return;
      if (!_worker.Sailor.SailorStats.InCondition.Value) return;
      
      LastItemSlotClickedID = 1;
      _encountersSquad.AllSailors[_worker.Sailor.UniqueID].SetDesiredItem_Second(InteractableObjectID.None);
    }

    /// <summary>
    /// Each slot gets the first resource whose type equals the sailor's desired item for that slot.
    /// When no resource matches, or the slot has no worker, the slot gets null, the same value Init
    /// uses for an empty slot.
    /// </summary>
    public void UpdateItems()
    {
      _itemFirst
          .AssignResource(_worker == null
              ? null
              : _shipResourcesHolder.ResourcesCollection.Resources.Find(t =>
                  t.InteractableObjectType ==
                  _encountersSquad.AllSailors[_worker.Sailor.UniqueID].DesiredItem_First));
      _itemSecond
          .AssignResource(_worker == null
              ? null
              : _shipResourcesHolder.ResourcesCollection.Resources.Find(t =>
                  t.InteractableObjectType ==
                  _encountersSquad.AllSailors[_worker.Sailor.UniqueID].DesiredItem_Second));
    }
  }
}
