/*
 * Keeps a per-entity lookup of components keyed by their exact type. Subclasses override Init to
 * register the components found under the entity, calling the base first. Get builds the table
 * lazily on its first call.
 */
using System;
using System.Collections.Generic;
using Misc;
using Stats;
using UnityEngine;
using Workplaces;
using World;

namespace Ship
{
    public class EntityRefs : MonoBehaviour
    {
        protected Dictionary<Type, object> _refs = new Dictionary<Type, object>();
        [SerializeField] protected Transform _entityTransform;
        [SerializeField] protected Transform _eventsWorldRoot;
        [SerializeField] protected Transform _xzRotatableRoot;
        [SerializeField] protected Transform _sailorsRoot;
        [SerializeField] private TMPro.TextMeshPro _entityName;

        protected bool _isInitiated;

        public Transform EntityTransform => _entityTransform;
        public Transform EventsWorldRoot => _eventsWorldRoot;
        public Transform XZRotatableRoot => _xzRotatableRoot;
        public Transform SailorsRoot => _sailorsRoot;
        public TMPro.TextMeshPro EntityName => _entityName;
        public MarkerSpot MarkerSpot { get; set; }

        /// <summary>
        /// The first value stored for a type wins; later adds of the same type are ignored.
        /// </summary>
        protected void Add(Type key, object value)
        {
            if (!_refs.ContainsKey(key))
            {
                _refs.Add(key, value);
            }
        }

        /// <summary>
        /// Lookup uses the exact type T, so a FortStats stored under FortStats is not returned by
        /// Get&lt;EntityStats&gt;(). A type that was never added logs an error and returns null.
        /// </summary>
        public T Get<T>() where T : MonoBehaviour
        {
            if (!_isInitiated)
            {
                Init();
            }
            object resVal = null;
            if (_refs.TryGetValue(typeof(T), out resVal))
            {
                return resVal as T;
            }
            Debug.LogError($"Requested ref type {typeof(T)} is null ({transform.name})");
            return default;
        }

        protected virtual void Init()
        {
            Add(typeof(EntityStats), GetComponentInChildren<EntityStats>());
            _isInitiated = true;
        }
    }
}
