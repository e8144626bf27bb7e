using System.Collections.Generic;
using Encounters;
using GUIMarkerSpots;
using Quests;
using UniRx;
using UnityEngine;
using Workplaces;
using World;

namespace Ship
{
    public class ShipInteractor : MonoBehaviour
    {
        public ReactiveProperty<bool> CurrentObjectWasInteracted { get; private set; } = new ReactiveProperty<bool>();

        private EncounterProcessor _encounterProcessor;
        private WorldObjectMarker _currentWorldObjectMarker;

        private PlayerShipRefs _playerShipRefs;
        private PlayerShipMotor _playerShipMotor;
        
        private Sailors.WorkersRegistry _playerWorkersRegistry;
        private WorkplacesRegistry _playerWorkplacesRegistry;
        
        private WorkplacesPanelGUI _workplacesPanelGUI;
        
        private List<Riggers> _sailWorkplaces = new List<Riggers>();

        private bool _goalCompleted_StartQuest;

        public void Init(PlayerShipRefs playerShipRefs, EncounterProcessor encounterProcessor)
        {
            _encounterProcessor = encounterProcessor;
            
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
            _currentWorldObjectMarker = worldObjectWithEncounterData ? worldObjectWithEncounterData.WorldObjectMarker : null;
            
            if(_currentWorldObjectMarker)
            {
                CurrentObjectWasInteracted.Value = _currentWorldObjectMarker.WorldObject.Value && _currentWorldObjectMarker.MarkerData.IsPassed.Value;
            }
        }

        private void OnPressInteractButton()
        {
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
        }
    }
}
