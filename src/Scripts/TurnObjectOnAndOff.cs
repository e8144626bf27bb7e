/*
 * Activates or deactivates one target GameObject, which is set in the inspector or through
 * SetObject.
 */
using UnityEngine;

public class TurnObjectOnAndOff : MonoBehaviour
{
    [SerializeField] private GameObject _object = null;

    public void SetObject(GameObject go)
    {
        _object = go;
    }
    
    public void TurnOn()
    {
        _object.SetActive(true);
    }

    public void TurnOff()
    {
        _object.SetActive(false);
    }
}
