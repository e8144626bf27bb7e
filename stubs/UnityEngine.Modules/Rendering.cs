// Stand-in for the Unity engine's rendering types (UnityEngine.CoreModule graphics) as the game's scripts use them:
// renderers, materials, meshes, textures, sprites and compute buffers keep the values set on them; nothing is drawn.
// Textures hold a real pixel array.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Reading material gives back the stored material itself, unlike Unity, which gives this
        /// renderer its own copy the first time it is read so that changes do not reach other
        /// renderers sharing it.
        /// </summary>
        public Material material { get => m_Material; set => m_Material = value; }

        // The world-space box around what is drawn.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal Bounds MeshBounds(Mesh mesh)
        {
            if (mesh == null) return new Bounds(transform.position, Vector3.zero);
            Bounds local = mesh.bounds;
            Vector3 e = local.extents;
            var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter == null ? base.bounds : MeshBounds(filter.sharedMesh);
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;
        private readonly Dictionary<int, float> _blendShapeWeights = new Dictionary<int, float>();

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public override Bounds bounds => MeshBounds(m_Mesh);

        public void SetBlendShapeWeight(int index, float value) => _blendShapeWeights[index] = value;
        public float GetBlendShapeWeight(int index) => _blendShapeWeights.TryGetValue(index, out float v) ? v : 0f;
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        private bool _ownsMesh;

        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; _ownsMesh = false; } }

        // As in Unity, reading mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!_ownsMesh && m_Mesh != null)
                {
                    // The copy takes only the name and vertices, and its bounds are recomputed
                    // from those vertices, so bounds set directly on the shared mesh are lost;
                    // Unity's copy keeps all of the source mesh's data.
                    m_Mesh = new Mesh { name = m_Mesh.name + " Instance", vertices = m_Mesh.vertices };
                    _ownsMesh = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; _ownsMesh = true; }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        public Mesh() { name = ""; }

        // Setting the vertices recomputes the bounds, as Unity does.
        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set
            {
                _vertices = (Vector3[])value.Clone();
                Bounds b = _vertices.Length == 0 ? new Bounds() : new Bounds(_vertices[0], Vector3.zero);
                foreach (Vector3 v in _vertices) b.Encapsulate(v);
                bounds = b;
            }
        }

        public int vertexCount => _vertices.Length;
        public Bounds bounds { get; set; }
        /// <summary>
        /// Always 0 in this stub; Unity gives the number of blend shapes the mesh holds.
        /// </summary>
        public int blendShapeCount => 0;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        private Shader() { }

        // Ids are handed out in the order the names are first asked for, and stay the same for the run.
        public static int PropertyToID(string name)
        {
            lock (Ids)
            {
                if (!Ids.TryGetValue(name, out int id)) Ids[name] = id = Ids.Count + 1;
                return id;
            }
        }
    }

    // Properties are kept by their Shader.PropertyToID id.
    public class Material : Object
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Shader shader { get; set; }

        private T Get<T>(int id) => _values.TryGetValue(id, out object v) && v is T t ? t : default;

        public void SetInt(string name, int value) => _values[Shader.PropertyToID(name)] = value;
        public void SetInt(int nameID, int value) => _values[nameID] = value;
        public int GetInt(string name) => Get<int>(Shader.PropertyToID(name));
        public int GetInt(int nameID) => Get<int>(nameID);

        public void SetTexture(string name, Texture value) => _values[Shader.PropertyToID(name)] = value;
        public void SetTexture(int nameID, Texture value) => _values[nameID] = value;
        public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => Get<Texture>(nameID);

        public void SetColor(int nameID, Color value) => _values[nameID] = value;
        public Color GetColor(int nameID) => Get<Color>(nameID);

        public void SetBuffer(string name, ComputeBuffer value) => _values[Shader.PropertyToID(name)] = value;
        public void SetBuffer(int nameID, ComputeBuffer value) => _values[nameID] = value;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        // The pixels start cleared (transparent black).
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            name = "";
            // The format and mipChain arguments are ignored: every pixel keeps a full Color and
            // there are no mip levels, while Unity stores only the given format's channels (RGB24
            // drops alpha, Alpha8 keeps only alpha) and builds mips when mipChain is true.
            _pixels = new Color[Math.Max(0, width * height)];
        }

        public Color[] GetPixels() => (Color[])_pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < _pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, _pixels, _pixels.Length);
        }

        // Uploads to the GPU in Unity; the pixels here are already where they are read from.
        public void Apply() { }

        // Copies from the active RenderTexture; with none active it reads the screen, which here is black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture from = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    bool inside = from != null && sx >= 0 && sy >= 0 && sx < from.width && sy < from.height;
                    _pixels[dy * width + dx] = inside ? from.Pixels[sy * from.width + sx] : Color.black;
                }
        }
    }

    public class RenderTexture : Texture
    {
        internal readonly Color[] Pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            name = "";
            Pixels = new Color[Math.Max(0, width * height)];
        }

        // Where ReadPixels reads from.
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        internal void Clear(Color color)
        {
            for (int i = 0; i < Pixels.Length; i++) Pixels[i] = color;
        }
    }

    public class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's bottom-left corner.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // The pivot is given as a fraction of the rect.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) return null;
            return new Sprite
            {
                name = texture.name,
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }

    // Drawing helpers for the editor's scene view: nothing to draw here.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    // A GPU buffer: the data set on it is kept.
    public sealed class ComputeBuffer : IDisposable
    {
        private Array _data;

        public ComputeBuffer(int count, int stride)
        {
            this.count = count;
            this.stride = stride;
        }

        public int count { get; }
        public int stride { get; }

        public void SetData(Array data) => SetData(data, 0, 0, Math.Min(data.Length, count));

        public void SetData(Array data, int managedBufferStartIndex, int computeBufferStartIndex, int count)
        {
            Type element = data.GetType().GetElementType();
            // Data is kept as an array of the last element type set, and stride is not used, so
            // setting data of another element type drops all earlier contents; Unity's buffer
            // holds count times stride raw bytes and keeps them.
            if (_data == null || _data.GetType().GetElementType() != element) _data = Array.CreateInstance(element, this.count);
            Array.Copy(data, managedBufferStartIndex, _data, computeBufferStartIndex, count);
        }

        public void GetData(Array data)
        {
            if (_data != null) Array.Copy(_data, data, Math.Min(data.Length, _data.Length));
        }

        public void Release() => _data = null;
        public void Dispose() => Release();
    }

    /// <summary>
    /// ExecuteCommandBufferAsync does not use queueType or the buffer's executionFlags; Unity needs
    /// the buffer flagged AsyncCompute and runs it on a GPU compute queue after the call returns.
    /// </summary>
    public static class Graphics
    {
        // Runs the command buffer's recorded commands at once.
        public static void ExecuteCommandBufferAsync(CommandBuffer buffer, ComputeQueueType queueType) => buffer.Run();
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        [field: SerializeField] public LightShadows shadows { get; set; }
    }

    [Serializable]
    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        [SerializeField] private LOD[] m_LODs = new LOD[0];
        [SerializeField] private float m_Size = 1f;
        [SerializeField] private Vector3 m_LocalReferencePoint;

        // The group's size in local space: the largest side of the box around its renderers.
        public float size { get => m_Size; set => m_Size = value; }
        public Vector3 localReferencePoint { get => m_LocalReferencePoint; set => m_LocalReferencePoint = value; }

        public LOD[] GetLODs() => (LOD[])m_LODs.Clone();
        public void SetLODs(LOD[] lods) => m_LODs = (LOD[])lods.Clone();

        public void RecalculateBounds()
        {
            Renderer[] all = m_LODs.Where(l => l.renderers != null).SelectMany(l => l.renderers).Where(r => r != null).ToArray();
            if (all.Length == 0) return;
            Bounds b = all[0].bounds;
            foreach (Renderer r in all) b.Encapsulate(r.bounds);
            m_LocalReferencePoint = transform.InverseTransformPoint(b.center);
            Vector3 s = b.size;
            m_Size = Mathf.Max(s.x, Mathf.Max(s.y, s.z));
        }
    }
}

namespace UnityEngine.Rendering
{
    [Flags]
    public enum CommandBufferExecutionFlags { None = 0, AsyncCompute = 2 }

    public enum ComputeQueueType { Default, Background, Urgent }

    // Records commands; Graphics.ExecuteCommandBufferAsync runs them.
    public class CommandBuffer
    {
        private readonly List<Action> _commands = new List<Action>();

        public CommandBufferExecutionFlags executionFlags { get; private set; }

        public void SetExecutionFlags(CommandBufferExecutionFlags flags) => executionFlags = flags;

        // The data is taken as it is now, as Unity copies it when the command is recorded.
        public void SetBufferData(ComputeBuffer buffer, Array data, int managedBufferStartIndex, int graphicsBufferStartIndex, int count)
        {
            var copy = (Array)data.Clone();
            _commands.Add(() => buffer.SetData(copy, managedBufferStartIndex, graphicsBufferStartIndex, count));
        }

        public void Clear() => _commands.Clear();

        internal void Run()
        {
            foreach (Action command in _commands.ToArray()) command();
        }
    }
}
