/*
 * Tracks one sailor's two item slots during an encounter. Desired items are set first, and
 * SetReadinessState then copies them into the reactive assigned slots or clears those slots. Each
 * change of an assigned slot pushes both items to the sailor's attributes and looks up matching
 * entries in the resource collection. Dispose ends those subscriptions.
 */
using Interactables;
using ShipResources;
using System;
using System.Collections.Generic;
using UniRx;

namespace Encounters
{
    public class EncounterSailor {
        /// <summary>
        /// Desired items are only stored here; they reach the assigned slots, and so the sailor's
        /// attributes, through SetReadinessState.
        /// </summary>
        private InteractableObjectID _desiredItem_First;
        private InteractableObjectID _desiredItem_Second;

        private ResourcesCollectionSO _resourcesCollection;

        public Sailor Sailor { get; private set; }
        public ResourceInCollection FirstItemResourceOptions { get; private set; }
        public ResourceInCollection SecondItemResourceOptions { get; private set; }
        public InteractableObjectID DesiredItem_First => _desiredItem_First;
        public InteractableObjectID DesiredItem_Second => _desiredItem_Second;

        public void SetDesiredItem_First(InteractableObjectID itemID) {
            _desiredItem_First = itemID;
            // The event is static and shared by every sailor, so handlers receive the item but not
            // which sailor changed it.
            OnDesiredItemChanged_First(_desiredItem_First);
        }
        public void SetDesiredItem_Second(InteractableObjectID itemID) {
            _desiredItem_Second = itemID;
            OnDesiredItemChanged_Second(_desiredItem_Second);
        }

        public ReactiveProperty<InteractableObjectID> AssignedItem_First { get; private set; } = new ReactiveProperty<InteractableObjectID>();
        public ReactiveProperty<InteractableObjectID> AssignedItem_Second { get; private set; } = new ReactiveProperty<InteractableObjectID>();
        public ReactiveProperty<bool> IsInActiveGroup { get; private set; } = new ReactiveProperty<bool>();

        private List<IDisposable> _disposables = new List<IDisposable>();

        public static Action<InteractableObjectID> OnDesiredItemChanged_First = (a) => { };
        public static Action<InteractableObjectID> OnDesiredItemChanged_Second = (a) => { };


        public EncounterSailor(Sailor sailor, ResourcesCollectionSO resourcesCollection) {
            Sailor = sailor;
            _resourcesCollection = resourcesCollection;
            // A UniRx ReactiveProperty sends its current value on subscription, so
            // OnAssignedItemsChanged already runs here, once per slot, with both slots at their
            // default.
            AssignedItem_First.Subscribe(x => OnAssignedItemsChanged()).AddTo(_disposables);
            AssignedItem_Second.Subscribe(x => OnAssignedItemsChanged()).AddTo(_disposables);
        }

        public void Dispose() {
            _disposables.DisposeAndClear();
        }

        public void SetReadinessState(bool v) {
            // True copies the desired items in and false resets both to None; assigning the value
            // a slot already holds raises no notification.
            AssignedItem_First.Value = v ? _desiredItem_First : InteractableObjectID.None;
            AssignedItem_Second.Value = v ? _desiredItem_Second : InteractableObjectID.None;
        }

        private void OnAssignedItemsChanged() {
            Sailor.SailorAttributes.OnEquipmentUpdate(AssignedItem_First.Value, AssignedItem_Second.Value);

            // When nothing matches, for example None with no entry of its own, the previous
            // resource options are kept rather than cleared.
            ResourceInCollection resource = _resourcesCollection.Resources.Find(t => t.InteractableObjectType == AssignedItem_First.Value);
            if (resource != null) {
                FirstItemResourceOptions = resource;
            }

            resource = _resourcesCollection.Resources.Find(t => t.InteractableObjectType == AssignedItem_Second.Value);
            if (resource != null) {
                SecondItemResourceOptions = resource;
            }
        }

        public string SailorStringInfo() {
            // Example: a sailor named Cook gives <link=!Cook>Cook</link>.
            return "<link=!" + Sailor.Name + ">" + Sailor.Name + "</link>";
        }
    }
}
