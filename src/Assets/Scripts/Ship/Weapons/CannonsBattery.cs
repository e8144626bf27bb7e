/*
 * Groups the cannons on one ship side, passes shoot commands and ammo changes on to each of them,
 * and keeps SummaryFightSkill equal to the sum of their workplaces' crew attribute values. Init
 * subscribes to each workplace so any change recomputes the total, and Dispose releases those
 * subscriptions along with the cannons. TryToShoot reads both the targets collection and the
 * target group, so SetTargetsCollection and SetTargetGroup must be called before it.
 */
using Combat.Naval;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace ShipShooting
{
    [Serializable]
    public class CannonsBattery
    {
        public ReactiveProperty<float> SummaryFightSkill { get; private set; } = new ReactiveProperty<float>();

        public Vector2 ShootArcDot => _shootArcDot;
        public ShipCannon[] ShipCannons => _shipCannons;
        /// <summary>
        /// Reads the first cannon, so an empty cannon array throws IndexOutOfRangeException here.
        /// </summary>
        public ShipCannon CannonForStatus => _shipCannons[0];
        public CannonBatteryShipSideID CannonBatteryShipSide => _cannonBatteryShipSide;
        public Interactables.InteractableObjectID ChosenAmmoType => _chosenAmmoType;

        [SerializeField] private CannonBatteryShipSideID _cannonBatteryShipSide;
        [SerializeField] private ShipCannon[] _shipCannons;
        [SerializeField] private Vector2 _shootArcDot = new Vector2(-0.74f, 0.74f);
        private Interactables.InteractableObjectID _chosenAmmoType = Interactables.InteractableObjectID.RoundShot;

        private ShipTargetsGroup _shootTargetGroup;
        private ShipTargetsCollection _targetsCollection;

        private List<IDisposable> _disposables = new List<IDisposable>();

        private bool _isInitialized;

        public void Init()
        {
            for (int i = 0; i < _shipCannons.Length; i++)
            {
                // The incoming value is ignored and the whole sum is rebuilt from every cannon, so
                // one callback covers all workplaces.
                _shipCannons[i].CannonWorkplace.SummaryWorkersAttributes.
                    Subscribe(x =>
                    {
                        UpdateSummaryFightSkill();
                    }).AddTo(_disposables);
            }

            _isInitialized = true;
        }

        public void Dispose()
        {
            for (int i = 0; i < _shipCannons.Length; i++)
            {
                _shipCannons[i].Dispose();
            }

            _disposables.ForEach(t => t.Dispose());
            _disposables.Clear();
        }

        public void SetTargetsCollection(ShipTargetsCollection targetsCollection)
        {
            _targetsCollection = targetsCollection;
        }

        public void TryToShoot(bool shoot = true)
        {
            // Keeps only targets whose tag flags include the group's tag; with Enum.HasFlag a zero
            // tag matches every target.
            var ships = _targetsCollection.ShipTargets.Where(t => t.ShipTargetTagsID.HasFlag(_shootTargetGroup.Tag)).ToArray();

            foreach (var cannon in _shipCannons)
                cannon.TryToShoot(ChosenAmmoType, ships, shoot);
        }

        public void SetTargetGroup(ShipTargetsGroup targetsGroup)
        {
            _shootTargetGroup = targetsGroup;
        }

        public void SetCannonsAmmoType(Interactables.InteractableObjectID ammoType)
        {
            // Stored before the cannons are told to switch ammo.
            _chosenAmmoType = ammoType;

            foreach (var cannon in _shipCannons)
                cannon.SwitchAmmo();
        }

        private void UpdateSummaryFightSkill()
        {
            float summarySkill = 0;
            for (int i = 0; i < _shipCannons.Length; i++)
            {
                // Example: workplaces at 2, 3 and 5 give a SummaryFightSkill of 10.
                summarySkill += _shipCannons[i].CannonWorkplace.SummaryWorkersAttributes.Value;
            }

            SummaryFightSkill.Value = summarySkill;
        }
    }
}
