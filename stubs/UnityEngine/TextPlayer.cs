// Stand-in for the player at the screen (part of the engine stand-in): reads one command a line, acts on the
// UI under the "Canvas" object through Input and the event system as a tap or a drag would, and runs the
// frames after it. Paths are relative to Canvas and name active objects only; the n-th active sibling of the
// same name is written Name#n (n from 2). `show` then lists the world outside Canvas (the fighters) by scene path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class TextPlayer
    {
        private const string Usage = "commands: show | click PATH | drag PATH TARGET | set PATH VALUE | key escape | wait SECONDS | quit";

        private static StringWriter printed = new StringWriter();

        /// <summary>Runs commands from input until quit, the end of input or Application.Quit.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while (!Application.isQuitting && (line = input.ReadLine()) != null)
            {
                output.Write(Execute(line));
                output.Flush();
                if (line.Trim() == "quit") return;
            }
        }

        /// <summary>Runs one command and the frames after it; returns what the command printed.</summary>
        public static string Execute(string line)
        {
            printed = new StringWriter();
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            int space = rest.IndexOf(' '), last = rest.LastIndexOf(' ');
            float number;
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                case "quit":
                    break;
                case "show":
                    Show();
                    break;
                case "click" when rest.Length > 0:
                    Click(rest);
                    break;
                case "drag" when space > 0:
                    Drag(rest.Substring(0, space), rest.Substring(space + 1).Trim());
                    break;
                case "set" when last > 0 && float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number):
                    Set(rest.Substring(0, last), number);
                    break;
                case "key" when Enum.TryParse(rest, true, out KeyCode key) && key != KeyCode.None:
                    Input.PressKey(key);
                    Engine.Run(1f);
                    break;
                case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number):
                    Engine.Run(number);
                    break;
                default:
                    Print(Usage);
                    break;
            }
            return printed.ToString();
        }

        private static void Print(string line) { printed.WriteLine(line); }

        // ---- show ----
        private static void Show()
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null) Print("no Canvas");
            else Walk(canvas.transform, "");
            foreach (GameObject root in Engine.Roots)
                if (root != canvas && root.activeSelf)
                {
                    string about = Describe(root);
                    if (about.Length > 0) Print(root.name + about);
                    Walk(root.transform, root.name + "/");
                }
        }

        private static void Walk(Transform parent, string prefix)
        {
            foreach (var (child, name) in Children(parent))
            {
                string about = Describe(child.gameObject);
                if (about.Length > 0) Print(prefix + name + about);
                Walk(child, prefix + name + "/");
            }
        }

        private static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            Text text = On<Text>(go);
            if (text != null && text.text.Length > 0) sb.Append(" \"").Append(text.text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
            Image image = On<Image>(go);
            if (image != null && image.sprite != null) sb.Append(" [image ").Append(image.sprite.name).Append(']');
            TextMesh mesh = On<TextMesh>(go);
            if (mesh != null && mesh.text.Length > 0) sb.Append(" \"").Append(mesh.text).Append('"');
            SpriteRenderer sprite = On<SpriteRenderer>(go);
            if (sprite != null && sprite.sprite != null) sb.Append(" [sprite ").Append(sprite.sprite.name).Append(']');
            Selectable selectable = On<Selectable>(go);
            if (selectable is Button) sb.Append(" [button]");
            else if (selectable is Toggle toggle) sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
            else if (selectable is Slider slider) sb.Append(" [slider ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
            else if (On<IPointerClickHandler>(go) != null) sb.Append(" [click]");
            if (selectable != null && !selectable.IsInteractable()) sb.Append(" [disabled]");
            if (On<IDragHandler>(go) != null) sb.Append(" [drag]");
            // A shown image without a sprite still lists its object.
            if (sb.Length == 0 && image != null) sb.Append(" [image]");
            return sb.ToString();
        }

        // ---- finding (children are walked directly: Transform.Find would grow a placeholder) ----
        private static IEnumerable<(Transform, string)> Children(Transform parent)
        {
            var seen = new Dictionary<string, int>();
            foreach (Transform child in parent)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                int n = seen[child.name] = seen.TryGetValue(child.name, out int before) ? before + 1 : 1;
                yield return (child, n == 1 ? child.name : child.name + "#" + n);
            }
        }

        private static GameObject Find(string path)
        {
            GameObject canvas = GameObject.Find("Canvas");
            Transform t = canvas == null ? null : canvas.transform;
            foreach (string part in path.Split('/'))
            {
                if (t == null) break;
                t = Children(t).FirstOrDefault(c => c.Item2 == part).Item1;
            }
            return t == null ? null : t.gameObject;
        }

        /// <summary>The object's first enabled T (GetComponents: a placeholder grows nothing).</summary>
        private static T On<T>(GameObject go) where T : class
        {
            return go.GetComponents<T>().FirstOrDefault(c => !(c is Behaviour b) || b.enabled);
        }

        // ---- pointer ----
        private static bool Reachable(GameObject go, string path)
        {
            if (go == null) Print("no such object: " + path);
            else if (!CanvasGroup.Allows(go.transform, g => g.blocksRaycasts)) Print("blocked: " + path);
            else return true;
            return false;
        }

        private static PointerEventData Pointer(Vector2 at, GameObject over)
        {
            return new PointerEventData(EventSystem.current)
            {
                position = at,
                pressPosition = at,
                pointerEnter = over,
                pointerCurrentRaycast = new RaycastResult { gameObject = over },
            };
        }

        /// <summary>Delivers an event to each enabled T on the object; a handler's exception is logged.</summary>
        private static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            foreach (T handler in go.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try { call(handler); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }

        /// <summary>A tap: pressed for a frame, then lifted; the click goes to the nearest click handler up from PATH.</summary>
        private static void Click(string path)
        {
            GameObject go = Find(path);
            if (!Reachable(go, path)) return;
            Vector2 at = go.transform.position;
            EventSystem.pointerTarget = go;
            Input.Press(at);
            Engine.Frame();
            Input.Release();
            var handler = EventSystem.Up<IPointerClickHandler>(go.transform) as Component;
            if (handler == null) Print("not clickable: " + path);
            else Send<IPointerClickHandler>(handler.gameObject, h => h.OnPointerClick(Pointer(at, go)));
            Engine.Run(1f);
        }

        /// <summary>
        /// A drag of PATH onto TARGET (under Canvas, else a scene path): begin, one move onto the target's
        /// position with TARGET as the raycast hit, then the end there.
        /// </summary>
        private static void Drag(string path, string targetPath)
        {
            GameObject go = Find(path), target = Find(targetPath) ?? GameObject.Find(targetPath);
            if (!Reachable(go, path)) return;
            if (target == null) { Print("no such object: " + targetPath); return; }
            var handler = EventSystem.Up<IDragHandler>(go.transform) as Component;
            if (handler == null) { Print("not draggable: " + path); return; }
            GameObject dragged = handler.gameObject;
            Vector2 from = go.transform.position, to = target.transform.position;
            // Placeholders have no layout (all sit at the Canvas centre), while a hand lies below what it is
            // played on: the pointer ends over TARGET, at least the dragged object's height above its start.
            float lift = dragged.transform is RectTransform rt ? rt.sizeDelta.y * rt.lossyScale.y : 0;
            if (to.y < from.y + lift) to.y = from.y + lift;
            PointerEventData data = Pointer(from, go);
            data.pointerDrag = dragged;
            EventSystem.pointerTarget = go;
            Input.Press(from);
            Engine.Frame();
            Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
            Engine.Frame();
            EventSystem.pointerTarget = target;
            Input.Move(to);
            data.delta = to - from;
            data.position = to;
            data.pointerEnter = target;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            Send<IDragHandler>(dragged, h => h.OnDrag(data));
            Engine.Frame();
            Input.Release();
            data.delta = Vector2.zero;
            Send<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            Engine.Run(1f);
        }

        private static void Set(string path, float value)
        {
            GameObject go = Find(path);
            if (!Reachable(go, path)) return;
            Slider slider = On<Slider>(go);
            if (slider == null) Print("not a slider: " + path);
            else if (!slider.IsInteractable()) Print("disabled: " + path);
            else
            {
                slider.value = value;
                Engine.Run(1f);
            }
        }
    }
}
