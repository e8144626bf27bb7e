/*
 * Holds a serialized invert flag; its Update body is empty.
 */
using UnityEngine;

namespace Ship
{
    public class RudderAnimation : MonoBehaviour
    {
        [SerializeField] private bool invert;

        private void Update()
        {
        }
    }
}
