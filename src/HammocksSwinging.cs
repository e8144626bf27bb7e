/*
 * While Swinging is set, each frame zeroes the z rotation and keeps the x and y angles.
 */
using UnityEngine;

public class HammocksSwinging : MonoBehaviourCached
{
    public bool Swinging;

    private void Update()
    {
        if (Swinging)
            cachedTransform.rotation = Quaternion.Euler(cachedTransform.rotation.eulerAngles.x, cachedTransform.rotation.eulerAngles.y, 0);
    }
}
