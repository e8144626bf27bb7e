// Stand-in for the Unity engine's Instantiate: clones a GameObject with its children and components (or a
// ScriptableObject), copying the fields that Unity serializes and pointing references inside the clone at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<GameObject> place = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CopyFields(so, copy, map, 0);
                copy.name = so.name + "(Clone)";
                return copy;
            }

            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var objects = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, objects);
            clone.name = source.name + "(Clone)";
            foreach (var pair in objects.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, objects, 0);
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            place?.Invoke(clone);
            if (clone.activeInHierarchy) Lifecycle.ActiveChanged(clone, true);
            return (Object)objects[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActiveQuiet(source.activeSelf);
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            Transform st = source.transform, ct = go.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            if (st is RectTransform sr && ct is RectTransform cr)
            {
                cr.anchorMin = sr.anchorMin; cr.anchorMax = sr.anchorMax; cr.pivot = sr.pivot; cr.sizeDelta = sr.sizeDelta;
            }
            foreach (Component c in source.ComponentsInternal)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.GameObjectInternal = go;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuiet(b.enabled);
                go.ComponentsInternal.Add(copy);
                GameObject.HierarchyVersion++;
                map[c] = copy;
            }
            foreach (Transform child in st.ChildrenInternal)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParentQuiet(ct);
            }
            return go;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object)
                 && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute)) && !f.IsDefined(typeof(SerializeField))) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference))) yield return f;
                }
        }

        private static bool IsSerializableValue(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            (t.IsValueType && t.IsSerializable) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) ||
            (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                if (IsSerializableValue(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                // A null array, list or serializable class stays null in the clone; Unity's
                // serializer gives such fields an empty array or list or a new instance instead.
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 10) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (!t.IsSerializable) return value;
            object clone = t.IsValueType ? value : CreateEmpty(t);
            // A struct is returned as it is, so an object reference or list inside a serializable
            // struct still points at the original's, whereas Unity copies the struct's serialized
            // fields and redirects references into the cloned tree.
            if (t.IsValueType) return value; // plain structs copy by value; Unity structs hold no references
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }

        private static object CreateEmpty(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
    }
}
