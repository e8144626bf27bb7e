/*
 * Connects the player ship to world objects it can interact with. Init must be called with the
 * ship refs and the encounter processor. It subscribes to two static events, which OnDestroy
 * removes, caches the motor, the registries and the workplaces panel, and collects the Riggers
 * workplaces. Entering an interaction zone stores the object's marker. Pressing interact then runs
 * its encounters, opens a loot box, or stops the ship and raises OnShipStartTrade with the port's
 * and the ship's priced trade data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encounters;
using GUIMarkerSpots;
using Initializers;
using Interactables;
using Quests;
using ShipResources;
using Trade;
using UniRx;
using UnityEngine;
using Workplaces;
using World;

namespace Ship
{
    public class ShipInteractor : MonoBehaviour
    {
        public ReactiveProperty<bool> CurrentObjectWasInteracted { get; private set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// The empty delegate lets the event be raised with no subscribers.
        /// </summary>
        public event Action<TradeData, TradeData> OnShipStartTrade = delegate { };

        private EncounterProcessor _encounterProcessor;
        private WorldObjectMarker _currentWorldObjectMarker;

        private PlayerShipRefs _playerShipRefs;
        private PlayerShipMotor _playerShipMotor;
        
        private Sailors.WorkersRegistry _playerWorkersRegistry;
        private WorkplacesRegistry _playerWorkplacesRegistry;
        
        private WorkplacesPanelGUI _workplacesPanelGUI;
        
        private List<Riggers> _sailWorkplaces = new List<Riggers>();

        /// <summary>
        /// Once the quest step call returns true, it is not called again.
        /// </summary>
        private bool _goalCompleted_StartQuest;

        public void Init(PlayerShipRefs playerShipRefs, EncounterProcessor encounterProcessor)
        {
            _encounterProcessor = encounterProcessor;
            
            // Static events hold this instance until OnDestroy removes the handlers.
            GUIMarkerSpotEntry_Screen.OnPressInteractButton += OnPressInteractButton;
            WorldObjectWithEncounterData.OnShipInInteractionZone += OnShipInInteractionZone;

            _playerShipRefs = playerShipRefs;
            _playerShipMotor = playerShipRefs.Get<PlayerShipMotor>();
            _playerWorkersRegistry = _playerShipRefs.Get<Sailors.WorkersRegistry>();
            _playerWorkplacesRegistry = _playerShipRefs.Get<WorkplacesRegistry>();
            
            _workplacesPanelGUI = FindObjectOfType<WorkplacesPanelGUI>();

            for (int i = 0; i < _playerWorkplacesRegistry.Workplaces.Length; i++)
            {
                if (_playerWorkplacesRegistry.Workplaces[i] is Riggers riggers)
                {
                    _sailWorkplaces.Add(riggers);
                }
            }
        }

        private void OnDestroy()
        {
            GUIMarkerSpotEntry_Screen.OnPressInteractButton -= OnPressInteractButton;
            WorldObjectWithEncounterData.OnShipInInteractionZone -= OnShipInInteractionZone;
        }

        private void OnShipInInteractionZone(WorldObjectWithEncounterData worldObjectWithEncounterData)
        {
            // Null or a destroyed object clears the marker; the interacted flag then keeps its
            // last value.
            _currentWorldObjectMarker = worldObjectWithEncounterData ? worldObjectWithEncounterData.WorldObjectMarker : null;
            
            if(_currentWorldObjectMarker)
            {
                // True only when the marker has a world object and its data is marked passed.
                CurrentObjectWasInteracted.Value = _currentWorldObjectMarker.WorldObject.Value && _currentWorldObjectMarker.MarkerData.IsPassed.Value;
            }
        }

        private void OnPressInteractButton()
        {
            // Needs a current marker. The three checks are independent, so one object with both
            // encounters and a trade action gets both.
            if (_currentWorldObjectMarker.WorldObject.Value is WorldObjectWithEncounterData worldObjectWithEncounterData)
            {
                if (worldObjectWithEncounterData.EncountersData != null)
                {
                    _encounterProcessor.InteractWithMarker(_currentWorldObjectMarker);
                    
                    if (!_goalCompleted_StartQuest)
                    {
                        _goalCompleted_StartQuest = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_StartExpedition);
                    }
                    
                    _playerShipMotor.ForceStop();
                    _workplacesPanelGUI.ForceAllTasksChecking();
                }
            }

            if (_currentWorldObjectMarker.WorldObject.Value is LootBox lootBox)
            {
                lootBox.OnClick();
            }

            if (_currentWorldObjectMarker.WorldObject.Value is WorldObjectWithEncounterData { InteractZone: { Action: StartTrade startTrade } })
            {
                _playerShipMotor.ForceStop();
                var prices = FindObjectOfType<TradePortsRegistry>();
                // The port's data comes first and the ship's second, both priced by the registry
                // found in the scene.
                OnShipStartTrade(prices.FillPricesInTradeData(startTrade.TradeConfig.CreateTradeData()), prices.FillPricesInTradeData(CreateShipTradeData()));
            }
        }

        // The ship's side of a trade: its cargo and crew, its gold as the money; a deal changes them by what it moved.
        private TradeData CreateShipTradeData()
        {
            var cargo = _playerShipRefs.Get<ShipResourcesHolder>();
            var data = new TradeData(new GameSetup.ResourceInSet[0], cargo.GetAmountOfResource(InteractableObjectID.Gold));
            // Gold is the money, so it is left out of the items, as are resources with no amount.
            foreach (var resource in cargo.AvailableResources.Where(r => r.Key != InteractableObjectID.Gold && r.Value.Amount.Value > 0))
            {
                data.AddTradeItem(new TradeItem(resource.Key, resource.Value.Amount.Value));
            }
            // Sailors are offered as an item counting the living workers.
            data.AddTradeItem(new TradeItem(InteractableObjectID.SailorAsInteractable, _playerWorkersRegistry.AliveWorkers.Count));

            // Snapshot of what the ship holds before the deal, gold included, for measuring
            // changes.
            var amounts = data.TradeItems.ToDictionary(t => t.Type, t => t.Amount.Value);
            amounts[InteractableObjectID.Gold] = data.Money.Value;
            data.OnDealCallback = d =>
            {
                // The union adds types that appear only after the deal; ToList copies the keys
                // first because the loop writes into amounts.
                foreach (var type in amounts.Keys.Union(d.TradeItems.Select(t => t.Type)).ToList())
                {
                    // A type missing from the deal counts as 0, so selling all of an item gives a
                    // change of minus the amount held.
                    int amount = type == InteractableObjectID.Gold ? d.Money.Value : d.TradeItems.FirstOrDefault(t => t.Type == type)?.Amount.Value ?? 0;
                    int change = amount - (amounts.TryGetValue(type, out int before) ? before : 0);
                    // Storing the new amount makes a later callback measure from this deal, not
                    // from the first one.
                    amounts[type] = amount;

                    // For example, 5 sailors before and 7 after adds 2 sailors; 50 gold before and
                    // 30 after takes 20 gold from the cargo.
                    if (type == InteractableObjectID.SailorAsInteractable)
                    {
                        if (change > 0)
                            _playerShipRefs.Get<SailorsInitializer>().AddNewSailorInGameFromQuest(change, "random", _playerShipRefs.Get<InteractableObjectsRegistry>());
                    }
                    else if (change > 0)
                        cargo.AddResource(type, change);
                    else if (change < 0)
                        cargo.TakeResource(type, -change);
                }
            };
            return data;
        }
    }
}
