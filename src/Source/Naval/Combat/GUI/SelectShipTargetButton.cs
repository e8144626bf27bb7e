/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Combat.Naval
{
    public class SelectShipTargetButton : MonoBehaviour
    {
        
    }
}
