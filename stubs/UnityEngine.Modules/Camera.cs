// Stand-in for the Unity engine's Camera (UnityEngine.CoreModule) as the game's scripts use it: the settings are
// kept, WorldToScreenPoint and the frustum planes are the plain perspective/orthographic projection math, and
// Render() draws nothing: it clears the target texture to the background colour.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClip = 0.3f;
        [SerializeField] private float m_FarClip = 1000f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        private float? _aspect;

        // Set only while a camera renders, as in Unity.
        public static Camera current { get; private set; }

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClip; set => m_NearClip = value; }
        public float farClipPlane { get => m_FarClip; set => m_FarClip = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        [field: SerializeField] public RenderTexture targetTexture { get; set; }
        [field: SerializeField] public bool forceIntoRenderTexture { get; set; }

        // The camera fills its target: the target texture, or else the screen.
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        /// <summary>
        /// Unlike Unity, which scales these sizes by the camera's viewport rect, both sizes here
        /// always cover the whole target.
        /// </summary>
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public float aspect
        {
            get => _aspect ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight);
            set => _aspect = value;
        }

        public void Render()
        {
            current = this;
            try
            {
                targetTexture?.Clear(m_BackgroundColor);
            }
            finally
            {
                current = null;
            }
        }

        // Pixels from the bottom-left of the target; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * aspect;
            float x = halfWidth == 0f ? 0f : local.x / halfWidth;
            float y = halfHeight == 0f ? 0f : local.y / halfHeight;
            return new Vector3((x + 1f) * 0.5f * pixelWidth, (y + 1f) * 0.5f * pixelHeight, local.z);
        }

        // Left, right, bottom, top, near, far; the normals point into the view.
        internal Plane[] FrustumPlanes()
        {
            Transform t = transform;
            Vector3 p = t.position, f = t.forward, u = t.up, r = t.right;
            var planes = new Plane[6];
            if (m_Orthographic)
            {
                float hw = m_OrthographicSize * aspect, hh = m_OrthographicSize;
                planes[0] = new Plane(r, p - r * hw);
                planes[1] = new Plane(-r, p + r * hw);
                planes[2] = new Plane(u, p - u * hh);
                planes[3] = new Plane(-u, p + u * hh);
            }
            else
            {
                float tv = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad), th = tv * aspect;
                planes[0] = new Plane(Vector3.Cross(u, f - r * th), p);
                planes[1] = new Plane(Vector3.Cross(f + r * th, u), p);
                planes[2] = new Plane(Vector3.Cross(f - u * tv, r), p);
                planes[3] = new Plane(Vector3.Cross(r, f + u * tv), p);
            }
            planes[4] = new Plane(f, p + f * m_NearClip);
            planes[5] = new Plane(-f, p + f * m_FarClip);
            return planes;
        }
    }

    public struct Plane
    {
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera) => camera.FrustumPlanes();
    }
}
