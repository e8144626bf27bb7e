/*
 * Wraps an ink Story for one encounter. The constructor hooks error logging, resets the story
 * state and jumps to the knot. Next applies an optional choice and runs Continue until ink stops,
 * then returns the joined text with the current choices and tags. Clear removes the error handler.
 */
using System;
using System.Collections.Generic;
using Ink;
using Ink.Runtime;
using UnityEngine;

namespace BranoTo
{
    public class InkEncounterInteraction
    {
        private Story _story;
        private string _knot;

        public Story Story => _story;

        public InkEncounterInteraction(Story story, string knot)
        {
            _story = story;
            _story.onError += OnStoryError;
            _knot = knot;
            _story.ResetState();
            JumpStoryToKnot(_knot);
        }

        public void Clear()
        {
            _story.onError -= OnStoryError;
        }

        public void JumpStoryToKnot(string knot)
        {
            // ChoosePathString moves the story to the named knot; the null check covers a missing
            // story.
            _story?.ChoosePathString(knot);
        }

        public (string, Choice[], List<string>) Next(Choice choice = null)
        {
            if (_story==null)
            {
                Debug.LogError("No story");
                // Returns null choices and tags rather than empty lists.
                return("", null, null);
            }            

            if (choice != null)
            {
                // choice.index is the choice's position in the story's current choice list.
                _story.ChooseChoiceIndex(choice.index);
            }

            string resultText = String.Empty;
            // Joins every line up to the next choice point or the end of the flow into one string.
            while(_story.canContinue)
            {
                resultText += _story.Continue();
            }

            // currentTags holds only the tags of the last line continued, not those of earlier
            // lines in the loop.
            return (resultText, _story.currentChoices.ToArray(), _story.currentTags);
        }

        /// <summary>
        /// Ink errors reported through onError are written to the Unity log.
        /// </summary>
        private void OnStoryError(string s, ErrorType errorType)
        {
            Debug.Log($"Story ERROR {errorType} = {s}");
        }
    }
}
