/*
 * One resource kept on the ship: its options, its type and a reactive amount that observers can
 * watch. Add raises OnResourceAppearedOnShip only when the amount moves from zero or below to
 * above zero. Remove never lets the amount drop below zero.
 */
using System;
using Interactables;
using UniRx;
using UnityEngine;

namespace ShipResources
{
    public class Resource
    {
        public event Action<Resource> OnResourceAppearedOnShip = delegate { };

        public ResourceOptions ResourceOptions { get; private set; }
        public InteractableObjectID InteractableObjectType { get; private set; }
        public ReactiveProperty<int> Amount { get; private set; } = new ReactiveProperty<int>();

        public Resource(ResourceOptions resourceOptions, InteractableObjectID interactableObjectType, int amount)
        {
            ResourceOptions = resourceOptions;
            InteractableObjectType = interactableObjectType;
            Amount.Value = amount;
        }

        public void Add(int amount)
        {
            // E.g. an amount of 0 followed by Add(5) raises the event, while 3 followed by Add(2)
            // does not.
            bool wasAbsent = Amount.Value <= 0;
            Amount.Value += amount;

            if (wasAbsent && Amount.Value > 0)
            {
                OnResourceAppearedOnShip(this);
            }
        }

        public void Remove(int amount)
        {
            Amount.Value = Mathf.Max(0, Amount.Value - amount);
        }
    }
}
