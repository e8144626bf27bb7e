/*
 * Relays trigger enter, stay and exit notifications from the TriggerMediator on the same object as
 * events carrying the ship's player reference registry. Colliders without a ShipRefForTrigger are
 * logged as errors and dropped. Because of the cast, a ship whose registry is not a PlayerShipRefs
 * is reported with null.
 */
using System;
using UnityEngine;

namespace Ship
{
    [RequireComponent(typeof(TriggerMediator))]
    public class ShipTriggerMediator : MonoBehaviour
    {
        TriggerMediator _triggerMediator;

        /// <summary>
        /// Handlers are attached here and removed in OnDestroy, pairing each subscription with its
        /// removal.
        /// </summary>
        void Awake()
        {
            _triggerMediator = GetComponent<TriggerMediator>();
            _triggerMediator.OnTriggerEnterEvent += OnShipEnter;
            _triggerMediator.OnTriggerStayEvent += OnShipStay;
            _triggerMediator.OnTriggerExitEvent += OnShipExit;
        }

        void OnDestroy()
        {
            _triggerMediator.OnTriggerEnterEvent -= OnShipEnter;
            _triggerMediator.OnTriggerStayEvent -= OnShipStay;
            _triggerMediator.OnTriggerExitEvent -= OnShipExit;
        }

        /// <summary>
        /// Starting with empty handlers lets the relays invoke these events without a null check
        /// when nobody subscribes.
        /// </summary>
        public event Action<PlayerShipRefs> OnShipEnterTrigger = (a) => { };
        public event Action<PlayerShipRefs> OnShipStayTrigger = (a) => { };
        public event Action<PlayerShipRefs> OnShipExitTrigger = (a) => { };

        private void OnShipEnter(Collider shipColl)
        {
            ShipRefForTrigger shipRef = GetShipRef(shipColl);

            if (shipRef == null)
                return;

            OnShipEnterTrigger(shipRef.ShipRefs as PlayerShipRefs);
        }
        private void OnShipStay(Collider shipColl)
        {
            ShipRefForTrigger shipRef = GetShipRef(shipColl);

            if (shipRef == null)
                return;


            OnShipStayTrigger(shipRef.ShipRefs as PlayerShipRefs);
        }
        private void OnShipExit(Collider shipColl)
        {
            ShipRefForTrigger shipRef = GetShipRef(shipColl);

            if (shipRef == null)
                return;

            OnShipExitTrigger(shipRef.ShipRefs as PlayerShipRefs);
        }

        private ShipRefForTrigger GetShipRef(Collider coll)
        {
            var shipRef = coll.GetComponent<ShipRefForTrigger>();

            if (shipRef == null)
                Debug.LogError($"No ship ref for trigger in {coll}");

            return shipRef;
        }
    }
}
