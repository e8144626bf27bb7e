// Stand-in for the Unity engine's assertions (UnityEngine.Assertions): the game's scripts import the namespace but
// use nothing from it.
namespace UnityEngine.Assertions
{
    internal static class NamespacePlaceholder { }
}
