/*
 * Tracks the ship crossing the map edge in two steps: a pre-trigger must be entered before the
 * matching outer trigger counts. Init collects the child triggers, subscribes to the static border
 * event and to quest completion, and creates the state array, so it must run before any border
 * event arrives. A completed crossing shows victory when all scenario quests are done and the
 * direction is East; otherwise it raises OnShipTurnBack.
 */
using System;
using System.Linq;
using Quests;
using UnityEngine;

namespace WorldMap {
    public class MapBorders : MonoBehaviour {
        [SerializeField]
        private MapBorderTrigger[] _triggers;
        [SerializeField]
        private MapBorderTrigger[] _preTriggers;
        /// <summary>
        /// One flag per direction, indexed by (int)Direction and sized 4, so Direction values must
        /// stay in 0..3; at most one flag is set at a time.
        /// </summary>
        private bool[] _preTriggeredStates;

        private QuestsHolder _questsHolder;
        private bool _allScenarioQuestsCompleted;
        
        public static event Action OnShipTurnBack = () => { };

        public void Init() {
            _preTriggeredStates = new bool[4];
            _preTriggers = GetComponentsInChildren<MapBorderTrigger>().Where(t => t.IsPretrigger).ToArray();
            _triggers = GetComponentsInChildren<MapBorderTrigger>().Where(t => !t.IsPretrigger).ToArray();

            MapBorderTrigger.OnShipTriggerMapBorder += OnShipTriggerBorder;

            _questsHolder = FindObjectOfType<QuestsHolder>();

            _questsHolder.OnAllScenarioQuestsCompleted += OnAllScenarioQuestsCompleted;
            
            // Covers quests that were already complete before the subscription, whose completion
            // event would otherwise be missed.
            if (_questsHolder.AllScenarioQuests.Count(t => !t.IsComplete) == 0) {
                OnAllScenarioQuestsCompleted();
            }
        }

        private void OnDisable() {
            MapBorderTrigger.OnShipTriggerMapBorder -= OnShipTriggerBorder;
            _questsHolder.OnAllScenarioQuestsCompleted -= OnAllScenarioQuestsCompleted;
        }

        private void OnAllScenarioQuestsCompleted() => _allScenarioQuestsCompleted = true;

        private void OnShipTriggerBorder(Direction direction, bool isPretrigger) {
            if (isPretrigger) {
                // Re-entering the same pre-trigger does nothing; entering another one clears all
                // flags so only the latest direction stays armed.
                if (!_preTriggeredStates[(int) direction]) {
                    for (int i = 0; i < _preTriggeredStates.Length; i++) {
                        _preTriggeredStates[i] = false;
                    }

                    _preTriggeredStates[(int) direction] = true;
                    Debug.Log($"Ship is pretriggered to {direction}");
                }
            } else {
                // An outer trigger is ignored unless its own direction is armed; for example,
                // pre-trigger North followed by trigger East does nothing.
                if (_preTriggeredStates[(int) direction]) {
                    Debug.Log($"Ship is triggered to {direction}");
                    // Clearing every flag means the next crossing needs a fresh pre-trigger.
                    for (int i = 0; i < _preTriggeredStates.Length; i++) {
                        _preTriggeredStates[i] = false;
                    }

                    if (_allScenarioQuestsCompleted && direction == Direction.East) {
                        GUIHub.Me.ShowVictory();
                    } else {
                        OnShipTurnBack();
                    }
                }
            }
        }
    }
}
