/*
 * Repopulates the Crest ocean depth cache 0.2 seconds after Start. If the option is set, it then
 * disables the first Terrain found under this object's parent.
 */
using Crest;
using UnityEngine;

[RequireComponent(typeof(OceanDepthCache))]
public class CrestDepthCacheRestart : MonoBehaviour
{
    [SerializeField] private bool _hideTerrainOnRestart = false;
    
    private void Start()
    {
        Invoke(nameof(DelayedRestart), .2f);
    }

    private void DelayedRestart()
    {
        GetComponent<OceanDepthCache>().PopulateCache(false);

        if (_hideTerrainOnRestart)
        {
            transform.parent.GetComponentInChildren<Terrain>().enabled = false;
        }
    }
}
