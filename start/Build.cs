/*
 * Creates GameObjects, UI elements, prefabs and ScriptableObject assets from code, and fills them
 * as the inspector would. Object, Ui and Add make an object and nest it under an optional parent.
 * Prefab hands its object to EngineLoop.MakeAsset so that it stays out of the scene. Set writes
 * any serialized field by name through reflection and returns its target, so the calls chain on
 * one asset. Text and Button build on AddUi, which makes an object with a RectTransform.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    // What a scene or asset file would hold, written as code: objects, components and their serialized fields.
    public static class Build
    {
        public static GameObject Object(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            // Passing false keeps the object's local position, rotation and scale as they are, so
            // a new object sits at its parent's origin.
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component =>
            Object(name, parent).AddComponent<T>();

        public static GameObject Ui(string name, Transform parent) => Object(name, parent, typeof(RectTransform));

        public static T AddUi<T>(string name, Transform parent) where T : Component => Ui(name, parent).AddComponent<T>();

        // A prefab: kept out of the scene; Instantiate makes the live copies.
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            EngineLoop.MakeAsset(go);
            return go;
        }

        public static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        // Sets a serialized field, as the inspector does (private [SerializeField] ones and auto-property backing fields too).
        public static T Set<T>(this T target, string field, object value)
        {
            // A misspelt or renamed field fails here at once with MissingFieldException, instead
            // of leaving the asset half filled.
            FieldInfo info = FindField(target.GetType(), field)
                             ?? throw new MissingFieldException(target.GetType().Name, field);
            info.SetValue(target, value);
            return target;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            // The search walks up through each base type with DeclaredOnly, because GetField does
            // not return private fields declared on a base class. The first match, nearest the
            // derived type, wins.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                              ?? t.GetField($"<{name}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f;
            }
            return null;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            var t = AddUi<TextMeshProUGUI>(name, parent);
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, string label, Action onClick = null)
        {
            var button = AddUi<Button>(name, parent);
            button.gameObject.AddComponent<Image>();
            Text(name + "Label", button.transform, label);
            if (onClick != null)
                button.onClick.AddListener(() => onClick());
            return button;
        }

        /// <summary>
        /// Each call makes a new 1x1 texture, with a normalized pivot of zero, which is the
        /// sprite's bottom-left corner.
        /// </summary>
        public static Sprite BlankSprite(string name) => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero).Named(name);

        private static Sprite Named(this Sprite sprite, string name)
        {
            sprite.name = name;
            return sprite;
        }
    }
}
