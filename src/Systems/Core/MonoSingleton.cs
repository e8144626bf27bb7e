/*
 * Gives static access to the single scene instance of T, found on first use. Me returns null when
 * the scene has none.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _me;

    public static T Me
    {
        get
        {
            if (_me == null)
                _me = FindObjectOfType<T>();
            return _me;
        }
    }
}
