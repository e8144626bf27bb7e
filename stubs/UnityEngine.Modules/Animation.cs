// Stand-in for the Unity engine's animation module (UnityEngine.AnimationModule): an Animator keeps its parameters
// and the state it was told to Play, whose normalized time runs with the frames; there is no state machine, so
// transitions and triggers do not fire by themselves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip() { name = ""; }

        public float length { get; set; } = 1f;
        public bool isLooping { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];

        public RuntimeAnimatorController() { name = ""; }

        public virtual AnimationClip[] animationClips
        {
            get => (AnimationClip[])m_Clips.Clone();
            internal set => m_Clips = value ?? new AnimationClip[0];
        }
    }

    // Replaces the controller's clips, by clip or by the original clip's name.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<AnimationClip, AnimationClip> _overrides = new Dictionary<AnimationClip, AnimationClip>();
        private RuntimeAnimatorController _controller;

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _controller;
            set { _controller = value; _overrides.Clear(); }
        }

        private AnimationClip[] OriginalClips => _controller == null ? new AnimationClip[0] : _controller.animationClips.Distinct().ToArray();

        public int overridesCount => OriginalClips.Length;

        // The controller's clips with the overrides in their places.
        public override AnimationClip[] animationClips => OriginalClips.Select(c => this[c] ?? c).ToArray();

        public AnimationClip this[string name]
        {
            get { AnimationClip original = OriginalClips.FirstOrDefault(c => c.name == name); return original == null ? null : this[original]; }
            set { AnimationClip original = OriginalClips.FirstOrDefault(c => c.name == name); if (original != null) this[original] = value; }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get => _overrides.TryGetValue(clip, out AnimationClip o) ? o : null;
            set { if (value == null) _overrides.Remove(clip); else _overrides[clip] = value; }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (var pair in overrides)
                if (pair.Key != null) this[pair.Key] = pair.Value;
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int shortNameHash, int fullPathHash, float normalizedTime, float length)
        {
            this.shortNameHash = shortNameHash;
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public int shortNameHash { get; }
        public int fullPathHash { get; }
        // How many times the state has played through: 0.5 is half way, 2 is twice.
        public float normalizedTime { get; }
        public float length { get; }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == shortNameHash || hash == fullPathHash;
        }
    }

    public class Animator : Behaviour
    {
        private sealed class Layer
        {
            public string State = "";
            public int StateHash;
            public float Time;
        }

        private static readonly List<Animator> Live = new List<Animator>();
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, Layer> _layers = new Dictionary<int, Layer>();

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private bool m_ApplyRootMotion;

        static Animator()
        {
            EngineLoop.AfterUpdate += Advance;
        }

        public Animator()
        {
            lock (Live) Live.Add(this);
            DestroyedInternal += () => { lock (Live) Live.Remove(this); };
        }

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public bool applyRootMotion { get => m_ApplyRootMotion; set => m_ApplyRootMotion = value; }
        public float speed { get; set; } = 1f;

        // Unity's hash for names: the CRC-32 of the UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        /// <summary>
        /// Any name or id is stored and read back without being declared first, and one never set,
        /// or set with another type, reads as the type's default; Unity instead warns that the
        /// parameter does not exist.
        /// </summary>
        private T Get<T>(int id) => _parameters.TryGetValue(id, out object v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => _parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _parameters[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);

        public void SetFloat(string name, float value) => _parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);

        public void SetTrigger(string name) => _parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => _parameters[id] = true;
        public void ResetTrigger(string name) => _parameters[StringToHash(name)] = false;
        public void ResetTrigger(int id) => _parameters[id] = false;

        private Layer LayerAt(int index)
        {
            if (index < 0) index = 0;
            if (!_layers.TryGetValue(index, out Layer layer)) _layers[index] = layer = new Layer();
            return layer;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime, stateName);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(stateNameHash, layer, normalizedTime, null);

        /// <summary>
        /// A layer of -1 always means layer 0 here, and a hash that names no state still becomes
        /// the current state. Unity searches the layers for the state and warns when it finds none.
        /// </summary>
        private void Play(int hash, int layer, float normalizedTime, string stateName)
        {
            Layer l = LayerAt(layer);
            bool same = l.StateHash == hash;
            l.StateHash = hash;
            l.State = stateName ?? ClipFor(hash)?.name ?? "";
            if (!float.IsNegativeInfinity(normalizedTime)) l.Time = normalizedTime * StateLength(l);
            else if (!same) l.Time = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = LayerAt(layerIndex);
            float length = StateLength(l);
            // The full path always starts with "Base Layer.", whatever the layer index; in Unity
            // it starts with the name of the queried layer.
            return new AnimatorStateInfo(l.StateHash, StringToHash("Base Layer." + l.State), length <= 0f ? 0f : l.Time / length, length);
        }

        public void Update(float deltaTime)
        {
            foreach (Layer l in _layers.Values) l.Time += deltaTime * speed;
        }

        // A state plays the clip of its name (after overrides); without one it lasts a second.
        private AnimationClip ClipFor(int hash) =>
            m_Controller?.animationClips.FirstOrDefault(c => c != null && StringToHash(c.name) == hash);

        private float StateLength(Layer l) => ClipFor(l.StateHash)?.length ?? 1f;

        private static void Advance()
        {
            Animator[] all;
            lock (Live) all = Live.ToArray();
            foreach (Animator a in all)
                if (!a.IsDestroyedInternal && a.gameObject != null && a.isActiveAndEnabled) a.Update(Time.deltaTime);
        }
    }
}
