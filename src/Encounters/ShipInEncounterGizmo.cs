/*
 * Encounter entry used as the ship marker. Blocking only toggles its button's interactability, and
 * hovering scales it to 1.1 over 0.2 seconds, then back to 1 when the pointer leaves.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Encounters
{
    [Serializable, ExecuteAlways()]
    public class ShipInEncounterGizmo : GUIEncounterEntry
    {
        public RectTransform RectTransform;
        private Action<Vector3> _onPositionChanged = (Vector3 a) => { };

        public void Init(Action<Vector3> onPositionChanged)
        {
            _onPositionChanged = onPositionChanged;

        }

        public override void Block(bool block)
        {
            _button.interactable = !block;
        }

        protected override void CheckHoverState()
        {
            RectTransform.DOScale(_wasHoveredAtThisFrame ? Vector3.one * 1.1f : Vector3.one, 0.2f);
        }
    }
}
