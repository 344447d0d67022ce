// Stand-in for the Unity engine's renderer and input (UnityEngine): the console, one command a line —
// show, click PATH, type PATH TEXT, wait SECONDS, pause, resume, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UIConsole
    {
        /// <summary>Runs the frame loop and the commands read from input until quit, the end of input or Application.Quit.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();
            while (!Host.quitRequested)
            {
                Host.RunFor(0.02f);
                while (lines.TryTake(out string line))
                {
                    if (!Execute(line, output))
                    {
                        return;
                    }
                }
                if (lines.IsCompleted)
                {
                    return;
                }
            }
        }

        /// <summary>One console command; false for quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return true;
            }
            try
            {
                return Command(parts, output);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return true;
            }
        }

        static bool Command(string[] parts, TextWriter output)
        {
            switch (parts[0])
            {
                case "show":
                    output.Write(Show());
                    break;
                case "click":
                    output.WriteLine(parts.Length < 2 ? "console: click PATH" : Click(string.Join(" ", parts.Skip(1))));
                    break;
                case "type":
                    output.WriteLine(parts.Length < 2 ? "console: type PATH TEXT" : Type(parts[1], parts.Length > 2 ? parts[2] : ""));
                    break;
                case "wait":
                    float seconds = parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
                    if (Host.paused)
                    {
                        Host.SkipTime(seconds);
                    }
                    else
                    {
                        Host.RunFor(seconds);
                    }
                    break;
                case "pause":
                    Host.Pause(true);
                    break;
                case "resume":
                    Host.Pause(false);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("console: unknown command " + parts[0]);
                    break;
            }
            output.Flush();
            return !Host.quitRequested;
        }

        /// <summary>The active UI tree, one line an object, with its text, sprite, toggle state or input text.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Host.roots.ToList())
            {
                Show(root, 0, sb);
            }
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            foreach (Component c in go.components)
            {
                if (c is Text text)
                {
                    sb.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
                }
                else if (c is Image image && image.sprite != null && (image.enabled))
                {
                    sb.Append(" <").Append(image.sprite.name).Append('>');
                }
                else if (c is RawImage raw && raw.texture != null)
                {
                    sb.Append(" <").Append(raw.texture.name).Append('>');
                }
                else if (c is Toggle toggle)
                {
                    sb.Append(toggle.isOn ? " [x]" : " [ ]");
                }
                else if (c is InputField field)
                {
                    sb.Append(" [input \"").Append(field.text).Append("\"]");
                }
                else if (c is Button button)
                {
                    sb.Append(button.interactable && button.enabled ? " [button]" : " [button, disabled]");
                }
            }
            sb.Append('\n');
            foreach (Transform child in go.transform.children.ToList())
            {
                Show(child.gameObject, depth + 1, sb);
            }
        }

        static string PathOf(GameObject go)
        {
            Transform parent = go.transform.parent;
            return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
        }

        /// <summary>The active object whose path ends with PATH; where several do, the one that can be clicked, if it is alone;
        /// PATH#N is the N-th (from 0, in show's order) of the objects at PATH, as alike items of a list are told apart.</summary>
        public static GameObject Find(string path, Func<GameObject, bool> usable, out string error)
        {
            int hash = path.LastIndexOf('#');
            int pick = hash > 0 && int.TryParse(path.Substring(hash + 1), out int n) ? n : -1;
            path = pick >= 0 ? path.Substring(0, hash) : path;
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in Host.roots.ToList())
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    string full = PathOf(t.gameObject);
                    if (full == path || full.EndsWith("/" + path))
                    {
                        found.Add(t.gameObject);
                    }
                }
            }
            if (pick >= 0)
            {
                found = found.Skip(pick).Take(1).ToList();
            }
            else if (found.Count > 1)
            {
                found = found.Where(usable).ToList();
            }
            error = found.Count == 1 ? null
                : found.Count == 0 ? "console: no active object at " + path
                : "console: " + path + " is ambiguous: " + string.Join(", ", found.Take(5).Select(PathOf));
            return found.Count == 1 ? found[0] : null;
        }

        public static string Click(string path)
        {
            GameObject go = Find(path, g => g.GetComponent<Selectable>() is Button || g.GetComponent<Selectable>() is Toggle, out string error);
            if (go == null)
            {
                return error;
            }
            Selectable s = go.GetComponent<Selectable>();
            if (!(s is Button) && !(s is Toggle))
            {
                return "console: nothing to click at " + PathOf(go);
            }
            if (!s.interactable || !s.enabled)
            {
                return "console: " + PathOf(go) + " is not interactable";
            }
            // Unity's EventSystem reaches a Selectable only through a raycast that hits it, but
            // here the pointer events go straight to the object found by path, so an object
            // covered by another panel is still clicked.
            PointerEventData e = new PointerEventData();
            s.OnPointerDown(e);
            s.OnPointerUp(e);
            if (s is Button button)
            {
                button.OnPointerClick(e);
            }
            else
            {
                ((Toggle)s).OnPointerClick(e);
            }
            return "clicked " + PathOf(go);
        }

        public static string Type(string path, string text)
        {
            GameObject go = Find(path, g => g.GetComponent<InputField>() != null, out string error);
            if (go == null)
            {
                return error;
            }
            InputField field = go.GetComponent<InputField>();
            if (field == null)
            {
                return "console: no input field at " + PathOf(go);
            }
            field.text = text;
            return "typed " + PathOf(go);
        }
    }
}
