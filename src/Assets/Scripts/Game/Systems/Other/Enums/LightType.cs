/*
 * Declares Misc.LightType with None, Sun and Moon, numbered 0 to 2.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Misc
{
    public enum LightType
    {
        None, Sun, Moon
    }
}
