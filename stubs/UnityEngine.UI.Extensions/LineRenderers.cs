// Stand-in for types named in namespace UnityEngine.UI.Extensions whose source is not in src (the game's line renderer
// additions); src only declares fields of them, so they are plain components here.
namespace UnityEngine.UI.Extensions
{
    public class UILineRendererMC : MaskableGraphic
    {
    }

    public class UILineRendererAnchor : MonoBehaviour
    {
    }
}
