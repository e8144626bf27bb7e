/*
 * Component holding a target transform and an offset that Start sets to zero.
 */
using UnityEngine;

namespace DemoVideo
{
    public class FollowPos : MonoBehaviour
    {
        public Transform TraToFollow;

        private Vector3 _initialOffset;
        
        void Start()
        {
            _initialOffset = Vector3.zero;
        }

        void LateUpdate()
        {

        }
    }
}
