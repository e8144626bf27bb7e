/*
 * Empty MonoBehaviour; it adds no data or behaviour to its GameObject.
 */
namespace World
{
    using UnityEngine;

    public class GradualActivatorItem : MonoBehaviour
    {
    }
}
