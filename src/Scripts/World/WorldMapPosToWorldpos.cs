/*
 * Component that only stores a serialized world position for the inspector.
 */
using UnityEngine;

namespace World
{
    public class WorldMapPosToWorldPos : MonoBehaviour
    {
        [SerializeField] private Vector3 _worldPos;

        private void OnValidate()
        {
        }
    }
}
