/*
 * Abstract ScriptableObject base for interact zone actions, exposing an Inspector-set name.
 */
namespace World
{
    using UnityEngine;

    public abstract class InteractZoneAction : ScriptableObject
    {
        public string Name => _name;

        [SerializeField]
        private string _name;
    }
}
