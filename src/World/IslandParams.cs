/*
 * Serializable world object parameters for islands; the class adds nothing beyond passing the ID
 * to the base.
 */
namespace World
{
    using System;

    [Serializable]
    public class IslandParams : WorldObjectParams
    {
        public IslandParams(WorldObjectID id) : base (id)
        {
        }
    }
}
