// Stand-in for Unity UI Extensions (namespace UnityEngine.UI.Extensions): the members the game's scripts call.
// src itself declares types in this namespace too (AnchorType); those are not repeated here.
namespace UnityEngine.UI.Extensions
{
    public static class UIExtensionMethods
    {
        // The Canvas on this object or the nearest one above it.
        public static Canvas GetParentCanvas(this RectTransform rt)
        {
            Transform t = rt;
            while (t != null)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null)
                {
                    return canvas;
                }
                t = t.parent;
            }
            return null;
        }
    }
}
