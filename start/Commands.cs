// The typed commands of the start program: show, click, type, drag, call, wait, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    public class Commands
    {
        readonly TextWriter output;
        readonly bool realTime;

        public Commands(TextWriter output, bool realTime) { this.output = output; this.realTime = realTime; }

        /// <summary>Runs frames until the boot scene has handed on (bounded), then one second more.</summary>
        public void Run(string bootScene, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (SceneManager.GetActiveScene().name == bootScene && Time.unscaledTime < end) Frame();
            Wait(1f);
        }

        void Frame()
        {
            var watch = Stopwatch.StartNew();
            EngineHost.Frame();
            if (realTime)
            {
                var left = EngineHost.FrameLength * 1000 - watch.Elapsed.TotalMilliseconds;
                if (left > 0) Thread.Sleep(TimeSpan.FromMilliseconds(left));
            }
        }

        public void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end) Frame();
        }

        /// <summary>Carries out one command line; false on quit.</summary>
        public bool Execute(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "show": Show(); return true;
                    case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); return true;
                    case "quit": return false;
                    case "click": Click(Find(rest)); break;
                    case "type": { var (path, text) = SplitPath(rest); Type(Find(path), text); break; }
                    case "drag": { var (path, target) = SplitPath(rest); var go = Find(path); Drag(go, Offset(target) is Vector2 by ? Pointer(go).position + by : DropPosition(Find(target))); break; }
                    case "hold": { var (path, seconds) = SplitPath(rest); Hold(Find(path), float.Parse(seconds, CultureInfo.InvariantCulture)); break; }
                    case "call": Call(rest); break;
                    case "scan": output.WriteLine("scanned: " + Scan(Find(rest))); return true;
                    default: output.WriteLine("unknown command: " + parts[0]); return true;
                }
            }
            catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is MissingMemberException || e is InvalidOperationException)
            {
                output.WriteLine("! " + e.Message);
            }
            // As in the player, an exception in the game's code that a command ran is logged and the game goes on.
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
            Wait(0.2f);
            return true;
        }

        /// <summary>DX,DY: a drag by that many screen pixels (a finger on a list, a page or the map); null for a path.</summary>
        static Vector2? Offset(string target)
        {
            var xy = target.Split(',');
            return xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y) ? new Vector2(x, y) : (Vector2?)null;
        }

        static (string, string) SplitPath(string rest)
        {
            int i = rest.IndexOf(' ');
            return i < 0 ? (rest, "") : (rest.Substring(0, i), rest.Substring(i + 1));
        }

        static IEnumerable<GameObject> Roots() =>
            EngineHost.AllGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy);


        /// <summary>An active object by its path of names (a path's tail is enough when it is unique).</summary>
        public static GameObject Find(string path)
        {
            // PATH#N: the N-th active object at that path (1-based), e.g. a popup's second button of one template.
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out var nth))
                return EngineHost.AllGameObjects().Where(g => g.activeInHierarchy && ("/" + Host.PathOf(g.transform)).EndsWith("/" + path.Substring(0, hash)))
                    .ElementAtOrDefault(nth - 1) ?? throw new ArgumentException("no active object #" + nth + " at " + path.Substring(0, hash));
            var parts = path.Split(new[] { '/' }, 2);
            foreach (var root in Roots().Where(r => r.name == parts[0]))
            {
                var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            var matches = EngineHost.AllGameObjects().Where(g => g.activeInHierarchy && ("/" + Host.PathOf(g.transform)).EndsWith("/" + path)).ToList();
            if (matches.Count == 0) throw new ArgumentException("no active object at " + path);
            return matches[0];
        }

        /// <summary>The active objects with what they show: texts, inputs, toggles, buttons, sliders.</summary>
        public void Show()
        {
            output.WriteLine("[scene " + SceneManager.GetActiveScene().name + "]");
            foreach (var root in Roots().OrderBy(r => r.scene.name == "DontDestroyOnLoad" ? 1 : 0)) ShowTree(root.transform);
        }

        void ShowTree(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var go = t.gameObject;
            T Get<T>() where T : Component => go.GetComponents<T>().FirstOrDefault();
            var bits = new List<string>();
            if (Get<Button>() is Button b) bits.Add(b.interactable ? "[Button]" : "[Button disabled]");
            if (Get<Toggle>() is Toggle tg) bits.Add(tg.isOn ? "[Toggle on]" : "[Toggle off]");
            if (Get<InputField>() is InputField f) bits.Add("[InputField] \"" + f.text + "\"");
            else if (Get<Text>() is Text tx && tx.enabled && !string.IsNullOrEmpty(tx.text)) bits.Add("\"" + tx.text.Replace("\n", "\\n") + "\"");
            if (Get<Slider>() is Slider s) bits.Add("[Slider " + s.value.ToString(CultureInfo.InvariantCulture) + "]");
            if (Get<RawImage>() is RawImage ri && ri.texture != null) bits.Add("[RawImage " + ri.texture.width + "x" + ri.texture.height + "]");
            if (Get<Dropdown>() is Dropdown d) bits.Add("[Dropdown " + d.value + "]");
            if (bits.Count > 0) output.WriteLine(Host.PathOf(t) + " " + string.Join(" ", bits));
            foreach (Transform child in t) ShowTree(child);
        }

        static PointerEventData Pointer(GameObject at)
        {
            var position = ScreenPosition(at);
            return new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = position, pressPosition = position, clickCount = 1, pointerId = -1 };
        }

        static Vector2 ScreenPosition(GameObject go)
        {
            if (go.transform is RectTransform || Camera.main == null) return go.transform.position;
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>Where a finger drops on the target: the middle of its drop area (a UI block's collider), else its position.</summary>
        static Vector2 DropPosition(GameObject go) =>
            go.transform is RectTransform && go.GetComponents<BoxCollider>().FirstOrDefault() is BoxCollider box && box.enabled ? (Vector2)box.bounds.center : ScreenPosition(go);

        /// <summary>One frame with the finger at that screen position, as the engine's Input reports it: pressed
        /// this frame, held, or released this frame.</summary>
        static void PointerFrame(Vector2 position, bool down = false, bool up = false)
        {
            Input.mousePosition = position;
            if (down) { Input.ButtonsDown.Add(0); Input.ButtonsHeld.Add(0); }
            if (up) { Input.ButtonsUp.Add(0); Input.ButtonsHeld.Remove(0); }
            EngineHost.Frame();
            Input.ButtonsDown.Clear(); Input.ButtonsUp.Clear();
        }

        public static void Click(GameObject go)
        {
            var data = Pointer(go);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? go;
            PointerFrame(data.position, down: true);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
            PointerFrame(data.position, up: true);
        }

        /// <summary>Presses the object, keeps it pressed for that much game time, then releases it.</summary>
        public void Hold(GameObject go, float seconds)
        {
            var data = Pointer(go);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? go;
            PointerFrame(data.position, down: true);
            Wait(seconds);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            PointerFrame(data.position, up: true);
        }

        public static void Type(GameObject go, string text)
        {
            var field = go.GetComponents<InputField>().FirstOrDefault() ?? throw new ArgumentException(go.name + " has no InputField");
            field.ActivateInputField();
            field.text = "";
            foreach (var c in text) field.Append(c.ToString());
            field.DeactivateInputField();
        }

        public static void Drag(GameObject go, GameObject target) => Drag(go, DropPosition(target));

        static void Drag(GameObject go, Vector2 to)
        {
            var data = Pointer(go);
            data.pointerDrag = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? go;
            PointerFrame(data.position, down: true);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
            data.dragging = true;
            var from = data.position;
            for (int i = 1; i <= 5; i++)
            {
                var next = Vector2.Lerp(from, to, i / 5f);
                data.delta = next - data.position;
                data.position = next;
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dragHandler);
                PointerFrame(next); // frames pass while a finger drags: the dragged block's trigger meets what it is over
            }
            // As the player's input module releases a finger: pointer up, then the end of the drag.
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.endDragHandler);
            PointerFrame(to, up: true);
        }

        /// <summary>What another device's camera reads from the QR code in the image at that object (a teacher's phone
        /// scanning the screen).</summary>
        public static string Scan(GameObject go)
        {
            var texture = go.GetComponent<RawImage>()?.texture as Texture2D ?? throw new ArgumentException("no image at " + go.name);
            return ZXing.Color32BarcodeReaderExtensions.Decode(new ZXing.BarcodeReader(), texture.GetPixels32(), texture.width, texture.height)?.Text;
        }

        /// <summary>A handler that the scene wires to a UI event: Type.Method ARGS on the scene's object.</summary>
        public void Call(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var name = parts[0];
            int dot = name.LastIndexOf('.');
            var typeName = name.Substring(0, dot);
            var methodName = name.Substring(dot + 1);
            // Type[N].Method: the N-th object of that type (1-based, in the order they were made), e.g. a list row.
            int nth = 1, bracket = typeName.IndexOf('[');
            if (bracket > 0) { nth = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']')); typeName = typeName.Substring(0, bracket); }
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                ?? throw new ArgumentException("no type " + typeName);
            var target = Object.FindObjectsOfType(type, true).ElementAtOrDefault(nth - 1) ?? throw new ArgumentException("no " + typeName + " #" + nth + " in the scene");
            var args = parts.Skip(1).ToArray();
            // A scene file wires public methods to UI events; property accessors and non-public methods are not reachable.
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && !m.IsSpecialName && m.GetParameters().Length == args.Length)
                ?? throw new MissingMethodException(typeName, methodName);
            var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            var result = method.Invoke(target, values);
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(bool)) return bool.Parse(s);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }
}
