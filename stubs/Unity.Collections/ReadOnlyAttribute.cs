// Stand-in for the Collections package (Unity.Collections, not served by NuGet here): the attribute the game's
// scripts use. It marks data a job only reads; outside jobs it has no effect.
using System;

namespace Unity.Collections
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute { }
}
