// Stand-in for types named in namespace UnityEngine.UI.Extensions whose source is not in src (the game's line renderer
// additions): a UI line through its points, drawn with a sprite, and the anchors that lines are drawn between.
namespace UnityEngine.UI.Extensions
{
    public class UILineRendererMC : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_points = new Vector2[0];
        [SerializeField] private Sprite m_Sprite;

        // The line's points, in the line's own rect space.
        public Vector2[] Points
        {
            get => m_points;
            set => m_points = value ?? new Vector2[0];
        }

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }
    }

    public class UILineRendererAnchor : MonoBehaviour
    {
    }
}
