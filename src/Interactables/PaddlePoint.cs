/*
 * Interactable object exposing a serialized Renderer for other code.
 */
using UnityEngine;

namespace Interactables
{
    public class PaddlePoint : InteractableObject
    {
        [SerializeField] private Renderer _renderer;

        public Renderer Renderer => _renderer;
    }
}
