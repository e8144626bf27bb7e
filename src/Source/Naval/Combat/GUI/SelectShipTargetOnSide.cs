/*
 * An empty MonoBehaviour component that declares no members at all.
 */
using Ship;
using Stats;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.Naval
{
    public class SelectShipTargetOnSide : MonoBehaviour
    {
        
    }
}
