/*
 * Relays this object's trigger callbacks as events for other components to subscribe to. The
 * collider is disabled in Awake and re-enabled by the Start coroutine once the object's scene is
 * the game scene.
 */
using System.Collections;
using AlvaNex;
using UnityEngine;
using Random = System.Random;

public class TriggerMediator : MonoBehaviour
{
    private Collider _collider = null;
    public event System.Action<Collider> OnTriggerEnterEvent = (a) => { };
    public event System.Action<Collider> OnTriggerStayEvent = (a) => { };
    public event System.Action<Collider> OnTriggerExitEvent = (a) => { };
    
    private void Awake()
    {
        _collider = GetComponent<Collider>();
        _collider.enabled = false;
    }

    private IEnumerator Start()
    {
        // Polls once per frame. If the object never ends up in the game scene, the collider stays
        // disabled and no events fire.
        while (gameObject.scene.name != SceneSpawner.GameSceneName)
        {
            yield return null;
        }
        _collider.enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        OnTriggerEnterEvent(other);
    }
    
    private void OnTriggerStay(Collider other)
    {
        OnTriggerStayEvent(other);
    }
    
    private void OnTriggerExit(Collider other)
    {
        OnTriggerExitEvent(other);
    }
}
