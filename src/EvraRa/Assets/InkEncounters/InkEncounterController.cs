/*
 * Runs one ink encounter at a time. StartEncounter resets the GUIInk screen and builds a fresh
 * Story from the JSON asset, wrapped in InkEncounterInteraction and jumped to the knot. It then
 * calls onStoryCreated, the point where BindExternalFunction can be used, and shows the first
 * passage. Choices arrive from GUIInk's OnChoiceSelected, wired in Init, or from number keys in
 * Update. SendChoice echoes the chosen line and advances the story. After each passage the tags
 * are checked, and a "finishEncounter" tag runs the finish callback and drops the interaction,
 * which stops key input.
 */
using System;
using System.Collections.Generic;
using Ink.Runtime;
using UnityEngine;

namespace BranoTo
{
    //use Ink.Runtime.Story to display and process story path
    public class InkEncounterController : MonoBehaviour
    {
        #region Const Fields

        #endregion

        #region Fields

        /// <summary>
        /// Parsed into a new Story at every StartEncounter, so story state never carries over
        /// between encounters.
        /// </summary>
        [SerializeField] private TextAsset _inkJSONAsset;

        /// <summary>
        /// Null before the first StartEncounter and after FinishEncounter. Update and
        /// BindExternalFunction both depend on it.
        /// </summary>
        private InkEncounterInteraction _inkEncounterInteraction;

        /// <summary>
        /// Choices from the latest passage. SendChoice indexes into it and passes the chosen object
        /// back to ink.
        /// </summary>
        private Choice[] _currentChoices;
        private GUIInk _guiInk;
        private Action _onEncounterFinish;

        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Class overrides

        #endregion

        #region Interface implementations

        /// <summary>
        /// Must run before StartEncounter, which uses _guiInk. Dispose removes the subscription
        /// made here.
        /// </summary>
        public void Init(GUIInk guiInk)
        {
            _guiInk = guiInk;
            _guiInk.OnChoiceSelected += SendChoice;
        }

        /// <summary>
        /// Each overload forwards to Story.BindExternalFunction with lookaheadSafe false, telling
        /// ink the function is not safe to run during its lookahead. Every StartEncounter creates a
        /// new Story, so bindings must be made again for each encounter, typically from
        /// onStoryCreated.
        /// </summary>
        public void BindExternalFunction(string inkFunctionName, Action unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Action<int> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Action<string> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Action<int,int> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Action<bool,int> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Action<string,int> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Action<bool,string,int> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Action<bool,int,int> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Action<int,int,int> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }

        /// <summary>
        /// The Func overloads hand their return value back to ink as the result of the external
        /// call; the Action overloads return nothing.
        /// </summary>
        public void BindExternalFunction(string inkFunctionName, Func<string,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,string,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<string,int,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,string,string,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,string,string,int,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,int,string,int,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,int,int,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,string,int,int,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,int,string,string,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<bool,int,int,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,int,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<int,int,string,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }

        /// <summary>
        /// Zero-argument form, for ink functions that only read a value from the game.
        /// </summary>
        public void BindExternalFunction(string inkFunctionName, Func<object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<bool,object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<bool, string, object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<bool, int, object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<string, string, object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<bool, string, string, object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<bool, string, int, object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<bool, string, string, int, object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }
        public void BindExternalFunction(string inkFunctionName, Func<bool, string, int, int, object> unityFunction)
        {
            _inkEncounterInteraction.Story.BindExternalFunction(inkFunctionName, unityFunction, false);
        }


        #endregion

        #region Other methods

        /// <summary>
        /// Unity's object-to-bool check skips the unsubscribe when Init never ran or the GUI object
        /// was destroyed.
        /// </summary>
        public void Dispose()
        {
            if (_guiInk)
            {
                _guiInk.OnChoiceSelected -= SendChoice;
            }
        }

