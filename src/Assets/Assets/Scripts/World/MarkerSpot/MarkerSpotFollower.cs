/*
 * Keeps a marker spot positioned on a moving transform, copying its position every frame.
 */
using UnityEngine;

namespace World
{
    public class MarkerSpotFollower : MonoBehaviour
    {
        private Transform _followTransform;

        public void Init(Transform followTransform)
        {
            _followTransform = followTransform;
        }

        private void Update()
        {
            // Unity's bool check is false when the target is unset or destroyed, so the spot then
            // stops where it last was.
            if (_followTransform)
            {
                transform.position = _followTransform.position;
            }
        }
    }
}
