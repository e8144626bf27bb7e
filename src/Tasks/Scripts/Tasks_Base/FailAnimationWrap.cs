/*
 * A serializable pairing of an animation clip with a duration, set in the inspector and read
 * through properties.
 */
using System;
using UnityEngine;

namespace Tasks
{
    [Serializable]
    public class FailAnimationWrap
    {
        [SerializeField] private AnimationClip _animation;
        [SerializeField] private float _duration;

        public AnimationClip Animation => _animation;
        public float Duration => _duration;
    }
}
