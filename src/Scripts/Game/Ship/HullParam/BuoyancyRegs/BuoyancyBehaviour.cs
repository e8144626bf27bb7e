/*
 * Holds a buoyancy value that counts only while the component is enabled; when disabled, GetValue
 * returns 0.
 */
using UnityEngine;

public class BuoyancyBehaviour : MonoBehaviour
{
    [SerializeField] protected float _value;
    public float GetValue()
    {
        if (enabled)
            return _value;
        else
            return 0f;
    }
    public void SetValue(float v)
    {
        _value = v;
    }
}
