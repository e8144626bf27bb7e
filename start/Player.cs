/*
 * Reads game commands one per line and carries them out on the running game. Run loops over input
 * lines. Do splits each line into a verb and an argument and hands it to a handler that sends UI
 * pointer events, presses simulated keys, moves the mouse or wheel, or writes out the camera,
 * world markers or screen texts. Most handlers end by stepping the engine with Frames, so the game
 * reacts before the next command is read. Pointer, drag and typing commands find their target by
 * name or path suffix, and only among objects that Visible accepts. Lookup failures and some bad
 * arguments are written as lines starting with "?" instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    // The player's side of the host: one typed command a line, carried out on the running game.
    public class Player
    {
        /// <summary>
        /// Receives every result line and every "?" message.
        /// </summary>
        private readonly TextWriter _out;

        public Player(TextWriter output)
        {
            _out = output;
        }

        public bool Quit { get; private set; }

        public void Run(TextReader input)
        {
            string line;
            // Quit is tested before the next read, so no line after "quit" is consumed; the loop
            // also ends when the application is quitting or ReadLine returns null at the end of
            // input.
            while (!Quit && !Application.IsQuitting && (line = input.ReadLine()) != null)
                Do(line);
        }

        public void Do(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines beginning with # are skipped as comments.
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            // Trimmed so extra spaces after the verb never reach a handler; a verb on its own gets
            // an empty argument.
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click": Pointer(arg, (go, e) => ExecuteEvents.Execute(go, e, ExecuteEvents.pointerClickHandler)); break;
                case "hover": Pointer(arg, (go, e) => ExecuteEvents.Execute(go, e, ExecuteEvents.pointerEnterHandler)); break;
                case "unhover": Pointer(arg, (go, e) => ExecuteEvents.Execute(go, e, ExecuteEvents.pointerExitHandler)); break;
                case "drag": Drag(arg); break;
                case "key": Key(arg); break;
                case "hold": Hold(arg); break;
                case "scroll": Scroll(arg); break;
                case "orbit": Orbit(arg); break;
                case "view": View(); break;
                case "world": WorldObjects(); break;
                case "type": Type(arg); break;
                // int.Parse throws on a non-number rather than printing a "?" line.
                case "wait": Frames(int.Parse(arg)); break;
                case "print": Print(); break;
                // Only stops Run; later direct calls to Do still execute.
                case "quit": Quit = true; break;
                default: _out.WriteLine($"? unknown command: {words[0]}"); break;
            }
        }

        /// <summary>
        /// Each iteration advances the game one frame; a zero or negative count steps nothing.
        /// </summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                EngineLoop.Frame();
        }

        // The active object of that name; the pointer and typing reach only one on a shown screen.
        public static GameObject Find(string name, bool shown = false) =>
            UnityEngine.Object.FindObjectsOfType<Transform>()
                .Select(t => t.gameObject)
                .FirstOrDefault(g => (g.name == name || Path(g.transform).EndsWith("/" + name)) && (!shown || Visible(g.transform)));

        /// <summary>
        /// Builds a root-first path such as "/Canvas/Panel/OK", so Find also matches "Panel/OK" by
        /// suffix when several objects share a short name.
        /// </summary>
        private static string Path(Transform t) => t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;

        private void Pointer(string name, Action<GameObject, PointerEventData> send)
        {
            GameObject go = Find(name, true);
            if (go == null)
            {
                _out.WriteLine($"? no shown object named {name}");
                return;
            }
            // The event is a left-button event with pointerPress set to the target, as a real
            // click would carry.
            send(go, new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = go });
            Frames(1);
        }

        // drag FROM TO; a name with spaces is quoted: drag "Jack Hook" "No worker"
        private void Drag(string arg)
        {
            // Takes quoted runs or bare tokens: `"Jack Hook" "No worker"` gives Jack Hook and No
            // worker, while `a b c` gives a, b, c and the third is ignored.
            string[] names = Regex.Matches(arg, "\"([^\"]*)\"|(\\S+)")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
            GameObject from = names.Length > 0 ? Find(names[0], true) : null;
            GameObject to = names.Length > 1 ? Find(names[1], true) : null;
            if (from == null || to == null)
            {
                _out.WriteLine($"? drag needs two shown objects: {arg}");
                return;
            }
            var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerDrag = from };
            // One shared event runs begin-drag and drag on the source, then a drop on the target
            // with pointerEnter pointing at it, then end-drag on the source, so the drop handler
            // can read pointerDrag as the dragged object.
            ExecuteEvents.Execute(from, e, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(from, e, ExecuteEvents.dragHandler);
            e.pointerEnter = to;
            ExecuteEvents.Execute(to, e, ExecuteEvents.dropHandler);
            ExecuteEvents.Execute(from, e, ExecuteEvents.endDragHandler);
            Frames(1);
        }

        private void Key(string name)
        {
            if (!Enum.TryParse(name, true, out KeyCode key))
            {
                _out.WriteLine($"? no key named {name}");
                return;
            }
            // The key stays down for one frame, then a further frame runs after release, so the
            // game sees both the press and the release.
            Input.PressKey(key);
            Frames(1);
            Input.ReleaseKey(key);
            Frames(1);
        }

        // hold KEYCODE N: keeps the key down for N frames (the helm's A and D).
        private void Hold(string arg)
        {
            string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // For example "D 30" holds D for thirty frames; a missing, unknown or non-integer part
            // prints one message and presses nothing.
            if (parts.Length != 2 || !Enum.TryParse(parts[0], true, out KeyCode key) || !int.TryParse(parts[1], out int frames))
            {
                _out.WriteLine($"? hold needs a key and a number of frames: {arg}");
                return;
            }
            Input.PressKey(key);
            Frames(frames);
            Input.ReleaseKey(key);
            Frames(1);
        }

        // scroll N: turns the mouse wheel N notches (up is positive).
        private static void Scroll(string arg)
        {
            // InvariantCulture makes "1.5" parse with a dot in any locale; text that is not a
            // number throws.
            Input.mouseScrollDelta = new Vector2(0f, float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
            Frames(1);
        }

        // orbit DX DY: drags with the right mouse button held, by DX and DY pixels over ten frames.
        private static void Orbit(string arg)
        {
            // Needs two numbers; for "100 -50" each of the ten steps adds (10, -5), ending at
            // (100, -50).
            float[] d = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Input.PressKey(KeyCode.Mouse1);
            for (int i = 0; i < 10; i++)
            {
                // The frame runs before each move, so the first frame sees the button pressed but
                // not yet moved, and the frame after the loop sees the final move.
                Frames(1);
                Input.mousePosition += new Vector3(d[0] / 10f, d[1] / 10f, 0f);
            }
            Frames(1);
            Input.ReleaseKey(KeyCode.Mouse1);
            Frames(1);
        }

        // The view: where the main camera is and where it looks.
        public static string ViewText()
        {
            // Takes the first active, enabled camera tagged MainCamera.
            Camera camera = UnityEngine.Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            if (camera == null)
                return "no camera";
            Vector3 p = camera.transform.position, e = camera.transform.eulerAngles;
            // For example "camera at (0.0, 12.5, -30.0) pitch 35 yaw 180", always written with a
            // dot for decimals.
            return FormattableString.Invariant($"camera at ({p.x:F1}, {p.y:F1}, {p.z:F1}) pitch {e.x:F0} yaw {e.y:F0}");
        }

        private void View() => _out.WriteLine("view: " + ViewText());

        // The world objects of the ship's region, which the region map marks: what each is and where it stands in the
        // region (x, z), wherever the floating origin has moved the world.
        private void WorldObjects()
        {
            var region = UnityEngine.Object.FindObjectOfType<World.RegionInitializer>();
            Transform root = UnityEngine.Object.FindObjectOfType<World.WorldInitializer>()?.WorldRoot;
            // With no region initializer the loop runs over an empty array and prints nothing.
            foreach (var marker in region?.MarkersInCurrentRegion ?? new World.WorldObjectMarker[0])
            {
                // Positions are expressed relative to the world root, so they stay the same when
                // the floating origin shifts that root; with no root they are raw world positions.
                Vector3 p = root != null ? root.InverseTransformPoint(marker.transform.position) : marker.transform.position;
                _out.WriteLine(FormattableString.Invariant($"world: {marker.WorldObjectParams.WorldObjectID} at ({p.x:F0}, {p.z:F0})"));
            }
        }

        private void Type(string arg)
        {
            // The first word names the field and the rest is used verbatim as its text, so unlike
            // drag the field name cannot contain spaces.
            string[] parts = arg.Split(' ', 2);
            TMP_InputField field = Find(parts[0], true)?.GetComponent<TMP_InputField>();
            if (field == null)
            {
                _out.WriteLine($"? no shown input field named {parts[0]}");
                return;
            }
            field.text = parts.Length > 1 ? parts[1] : "";
            // The text is assigned directly and onEndEdit is raised, as if the user had finished
            // editing.
            field.onEndEdit.Invoke(field.text);
            Frames(1);
        }

        // The screen: the texts of the active UI, by object name.
        public List<string> Screen() =>
            UnityEngine.Object.FindObjectsOfType<TMP_Text>()
                .Where(t => t.isActiveAndEnabled && !string.IsNullOrWhiteSpace(t.text) && Visible(t.transform))
                .Select(t => $"{t.name}: {t.text.Replace('\n', ' ')}")
                .ToList();

        /// <summary>
        /// Walks from the object up to the root, and hides it if any level has a CanvasGroup with
        /// alpha at or below zero or a disabled Canvas.
        /// </summary>
        private static bool Visible(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0f) return false;
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        private void Print()
        {
            _out.WriteLine("--- screen ---");
            // Each text comes from Screen as one line, with its newlines replaced by spaces.
            foreach (string text in Screen())
                _out.WriteLine(text);
            _out.WriteLine("--------------");
        }
    }
}
