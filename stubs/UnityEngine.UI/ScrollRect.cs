// Stand-in for UnityEngine.UI (Unity UI): the scroll view keeps its references and positions; nothing scrolls by itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        private Vector2 m_NormalizedPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set { m_HorizontalScrollbar = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { m_VerticalScrollbar = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set
            {
                // The position is only stored and handed to the scrollbar; unlike Unity, the
                // content is not moved, and the position is not read back from where the content
                // sits.
                m_NormalizedPosition = new Vector2(value, m_NormalizedPosition.y);
                if (m_HorizontalScrollbar != null)
                {
                    m_HorizontalScrollbar.value = value;
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set
            {
                m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, value);
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.value = value;
                }
            }
        }

        protected virtual void LateUpdate()
        {
        }

        public virtual void Rebuild(CanvasUpdate executing)
        {
        }
    }
}
