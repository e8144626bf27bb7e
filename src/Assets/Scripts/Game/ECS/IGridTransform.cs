using UnityEngine;

namespace Cyvinex.GOP
{
    /// <summary>
    /// Me. I perfectly know where I am and whats around me.
    /// </summary>
    public interface IGridTransform
    {
        public Vector3 Position { get; set; }
        public Vector3 Offset { get; set; }
        /// <summary>
        /// Sizes are ints measured along each axis, while Position and Offset are floating-point
        /// vectors.
        /// </summary>
        public int SizeX { get; set; }
        public int SizeY { get; set; }
        public int SizeZ { get; set; }
    }
}
