/*
 * Declares four anchor sides, TOP, RIGHT, BOTTOM and LEFT, numbered 0 to 3.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public enum AnchorType
    {
        TOP,
        RIGHT,
        BOTTOM,
        LEFT
    }
}
