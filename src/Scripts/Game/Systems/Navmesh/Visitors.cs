using UnityEngine;
using ShipResources;
using Sirenix.OdinInspector;

namespace EldaTro
{
    /// <summary>
    /// Holds a visitor movement data.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Stationary is 0, so it is also the default value.
        /// </summary>
        Stationary, // default
        Moving, // for an ordinary movement on the node grid
        LerpingIntoAction, // used by the visitors to smoothly transit sub task into a different rotation to perform it - harpoon, spear, lever etc.
        MovingThroughConnection, // for using a connection to travel further
        LerpingIntoConnection
    }
}
