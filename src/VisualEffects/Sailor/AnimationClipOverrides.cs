/*
 * Holds a list of animation clip pairs, with a constructor that sets the starting capacity.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>>
{
    public AnimationClipOverrides(int capacity) : base(capacity)
    {
    }
}
