using UnityEngine;
using Crest;

namespace Ship.Buoyancy
{
    // CARDINAL_VERTICES = [0]: NW, [1]: N, [2]: NE, [3]: E, [4]: SE, [5]: S, [6]: SW, [7]: W, [8]: CENTER, [9]: Length
    public enum QuadrantType
    {
        /// <summary>
        /// NW is 0 and W is 7, going clockwise; Center is 8.
        /// </summary>
        NW,
        N,
        NE,
        E,
        SE,
        S,
        SW,
        W,
        Center,
        /// <summary>
        /// Length is 9, the number of entries before it, so it can be used as an array size.
        /// </summary>
        Length
    }
}
