// Stand-in for the Unity engine's UI Toolkit (UnityEngine.UIElements): the game's scripts import the namespace but
// use nothing from it.
namespace UnityEngine.UIElements
{
    internal static class NamespacePlaceholder { }
}
