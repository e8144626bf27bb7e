// Stand-in for the Unity engine (UnityEngine.CoreModule): Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour and ScriptableObject, with the hierarchy, active state and lifecycle that a frame loop drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name;

        internal bool IsDestroyedInternal;
        internal event Action DestroyedInternal;

        public string name
        {
            get => this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : _name;
            set { if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => _id;

        internal void RaiseDestroyedInternal()
        {
            IsDestroyedInternal = true;
            GameObject.HierarchyVersion++;
            Action handler = DestroyedInternal;
            DestroyedInternal = null;
            handler?.Invoke();
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDestroyedInternal;

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => _id;
        public override string ToString() => $"{name} ({GetType().Name})";

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so asset objects are destroyed too; Unity
        /// refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go: go.DestroyHierarchy(); break;
                case Transform t: Debug.LogError("Can't destroy Transform component of " + t.gameObject.name); break;
                case Component c: c.gameObject.RemoveComponentInternal(c); break;
                default: obj.RaiseDestroyedInternal(); break;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go = go.transform.root.gameObject;
            go.DontDestroy = true;
            go.SceneInternal = SceneManagement.SceneManager.DontDestroyOnLoadScene;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = (T)Cloner.Clone(original, parent, true, go => { go.transform.position = position; go.transform.rotation = rotation; });
            return clone;
        }
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.SceneObjects.ToArray())
            {
                if (go.IsDestroyedInternal || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.ComponentsInternal)
                    if (type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            foreach (ScriptableObject so in ScriptableObject.Live)
                if (type.IsInstanceOfType(so)) found.Add(so);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();

        internal readonly List<Component> ComponentsInternal = new List<Component>();
        private bool _activeSelf = true;
        internal bool IsAsset;
        internal bool DontDestroy;
        internal Scene SceneInternal;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Array.Empty<Type>()) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            Transform t = rect ? new RectTransform() : new Transform();
            t.GameObjectInternal = this;
            transform = t;
            ComponentsInternal.Add(t);
            SceneInternal = SceneManager.GetActiveScene();
            SceneObjects.Add(this);
            HierarchyVersion++;
            foreach (Type type in components)
                if (type != typeof(Transform) && type != typeof(RectTransform)) AddComponent(type);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any value is accepted in this stub, while Unity logs an error for a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag simply compares the strings; Unity
        /// reports an error for a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Scene scene => transform.root.gameObject.SceneInternal;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (_activeVersion != HierarchyVersion)
                {
                    _active = !IsDestroyedInternal && !IsAsset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
                    _activeVersion = HierarchyVersion;
                }
                return _active;
            }
        }

        // Bumped by every change of an active flag, parent, component list, destruction or asset mark: activeInHierarchy and the
        // engine loop's list of behaviours are worked out again after one.
        internal static int HierarchyVersion;
        private int _activeVersion = -1;
        private bool _active;
        // What GetComponent(s)InChildren/InParent see as active: a prefab asset's objects answer by their own active flags.
        internal bool ActiveForSearch => !IsDestroyedInternal && _activeSelf && (transform.parent == null || transform.parent.gameObject.ActiveForSearch);
        public bool isStatic { get; set; }

        public bool CompareTag(string t) => tag == t;

        internal void SetActiveQuiet(bool value)
        {
            _activeSelf = value;
            HierarchyVersion++;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            HierarchyVersion++;
            bool now = activeInHierarchy;
            if (was != now) Lifecycle.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// DisallowMultipleComponent is not checked in this stub, so a second copy is always added;
        /// Unity refuses the second copy and logs an error.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.CopyFrom(transform);
                rt.GameObjectInternal = this;
                ComponentsInternal[ComponentsInternal.IndexOf(transform)] = rt;
                transform = rt;
                return rt;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.GameObjectInternal = this;
            ComponentsInternal.Add(component);
            HierarchyVersion++;
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (activeInHierarchy) Lifecycle.Awaken(component);
            return component;
        }

        internal void RemoveComponentInternal(Component c)
        {
            if (!ComponentsInternal.Contains(c)) return;
            Lifecycle.Destroying(c);
            ComponentsInternal.Remove(c);
            c.RaiseDestroyedInternal();
        }

        internal void DestroyHierarchy()
        {
            if (IsDestroyedInternal) return;
            if (activeInHierarchy) Lifecycle.ActiveChanged(this, false);
            foreach (Transform child in transform.ChildrenInternal.ToArray()) child.gameObject.DestroyHierarchy();
            foreach (Component c in ComponentsInternal.ToArray())
            {
                Lifecycle.Destroying(c);
                c.RaiseDestroyedInternal();
            }
            if (transform.parent != null) transform.parent.ChildrenInternal.Remove(transform);
            SceneObjects.Remove(this);
            RaiseDestroyedInternal();
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => ComponentsInternal.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.IsDestroyedInternal);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }
        public T[] GetComponents<T>() => ComponentsInternal.Where(c => c is T && !c.IsDestroyedInternal).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => transform.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => transform.GetComponentsInParent<T>(includeInactive);

        /// <summary>
        /// The options are ignored in this stub, so no error appears when no component has the
        /// method; with RequireReceiver, Unity logs an error in that case.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Component c in ComponentsInternal.ToArray())
                if (c is MonoBehaviour mb && !mb.IsDestroyedInternal) Lifecycle.Call(mb, methodName, value);
        }

        public static GameObject Find(string name) =>
            SceneObjects.FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.transform.GetPath().EndsWith("/" + name)));
    }

    public class Component : Object
    {
        internal GameObject GameObjectInternal;

        public GameObject gameObject => GameObjectInternal;
        public Transform transform => GameObjectInternal.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObject.GetComponents(results);

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectChildren(transform, includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        private static void CollectChildren<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.ActiveForSearch) return;
            result.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.ChildrenInternal.ToArray()) CollectChildren(child, includeInactive, result);
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.ActiveForSearch) result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            gameObject.SendMessage(methodName, value, options);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> ChildrenInternal = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal void CopyFrom(Transform t)
        {
            _parent = t._parent; _localPosition = t._localPosition; _localRotation = t._localRotation; _localScale = t._localScale;
            ChildrenInternal.AddRange(t.ChildrenInternal);
            foreach (Transform c in ChildrenInternal) c._parent = this;
            GameObject.HierarchyVersion++;
            if (_parent != null) _parent.ChildrenInternal[_parent.ChildrenInternal.IndexOf(t)] = this;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => ChildrenInternal.Count;
        public bool hasChanged { get; set; }

        public Vector3 localPosition { get => _localPosition; set { _localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => _localRotation; set { _localRotation = value.normalized; hasChanged = true; } }
        public Vector3 localScale { get => _localScale; set { _localScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);

        public void SetParent(Transform p) => SetParent(p, true);

        internal void SetParentQuiet(Transform p) { _parent = p; p.ChildrenInternal.Add(this); GameObject.HierarchyVersion++; }

        /// <summary>
        /// A parent that is this transform's own descendant is not refused in this stub; Unity
        /// refuses it and logs an error.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.ChildrenInternal.Remove(this);
            _parent = p;
            GameObject.HierarchyVersion++;
            p?.ChildrenInternal.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive != isActive) Lifecycle.ActiveChanged(gameObject, isActive);
        }

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot) { position = pos; rotation = rot; }
        public Transform GetChild(int index) => ChildrenInternal[index];
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.ChildrenInternal.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.ChildrenInternal.Remove(this);
            _parent.ChildrenInternal.Insert(Mathf.Clamp(index, 0, _parent.ChildrenInternal.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (Transform c in ChildrenInternal.ToArray()) c.SetParent(null); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.ChildrenInternal.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal string GetPath() => _parent == null ? "/" + gameObject.name : _parent.GetPath() + "/" + gameObject.name;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = _localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public IEnumerator GetEnumerator() => ChildrenInternal.ToList().GetEnumerator();
    }

    public enum Space { World, Self }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// The value is read straight from localPosition here, while Unity measures it from the
        /// anchor reference point in the parent rect, so the two differ when the anchors are not
        /// centred.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parent is RectTransform p) size += Vector2.Scale(p.rect.size, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        /// <summary>
        /// In Unity this forces the rect data to be recalculated; this stub works rect out on each
        /// read, so the call does nothing.
        /// </summary>
        public void ForceUpdateRectTransforms() { }

        public enum Axis { Horizontal, Vertical }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 d = sizeDelta;
            if (axis == Axis.Horizontal) d.x = size; else d.y = size;
            sizeDelta = d;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        internal void SetEnabledQuiet(bool value) => _enabled = value;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy) Lifecycle.EnabledChanged(mb, value);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool AwakeCalled;
        internal bool StartCalled;
        internal bool OnEnableCalled;
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal readonly List<EngineLoop.Invocation> Invocations = new List<EngineLoop.Invocation>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Coroutines.Add(co);
            co.Step();
            // As Unity: a coroutine that ends in its first step gives no Coroutine back.
            return co.IsDone ? null : co;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Lifecycle.FindMethod(GetType(), methodName).Invoke(this, null));

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Coroutines.ToArray()) if (c.Root == routine) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in Coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => Invocations.Add(new EngineLoop.Invocation(methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invocations.Add(new EngineLoop.Invocation(methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => Invocations.Clear();
        public void CancelInvoke(string methodName) => Invocations.RemoveAll(i => i.Method == methodName);
        public bool IsInvoking(string methodName) => Invocations.Any(i => i.Method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> Live = new List<ScriptableObject>();

        protected ScriptableObject() { }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Live.Add(so);
            so.DestroyedInternal += () => Live.Remove(so);
            Lifecycle.Call(so, "Awake", null);
            Lifecycle.Call(so, "OnEnable", null);
            return so;
        }
    }

    // Unity's messages, found by name and called through reflection, as the engine does.
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            Methods[(type, name)] = m;
            return m;
        }

        internal static bool Has(Object target, string name) => FindMethod(target.GetType(), name) != null;

        internal static void Call(Object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.AwakeCalled) return;
            mb.AwakeCalled = true;
            Call(mb, "Awake", null);
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.IsDestroyedInternal && !mb.OnEnableCalled)
            {
                mb.OnEnableCalled = true;
                Call(mb, "OnEnable", null);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (!mb.AwakeCalled) { Awaken(mb); return; }
            if (enabled && !mb.OnEnableCalled) { mb.OnEnableCalled = true; Call(mb, "OnEnable", null); }
            else if (!enabled && mb.OnEnableCalled) { mb.OnEnableCalled = false; Call(mb, "OnDisable", null); }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            // Awake and OnEnable for the whole subtree, parents first; OnDisable the same way.
            var all = new List<GameObject>();
            Collect(go, all);
            if (active)
            {
                foreach (GameObject g in all)
                    foreach (Component c in g.ComponentsInternal.ToArray())
                        if (c is MonoBehaviour mb && !mb.IsDestroyedInternal && g.activeInHierarchy)
                        {
                            if (!mb.AwakeCalled) Awaken(mb);
                            else if (mb.enabled && !mb.OnEnableCalled) { mb.OnEnableCalled = true; Call(mb, "OnEnable", null); }
                        }
            }
            else
            {
                foreach (GameObject g in all)
                    foreach (Component c in g.ComponentsInternal.ToArray())
                        if (c is MonoBehaviour mb)
                        {
                            mb.StopAllCoroutines();
                            if (mb.OnEnableCalled) { mb.OnEnableCalled = false; Call(mb, "OnDisable", null); }
                        }
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            if (!go.activeSelf) return;
            all.Add(go);
            foreach (Transform child in go.transform.ChildrenInternal.ToArray()) Collect(child.gameObject, all);
        }

        internal static void Destroying(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            if (mb.OnEnableCalled) { mb.OnEnableCalled = false; Call(mb, "OnDisable", null); }
            if (mb.AwakeCalled) Call(mb, "OnDestroy", null);
        }
    }
}
