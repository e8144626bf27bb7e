/*
 * Abstract params whose CreateStat builds the Stats class named after StatID, passing this asset
 * to its constructor.
 */
using System;

namespace Stats
{
    public abstract class StatParams_ShipSystem : StatParams_Base
    {
        public override StatID StatID { get; }
        public override Stat_Base CreateStat()
        {
            return (Stat_Base) Activator.CreateInstance(Type.GetType($"Stats.{StatID}", true), new object[] { this });
        }
    }
}
