// Stand-in for the Unity engine's profiler API (UnityEngine.Profiling): the game's scripts import the namespace
// but use nothing from it.
namespace UnityEngine.Profiling
{
    internal static class NamespacePlaceholder { }
}
