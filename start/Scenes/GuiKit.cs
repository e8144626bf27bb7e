using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    // A listener as Unity serializes it on a Button's onClick or an EventTrigger entry: target object, method name, argument.
    [Serializable]
    public class GuiCall
    {
        public UnityEngine.Object Target;
        public string Method;
        public string Argument;

        /// <summary>
        /// Calls the first public instance method with this name and 0 or 1 parameters. A null
        /// Argument means no parameter, while an empty string counts as one. First throws if no
        /// method matches.
        /// </summary>
        public void Invoke()
        {
            int count = Argument == null ? 0 : 1;
            MethodInfo method = Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .First(m => m.Name == Method && m.GetParameters().Length == count);
            // Enum arguments are parsed by name; anything else uses Convert with the invariant
            // culture.
            object[] args = count == 0 ? null : new[] { Parse(Argument, method.GetParameters()[0].ParameterType) };
            try
            {
                method.Invoke(Target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Rethrows the method's own exception with its original stack trace, not the
                // reflection wrapper.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static object Parse(string text, Type type) =>
            type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    // The serialized listeners of a Button (onClick), Toggle or Slider (onValueChanged) and of an EventTrigger (pointer enter, exit).
    public class GuiCalls : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private List<GuiCall> _click = new List<GuiCall>();
        [SerializeField] private List<GuiCall> _enter = new List<GuiCall>();
        [SerializeField] private List<GuiCall> _exit = new List<GuiCall>();

        public List<GuiCall> Click => _click;
        public List<GuiCall> Enter => _enter;
        public List<GuiCall> Exit => _exit;

        private void Awake()
        {
            // Lists are read at event time, so calls added after Awake still run.
            GetComponent<Button>()?.onClick.AddListener(() => Run(_click));
            // The new toggle or slider value is ignored; any change runs the click list.
            GetComponent<Toggle>()?.onValueChanged.AddListener(_ => Run(_click));
            GetComponent<Slider>()?.onValueChanged.AddListener(_ => Run(_click));
        }

        public void OnPointerEnter(PointerEventData eventData) => Run(_enter);

        public void OnPointerExit(PointerEventData eventData) => Run(_exit);

        private static void Run(List<GuiCall> calls)
        {
            // A copy is iterated, so a call that edits the list does not break the loop.
            foreach (GuiCall call in calls.ToArray())
                call.Invoke();
        }
    }

    // Names each copy that Instantiate makes of a list entry by its place among the copies ("Region_0", "Region_1"), so that
    // the player can click one by name.
    public class GuiIndexedName : MonoBehaviour
    {
        [SerializeField] private string _baseName;

        public static void Add(Component prefab) => prefab.gameObject.AddComponent<GuiIndexedName>()._baseName = prefab.name;

        private void Awake()
        {
            int index = 0;
            // Without a parent it walks its own children and never meets itself, so every match
            // among them is counted.
            foreach (Transform sibling in transform.parent != null ? transform.parent : transform)
            {
                if (sibling == transform)
                    break;
                if (sibling.GetComponent<GuiIndexedName>()?._baseName == _baseName)
                    index++;
            }
            // "Region" with two earlier copies among its siblings becomes "Region_2".
            gameObject.name = $"{_baseName}_{index}";
        }
    }

    // Helpers for the GUI part: screens on their canvases, buttons with their listeners, tooltips, and the filling of the
    // serialized fields that hold plain UI elements (texts, images, groups, roots, blank sprites) with children named after them.
    public static class Gui
    {
        /// <summary>
        /// Only types from this assembly are walked and recursively filled.
        /// </summary>
        private static readonly Assembly GameAssembly = typeof(ScreenGUI).Assembly;

        // A top-level screen on its own canvas, shown or hidden by the canvas.
        public static T Screen<T>(string name, Transform parent, bool shown, bool managed = false) where T : ScreenGUI
        {
            GameObject go = Build.Ui(name, parent);
            var canvas = go.AddComponent<Canvas>();
            canvas.enabled = shown;
            var screen = go.AddComponent<T>();
            screen.Set("_canvas", canvas).Set("VisualsRect", go.transform as RectTransform).Set("_managedByOverlayManager", managed);
            return screen;
        }

        // A screen nested in another canvas, shown or hidden by its canvas group.
        public static T Panel<T>(string name, Transform parent, bool shown) where T : ScreenGUI
        {
            GameObject go = Build.Ui(name, parent);
            var group = go.AddComponent<CanvasGroup>();
            group.SetVisibility(shown);
            var screen = go.AddComponent<T>();
            screen.Set("_canvasGroup", group).Set("VisualsRect", go.transform as RectTransform);
            return screen;
        }

        public static Canvas Canvas(string name, Transform parent) => Build.AddUi<Canvas>(name, parent);

        public static CanvasGroup Group(string name, Transform parent, bool shown = true)
        {
            var group = Build.AddUi<CanvasGroup>(name, parent);
            group.SetVisibility(shown);
            return group;
        }

        public static Image Image(string name, Transform parent) => Build.AddUi<Image>(name, parent);

        public static RectTransform Rect(string name, Transform parent, float width = 100, float height = 100)
        {
            var rect = (RectTransform)Build.Ui(name, parent).transform;
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        // A clickable: Button with its image; the label is the text the button shows.
        public static Button Button(string name, Transform parent, string label = null)
        {
            var button = Build.AddUi<Button>(name, parent);
            button.targetGraphic = button.gameObject.AddComponent<Image>();
            button.gameObject.AddComponent<GuiCalls>();
            if (label != null)
                Build.Text(name + "Label", button.transform, label);
            return button;
        }

        // A hover area that shows its tooltip through the TooltipManager.
        public static Tooltip Tooltip(string name, Transform parent, string header = "", string body = "")
        {
            GameObject go = Build.Ui(name, parent);
            go.AddComponent<Image>();
            var tooltip = go.AddComponent<Tooltip>();
            tooltip.TooltipData.Header = header;
            tooltip.TooltipData.Body = body;
            // The tooltip is linked by field name, so "_tooltip" must match the component's field.
            go.AddComponent<PointerInteractableForTooltip>().Set("_tooltip", tooltip);
            return tooltip;
        }

        // A tooltip on an object that is already there (a button, an image).
        public static Tooltip TooltipOn(Component on, string header = "", string body = "")
        {
            var tooltip = on.gameObject.AddComponent<Tooltip>();
            tooltip.TooltipData.Header = header;
            tooltip.TooltipData.Body = body;
            on.gameObject.AddComponent<PointerInteractableForTooltip>().Set("_tooltip", tooltip);
            return tooltip;
        }

        public static T OnClick<T>(this T clickable, UnityEngine.Object target, string method, object argument = null) where T : Component
        {
            Calls(clickable.gameObject).Click.Add(Call(target, method, argument));
            return clickable;
        }

        public static T OnHover<T>(this T hoverable, UnityEngine.Object target, string enter, string exit = null, object enterArgument = null,
            object exitArgument = null) where T : Component
        {
            GuiCalls calls = Calls(hoverable.gameObject);
            if (enter != null)
                calls.Enter.Add(Call(target, enter, enterArgument));
            if (exit != null)
                calls.Exit.Add(Call(target, exit, exitArgument));
            return hoverable;
        }

        private static GuiCalls Calls(GameObject go)
        {
            GuiCalls calls = go.GetComponent<GuiCalls>();
            // Unity's == is used instead of ??, which would let a destroyed component through.
            return calls != null ? calls : go.AddComponent<GuiCalls>();
        }

        private static GuiCall Call(UnityEngine.Object target, string method, object argument) =>
            new GuiCall { Target = target, Method = method, Argument = argument == null ? null : Convert.ToString(argument, System.Globalization.CultureInfo.InvariantCulture) };

        // A prefab holding T, its plain UI fields filled (or left for the caller to fill after setting its own).
        public static T Prefab<T>(string name, bool fill = true) where T : Component => (T)Prefab(typeof(T), name, fill);

        private static Component Prefab(Type type, string name, bool fill = true)
        {
            GameObject go = Build.Prefab(name, typeof(RectTransform));
            Component component = go.AddComponent(type);
            // GUISailorInteractable prefabs are not given indexed names.
            if (!typeof(Workplaces.GUISailorInteractable).IsAssignableFrom(type))
                GuiIndexedName.Add(component);
            return fill ? Fill(component) : component;
        }

        public static T Add<T>(this Component on) where T : Component => on.gameObject.AddComponent<T>();

        // Fills the serialized fields still empty, as a scene's author would: texts, images, buttons, groups, roots and
        // tooltips as children named after their fields (under the given parent), blank sprites and textures, plain helper
        // components (filled in turn), prefabs for the fields named so; empty arrays, lists and strings as Unity leaves them.
        // Screens, data assets and references to other objects are left for the caller.
        public static T Fill<T>(T component, Transform under = null) where T : Component
        {
            Fill(component, under ?? component.transform, 0);
            return component;
        }

        private static void Fill(Component component, Transform parent, int depth)
        {
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                object value = field.GetValue(component);
                // Already-set fields are kept. Unity's null check means missing or destroyed
                // references get refilled.
                if (value is UnityEngine.Object o ? o != null : value != null)
                    continue;
                object made = Make(field, component, parent, depth);
                // Make returns null for what it leaves to the caller, and the field stays
                // untouched.
                if (made != null)
                    field.SetValue(component, made);
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Stops below ScreenGUI, so the screen's own fields such as _canvas are never filled
            // here.
            for (Type t = type; t != null && t.Assembly == GameAssembly && t != typeof(ScreenGUI); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // && binds first. Readonly and NonSerialized fields are skipped, and so are
                    // compiler-generated ones without [SerializeField]. Backing fields marked for
                    // serialization stay.
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute)) && !f.IsDefined(typeof(SerializeField)))
                        continue;
                    // Mirrors Unity's rule: public or marked SerializeField.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        yield return f;
                }
        }

        private static readonly string[] OwnRectNames = { "_rect", "rect", "RectTransform", "_rectTransform" };

        private static object Make(FieldInfo field, Component owner, Transform parent, int depth)
        {
            Type type = field.FieldType;
            string name = Name(field.Name);
            // "prefab" anywhere in the field name, in any case.
            bool prefab = field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;

            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(Sprite)) return Build.BlankSprite(name);
            if (type == typeof(Texture2D)) return new Texture2D(4, 4);
            // Other plain values become new objects only if they are serializable classes with a
            // parameterless constructor and not dictionaries. Structs keep their defaults.
            if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
                return type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null && !typeof(IDictionary).IsAssignableFrom(type)
                    ? Activator.CreateInstance(type) : null;
            // Plain values above are filled at any depth; past 6 levels, component fields stay
            // null to stop cycles.
            if (depth > 6) return null;

            // These names point at the owner's own RectTransform instead of a new child.
            if (type == typeof(RectTransform) && OwnRectNames.Contains(field.Name)) return owner.transform as RectTransform;
            if (type == typeof(Transform) || type == typeof(RectTransform)) return Build.Ui(name, parent).transform;
            // A prefab-named GameObject is left for the caller.
            if (type == typeof(GameObject)) return prefab ? null : Build.Ui(name, parent);
            if (typeof(TMP_Text).IsAssignableFrom(type)) return Build.Text(name, parent);
            if (type == typeof(Button)) return Button(name, parent);
            if (type == typeof(Tooltip)) return Tooltip(name, parent);
            if (!typeof(Component).IsAssignableFrom(type) || typeof(ScreenGUI).IsAssignableFrom(type) || type.IsAbstract) return null;
            if (prefab) return Prefab(type, name);

            Component made = Build.Ui(name, parent).AddComponent(type);
            // Only this assembly's components are filled further, under their own transform.
            if (type.Assembly == GameAssembly)
                Fill(made, made.transform, depth + 1);
            return made;
        }

        private static string Name(string field)
        {
            string n = field.TrimStart('_');
            // "_itemIcon" gives "ItemIcon"; a name of only underscores is kept as it is.
            return n.Length == 0 ? field : char.ToUpperInvariant(n[0]) + n.Substring(1);
        }
    }
}
