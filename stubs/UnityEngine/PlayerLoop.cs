// Stand-in for the Unity player, the host's part: it runs frames of simulated time (Start, Update,
// coroutines, the end-of-frame destroys), loads prefab files, and reads typed commands in place of
// the screen, the mouse and the keyboard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        const double FrameTime = 1.0 / 60;

        internal static List<Transform> roots = new List<Transform>();
        internal static List<GameObject> destroyQueue = new List<GameObject>();
        internal static bool quit;
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double time;
        static int frame;
        static GameObject hovered;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public double at;
        }

        /// <summary>Empties the world, for a fresh start.</summary>
        public static void Reset()
        {
            roots.Clear();
            destroyQueue.Clear();
            routines.Clear();
            Input.held.Clear();
            Input.pressed.Clear();
            quit = false;
            hovered = null;
        }

        /// <summary>Runs a frame after the start, then each command of the input, until it ends or the game quits.</summary>
        public static void Run(TextReader input)
        {
            Frame();
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                try { Command(line); }
                catch (Exception e) { Console.WriteLine(e is ArgumentException ? e.Message : e.ToString()); }
            }
        }

        /// <summary>Carries out one typed command, then runs one frame.</summary>
        public static void Command(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            KeyCode tapped = KeyCode.None;
            switch (words[0])
            {
                case "show":
                    Console.Write(Screen());
                    break;
                case "click":
                    Send(Target(argument), EventTriggerType.PointerClick);
                    break;
                case "hover":
                    if (hovered) Send(hovered, EventTriggerType.PointerExit);
                    Send(hovered = Target(argument), EventTriggerType.PointerEnter);
                    break;
                case "key":
                case "hold":
                    KeyCode key = Enum.Parse<KeyCode>(argument, true);
                    Input.held.Add(key);
                    Input.pressed.Add(key);
                    if (words[0] == "key") tapped = key;
                    break;
                case "release":
                    Input.held.Remove(Enum.Parse<KeyCode>(argument, true));
                    break;
                case "wait":
                    for (int i = 0; i < double.Parse(argument, CultureInfo.InvariantCulture) / FrameTime; i++) Frame();
                    break;
                case "quit":
                    quit = true;
                    return;
                case "":
                    break;
                default:
                    Console.WriteLine("Commands: show, click NAME, hover NAME, key KEY, hold KEY, release KEY, wait SECONDS, quit");
                    break;
            }
            Frame();
            Input.held.Remove(tapped);
        }

        public static void Frame()
        {
            frame++;
            time += FrameTime;
            List<MonoBehaviour> live = Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
            foreach (MonoBehaviour behaviour in live)
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            foreach (MonoBehaviour behaviour in live)
                if (behaviour.gameObject.activeInHierarchy) Call(behaviour, "Update");
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (frame > routine.frame && time >= routine.at - 1e-9)
                {
                    routines.Remove(routine);
                    Resume(routine);
                }
            }
            foreach (GameObject go in destroyQueue) DestroyNow(go);
            destroyQueue.Clear();
            Input.pressed.Clear();
        }

        /// <summary>The screen as text: each active object on a line, indented under its parent.</summary>
        public static string Screen()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject go in Active())
            {
                int depth = 0;
                for (Transform t = go.transform.parent; !(t is null); t = t.parent) depth++;
                text.Append(' ', depth * 2).Append(go.name);
                foreach (Component component in go.components)
                    text.Append(component switch
                    {
                        Text t when t.text != string.Empty => " \"" + t.text.Replace("\n", " / ") + "\"",
                        Button b => b.interactable ? " [button]" : " [off]",
                        Toggle t => t.isOn ? " [x]" : " [ ]",
                        Image i when i.sprite != null => " <" + i.sprite.name + ">",
                        ScrollRect s => " (" + s.verticalNormalizedPosition.ToString("0.###", CultureInfo.InvariantCulture) + ")",
                        _ => string.Empty
                    });
                text.AppendLine();
            }
            return text.ToString();
        }

        // The active objects, each before its children.
        internal static IEnumerable<GameObject> Active() => roots.ToList().SelectMany(root => Tree(root.gameObject));

        static IEnumerable<GameObject> Tree(GameObject go) => go.activeSelf && !go.destroyed
            ? go.transform.children.ToList().SelectMany(child => Tree(child.gameObject)).Prepend(go)
            : Enumerable.Empty<GameObject>();

        // What the pointer is over: the first active object whose Text reads the name (its first
        // line is enough), else the first one so named.
        static GameObject Target(string name) =>
            Active().FirstOrDefault(go => go.GetComponent<Text>() is Text t && (t.text.Split('\n')[0] == name || t.text.Replace("\n", " / ") == name))
            ?? Active().FirstOrDefault(go => go.name == name)
            ?? throw new ArgumentException("Nothing on the screen reads " + name);

        // As Unity's event system does: the nearest object upward that handles the event gets it.
        static void Send(GameObject target, EventTriggerType type)
        {
            PointerEventData data = new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = target } };
            for (Transform t = target.transform; !(t is null); t = t.parent)
            {
                bool handled = false;
                foreach (Component component in t.gameObject.components.ToList())
                {
                    if (component is EventTrigger trigger) trigger.Execute(type, data);
                    else if (type != EventTriggerType.PointerClick) continue;
                    else if (component is Button button) { if (button.interactable) button.onClick.Invoke(); }
                    else if (component is Toggle toggle) toggle.isOn = !toggle.isOn;
                    else continue;
                    handled = true;
                }
                if (handled) return;
            }
        }

        internal static void Resume(Routine routine)
        {
            if (!routine.steps.MoveNext()) return;
            routine.frame = frame;
            // Anything yielded other than WaitForSeconds, a nested coroutine included, counts here
            // as a wait for the next frame; Unity instead waits for a yielded coroutine to finish,
            // and resumes after WaitForEndOfFrame within the same frame.
            routine.at = time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            routines.Add(routine);
        }

        // Calls a message such as Awake or Update by name, private ones and overrides included.
        internal static void Call(object target, string name)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            // With DoNotWrapExceptions a message's exception leaves the frame and skips the rest
            // of it, up to Run, which prints it; Unity logs such an exception and goes on calling
            // the other behaviours.
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // Awake runs once, when a component is first active in the hierarchy.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component component in go.components.ToList())
                if (component is MonoBehaviour behaviour && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
            foreach (Transform child in go.transform) Wake(child.gameObject);
        }

        // Copies a hierarchy outside the scene: names, active flags, each component's plain values;
        // events and references start fresh.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject go = new GameObject(original.name, false) { activeSelf = original.activeSelf };
            if (parent != null) go.transform.SetParent(parent);
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = go;
                // Every value-type and string field is copied, private ones included, but no
                // reference field, and fields declared on MonoBehaviour or its bases are skipped;
                // Unity's Instantiate copies serialized fields only, references among them, and
                // remaps those that point inside the copied hierarchy.
                for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (field.FieldType.IsValueType || field.FieldType == typeof(string)) field.SetValue(copy, field.GetValue(component));
                go.components.Add(copy);
            }
            foreach (Transform child in original.transform) Copy(child.gameObject, go.transform);
            return go;
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            (go.transform.parent is null ? roots : go.transform.parent.children).Remove(go.transform);
            // Objects are only unlinked and marked here; Unity also calls OnDestroy on the
            // behaviours of a destroyed object.
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // Loading a scene destroys every root that DontDestroyOnLoad did not keep.
        internal static void Unload()
        {
            foreach (Transform root in roots.ToList())
                if (!root.gameObject.kept) DestroyNow(root.gameObject);
        }

        // A prefab file: an object a line, two spaces of indent a level, "!" to start inactive,
        // "Name: Component, Component" and "= text" for its Text.
        internal static GameObject Parse(string[] lines)
        {
            List<GameObject> path = new List<GameObject>();
            foreach (string raw in lines.Where(l => l.Trim() != string.Empty))
            {
                int depth = (raw.Length - raw.TrimStart().Length) / 2;
                string[] line = raw.Trim().Split(" = ", 2);
                string[] parts = line[0].TrimStart('!').Split(':', 2);
                GameObject go = new GameObject(parts[0].Trim(), false) { activeSelf = !line[0].StartsWith("!") };
                if (depth > 0) go.transform.SetParent(path[depth - 1].transform);
                path.RemoveRange(depth, path.Count - depth);
                path.Add(go);
                if (parts.Length > 1)
                    foreach (string type in parts[1].Split(','))
                        go.AddComponent(typeof(PlayerLoop).Assembly.GetTypes().First(t => t.Name == type.Trim() && typeof(Component).IsAssignableFrom(t)));
                if (line.Length > 1) go.GetComponent<Text>().text = line[1];
            }
            return path[0];
        }
    }
}
