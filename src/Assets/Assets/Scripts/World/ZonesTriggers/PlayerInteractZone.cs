/*
 * Detects the player ship entering, staying in and leaving a zone through a ShipTriggerMediator
 * found in its children. It then raises local events and toggles whether interaction is possible.
 * A static CurrentInteractZone lets at most one zone claim the ship. On entry, a DOTween loop sets
 * a flag every _checkForShipStopPeriod seconds. The next stay callback uses that flag to claim the
 * zone and enable interaction. The loop stops when the ship exits. The zone also spawns its marker
 * spot when the spawner asks.
 */
using DG.Tweening;
using Quests;
using UnityEngine;

namespace World
{
    public class PlayerInteractZone : MonoBehaviour
    {
        /// <summary>
        /// Shared by all zones; overlapping zones go to whichever claims it first, and it is
        /// released only by that zone's exit.
        /// </summary>
        public static  PlayerInteractZone CurrentInteractZone { get; private set; } 

        [SerializeField] protected float _checkForShipStopPeriod = 1f;
        private float _checkForShipStopPeriodCum;
        [SerializeField] private MarkerSpot _markerSpotPrefab;
        [SerializeField] private Transform _markerSpotTransform;
        [SerializeField] private InteractZoneAction _action;

        public InteractZoneAction Action => _action;

        protected bool _doCheckingForShipStop;
        private bool _doCheckForShipStayInZone;
        protected global::Ship.ShipTriggerMediator _shipTriggerMediator;

        protected bool _interactIsPossible;
        private bool _isSubscribed;

        public event System.Action<bool> OnToggleShipInteractPossibleLocal = _ => { };
        public event System.Action OnShipEnterZoneLocal = () => { };
        public event System.Action OnShipExitZoneLocal = () => { };

        public MarkerSpot SpawnMarkerSpot(Transform islandMarker, Transform root, Vector3 interactZoneLocalPos)
        {
            if (_markerSpotPrefab == null) return null;

            MarkerSpot resultSpot = Instantiate(_markerSpotPrefab, Vector3.zero, _markerSpotTransform.rotation, root);

            // The zone's local position, the spot's local position and the marker's offset are
            // summed and then transformed by the island marker, and the result is set as the
            // spot's local position under root.
            resultSpot.transform.localPosition = islandMarker.TransformPoint(
                                 (transform.localPosition + _markerSpotTransform.localPosition + interactZoneLocalPos));

            return resultSpot;
        }

        protected virtual void Awake()
        {
            
            // Without a mediator the zone never subscribes, so it never reacts to the ship and
            // OnDestroy skips unsubscribing.
            _shipTriggerMediator = GetComponentInChildren<global::Ship.ShipTriggerMediator>();

            if (_shipTriggerMediator == null)
            {
                Debug.LogError("No ShipTriggerMediator in children of " + transform.name);
                return;
            }

            _shipTriggerMediator.OnShipEnterTrigger += OnShipEnterZone;
            _shipTriggerMediator.OnShipStayTrigger += OnShipStayZone;
            _shipTriggerMediator.OnShipExitTrigger += OnShipExitZone;
            _isSubscribed = true;
        }

        protected void OnDestroy()
        {
            if (!_isSubscribed) return;

            _shipTriggerMediator.OnShipEnterTrigger -= OnShipEnterZone;
            _shipTriggerMediator.OnShipStayTrigger -= OnShipStayZone;
            _shipTriggerMediator.OnShipExitTrigger -= OnShipExitZone;
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        protected virtual void OnShipEnterZone(global::Ship.ShipRefs shipRefs)
        {
            // An existing claim by another zone is left alone.
            if (CurrentInteractZone == null)
            {
                CurrentInteractZone = this;
            }

            _doCheckingForShipStop = true;
            // Sets the stay flag at once and starts the periodic loop, so the first stay callback
            // can already enable interaction.
            OnCheckShipForStopTimeEnd();

            OnShipEnterZoneLocal();
        }

        protected virtual void OnShipStayZone(global::Ship.PlayerShipRefs shipRefs)
        {
            // A stay callback acts only once per period tick, and only when no other zone holds
            // the claim.
            if (!_doCheckForShipStayInZone) return;
            if (CurrentInteractZone != null && CurrentInteractZone != this) return;

            CurrentInteractZone = this;
            _doCheckForShipStayInZone = false;

            // Always true here after the claim, so a stay callback can only turn interaction on;
            // turning it off happens in OnShipExitZone.
            bool v = (this == CurrentInteractZone);
            
            if (v != _interactIsPossible)
            {
                ToggleInteractPossibility(v);
            }
        }

        protected virtual void OnShipExitZone(global::Ship.ShipRefs shipRefs)
        {
            if (CurrentInteractZone == this)
            {
                CurrentInteractZone = null;
            }

            _doCheckingForShipStop = false;
            
            OnShipExitZoneLocal();

            // Toggled off every time the ship exits, even if it was already off, so listeners
            // always get the false event.
            ToggleInteractPossibility(false);
        }

        void ToggleInteractPossibility(bool v)
        {
            _interactIsPossible = v;
            OnToggleShipInteractPossibleLocal(v);

            if (v)
            {
                Debug.Log($"Player can interact with {transform.name}");
            }
            else
            {
                Debug.Log($"Player cannot interact with {transform.name}");
            }
        }

        /// <summary>
        /// Each tween runs for one period and calls this method again on completion, which re-arms
        /// the stay flag until exit clears _doCheckingForShipStop.
        /// </summary>
        void OnCheckShipForStopTimeEnd()
        {
            if (!_doCheckingForShipStop) return;

            _doCheckForShipStayInZone = true;
            DOTween.To(
                () => _checkForShipStopPeriodCum,
                (t) => {
                    _checkForShipStopPeriodCum = t;
                },
                _checkForShipStopPeriod,
                _checkForShipStopPeriod
            ).OnComplete(OnCheckShipForStopTimeEnd);
        }
    }
}
