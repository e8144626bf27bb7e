/*
 * Base MonoBehaviour that caches its transform, with overridable lifecycle hooks.
 */
using UnityEngine;

public class MonoBehaviourCached : MonoBehaviour
{
    private Transform _cachedTransform;

    public Transform cachedTransform
    {
        get
        {
            // Covers access that happens before Awake has run.
            if (_cachedTransform == null)
                _cachedTransform = transform;
            return _cachedTransform;
        }
    }

    protected virtual void Awake()
    {
        _cachedTransform = transform;
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