        /// <summary>
        /// Maps keys 1–9, top row or keypad, to indices 0–8 and key 0 to index 9. If several are
        /// pressed in one frame, the last check wins. Example: pressing 3 selects index 2, the
        /// third choice.
        /// </summary>
        private void Update()
        {
            int choiceIndex = -1;
            if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
            {
                choiceIndex = 0;
            }

            if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
            {
                choiceIndex = 1;
            }

            if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
            {
                choiceIndex = 2;
            }

            if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
            {
                choiceIndex = 3;
            }

            if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
            {
                choiceIndex = 4;
            }

            if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
            {
                choiceIndex = 5;
            }

            if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
            {
                choiceIndex = 6;
            }

            if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
            {
                choiceIndex = 7;
            }

            if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
            {
                choiceIndex = 8;
            }

            if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
            {
                choiceIndex = 9;
            }

            // Input is ignored while no encounter is running.
            if (choiceIndex != -1 && _inkEncounterInteraction != null)
            {
                SendChoice(choiceIndex);
            }
        }

        /// <summary>
        /// Returns with an error only when the knot is empty and no finish callback is given.
        /// </summary>
        public void StartEncounter(string knot, Action onStoryCreated, Action onFinish, Sprite sprite, string encounterName, string descriptionText)
        {
            if (knot == String.Empty && onFinish == null)
            {
                Debug.LogError("Knot not set");
                return;
            }

            // Clear must come before SetHeader and SetEncounterIcon, because it blanks the header
            // texts and hides the icon.
            _guiInk.Clear();
            _guiInk.SetHeader(encounterName, descriptionText);
            _guiInk.SetEncounterIcon(sprite);
            _onEncounterFinish = onFinish;
            _inkEncounterInteraction = new InkEncounterInteraction(new Story(_inkJSONAsset.text), knot);
            // Runs after the interaction exists but before the first Continue, so functions bound
            // here are in place before ink evaluates any text.
            onStoryCreated?.Invoke();
            Next();
        }
        
        /// <summary>
        /// A null choice just continues from the current point. Otherwise the choice is applied
        /// first, then all text up to the next choice point is read.
        /// </summary>
        private void Next(Choice choice = null)
        {
            (string text, Choice[] choices, List<string> tags) = _inkEncounterInteraction.Next(choice);
            ReadFromInk(text, choices, tags);
        }
        
        /// <summary>
        /// Indices past the current choice count are ignored. Example: with two choices, pressing 5
        /// gives index 4, which is dropped. The choice text is echoed before Next, so it lands in
        /// the story above the passage it leads to.
        /// </summary>
        private void SendChoice(int choiceIndexInCurrentChoices)
        {
            if (choiceIndexInCurrentChoices>= _currentChoices.Length)
            {
                return;
            }

            _guiInk.AddSelectedChoiceText(_currentChoices[choiceIndexInCurrentChoices], choiceIndexInCurrentChoices);
            Next(_currentChoices[choiceIndexInCurrentChoices]);
        }

        /// <summary>
        /// Choices are stored and the text shown before tags are handled, because a finish tag ends
        /// the encounter during that handling.
        /// </summary>
        private void ReadFromInk(string text, Choice[] choices, List<string> tags)
        {
            _currentChoices = choices;
            _guiInk.AddTextToCurrentStory(text, _currentChoices);
            HandleIncomingTags(tags);
        }

        /// <summary>
        /// The finish callback runs while the interaction still exists. Clearing it afterwards
        /// removes the error handler, and nulling it stops number-key input.
        /// </summary>
        private void FinishEncounter()
        {
            _onEncounterFinish?.Invoke();
            _inkEncounterInteraction.Clear();
            _inkEncounterInteraction = null;
            _guiInk.OnEncounterFinished();
        }

        /// <summary>
        /// Only the first "finishEncounter" tag matters; the loop returns right after it.
        /// </summary>
        private void HandleIncomingTags(List<string> tags)
        {
            foreach (string tag in tags)
            {
                if (tag=="finishEncounter")
                {
                    FinishEncounter();
                    return;
                }
            }
        }
    

        #endregion
    }
}
