/*
 * Bit-flag tags for ship target parts, so Hull, Guns and Sails can combine in one mask.
 */
using System;

namespace Combat.Naval
{
    [Flags]
    public enum ShipTargetTagsID
    {
        Hull = 1,
        Guns = 2,
        Sails = 4,
    }
}
