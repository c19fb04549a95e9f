/*
 * Drives the engine from a text script. Main sets the paths and screen size, registers the scene
 * builders, loads Loader and runs one frame. It then reads stdin line by line and hands each line
 * to Run, which maps a command word to engine calls. Most input commands end by running one or two
 * frames, so the next command sees their effect. Print, Tree, Describe and Quote write the active
 * scene to stdout as indented text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVo.Host
{
    /// <summary>
    /// The host: does Unity's part. Takes the screen's width and height as optional arguments, builds the Loader
    /// scene, runs frames and reads commands from stdin, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Application.dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
            string save = Environment.GetEnvironmentVariable("MELSAVO_SAVE_DIR");
            // MELSAVO_SAVE_DIR overrides the save folder; when it is unset or empty, a save folder
            // under dataPath is used and created if absent.
            Application.persistentDataPath = string.IsNullOrEmpty(save) ? Path.Combine(Application.dataPath, "save") : save;
            Directory.CreateDirectory(Application.persistentDataPath);
            Application.productName = "MelsaVo";
            // Both sizes are read only when at least two arguments are given, so a single argument
            // is ignored and 1920x1080 is used; a non-number throws before the loop starts.
            Screen.width = args.Length > 1 ? int.Parse(args[0]) : 1920;
            Screen.height = args.Length > 1 ? int.Parse(args[1]) : 1080;
            SceneBuilders.RegisterAll();
            Engine.LoadScene("Loader");
            Engine.RunFrame();

            string line;
            // Reading ends at end of input or on a quit line; blank lines and lines starting with
            // # are skipped.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                // A failing command, such as a bad number or key name, prints error: with its
                // message, and the loop goes on to the next line.
                try { Run(line); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
            return 0;
        }

        static void Run(string line)
        {
            // The command is the text before the first space, and the trimmed rest is the
            // argument: "click A B" gives click and "A B".
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                // Seconds parse with the invariant culture, so 0.5 works in any locale.
                case "run": Engine.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "frames": Engine.RunFrames(int.Parse(arg)); break;
                // An empty argument clears the hover; an unknown path prints no object and also
                // leaves it null.
                case "hover": Engine.PointerOver = arg.Length == 0 ? null : Need(arg); break;
                case "press": Mouse(arg, true); break;
                case "release": Mouse(arg, false); break;
                case "click": Click(arg, 0); break;
                case "rclick": Click(arg, 1); break;
                // The key is down for one frame and up for the next, so the press and the release
                // each get their own frame.
                case "key":
                    KeyCode key = Key(arg);
                    Engine.SetKey(key, true);
                    Engine.RunFrame();
                    Engine.SetKey(key, false);
                    Engine.RunFrame();
                    break;
                // hold keeps the key down across later commands until unhold.
                case "hold": Engine.SetKey(Key(arg), true); Engine.RunFrame(); break;
                case "unhold": Engine.SetKey(Key(arg), false); Engine.RunFrame(); break;
                case "button":
                    Button button = Need(arg)?.GetComponent<Button>();
                    // A missing object prints both no object and no button.
                    if (button == null) { Console.WriteLine("no button " + arg); break; }
                    // A frame runs even when the click is refused.
                    if (!Engine.Click(button)) Console.WriteLine("button " + arg + " is not clickable");
                    Engine.RunFrame();
                    break;
                case "focus":
                    if (arg != "on" && arg != "off") throw new ArgumentException("focus on|off");
                    Engine.SetFocus(arg == "on");
                    Engine.RunFrame();
                    break;
                case "print": Print(arg); break;
                case "scene": Console.WriteLine(Engine.ActiveSceneName); break;
                default: Console.WriteLine("unknown command " + command); break;
            }
        }

        /// <summary>The object at path; prints "no object PATH" and returns null when there is none.</summary>
        static GameObject Need(string path)
        {
            GameObject go = Engine.Find(path);
            if (go == null) Console.WriteLine("no object " + path);
            return go;
        }

        /// <summary>
        /// Key names are case-insensitive, and an unknown name throws, which the loop in Main
        /// reports.
        /// </summary>
        static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

        static void Mouse(string arg, bool down)
        {
            // No argument means button 0, and only 0, 1 and 2 are accepted.
            int button = int.Parse(arg.Length == 0 ? "0" : arg);
            if (button < 0 || button > 2) throw new ArgumentException("mouse button 0, 1 or 2");
            Engine.SetMouseButton(button, down);
            Engine.RunFrame();
        }

        static void Click(string path, int button)
        {
            GameObject go = Need(path);
            if (go == null) return;
            // The pointer stays over the object after the click until a later hover or click moves
            // it.
            Engine.PointerOver = go;
            Engine.SetMouseButton(button, true);
            Engine.RunFrame();
            Engine.SetMouseButton(button, false);
            Engine.RunFrame();
        }

        static void Print(string path)
        {
            var sb = new StringBuilder();
            sb.Append("scene ").Append(Engine.ActiveSceneName).Append('\n');
            if (path.Length > 0)
            {
                GameObject go = Need(path);
                if (go == null) return;
                // An object hidden by itself or by a parent prints only its name and (inactive).
                if (!go.activeInHierarchy) sb.Append(go.name).Append(" (inactive)\n");
                else Tree(go, 0, sb);
            }
            else
            {
                // Without a path, every root that is active itself is printed with its active
                // subtree.
                foreach (GameObject root in Engine.SceneRoots) if (root.activeSelf) Tree(root, 0, sb);
            }
            if (GUI.LastLabel != null) sb.Append("gui: ").Append(Quote(GUI.LastLabel)).Append('\n');
            if (Cursor.CurrentTexture) sb.Append("cursor: ").Append(Cursor.CurrentTexture.name).Append('\n');
            Console.Write(sb.ToString());
        }

        /// <summary>One line per active object: its name, then what it shows.</summary>
        static void Tree(GameObject go, int depth, StringBuilder sb)
        {
            // Indent is two spaces per depth, followed by the name and each component's
            // description on the same line.
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.GetComponents<Component>()) Describe(c, sb);
            sb.Append('\n');
            // Only children that are active themselves are walked, so an inactive child hides its
            // whole subtree.
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Tree(child.gameObject, depth + 1, sb);
        }

        static void Describe(Component c, StringBuilder sb)
        {
            // Only the first matching case adds text, and disabled texts, images, sprites and
            // animators add nothing. White colours and full fill are left out, so an empty label
            // prints as image=minigame_label fill=0.
            switch (c)
            {
                case TMP_Text t when t.enabled:
                    sb.Append(" text=").Append(Quote(t.text));
                    if (t.color != Color.white) sb.Append(' ').Append(t.color);
                    break;
                case Image i when i.enabled:
                    sb.Append(" image=").Append(i.sprite ? i.sprite.name : "none");
                    if (i.color != Color.white) sb.Append(' ').Append(i.color);
                    // At most three decimals are shown: a fill of 0.33333 prints as 0.333.
                    if (i.fillAmount != 1f) sb.Append(" fill=").Append(i.fillAmount.ToString("0.###", CultureInfo.InvariantCulture));
                    break;
                case SpriteRenderer r when r.enabled:
                    sb.Append(" sprite=").Append(r.sprite ? r.sprite.name : "none");
                    if (r.color != Color.white) sb.Append(' ').Append(r.color);
                    break;
                case Animator a when a.enabled:
                    // An empty state prints as -, followed by each integer parameter as
                    // name=value.
                    sb.Append(" state=").Append(a.CurrentState.Length > 0 ? a.CurrentState : "-");
                    foreach (KeyValuePair<string, int> p in a.Integers) sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
                    break;
                case AudioSource s:
                    if (s.isPlaying) sb.Append(" audio=playing");
                    else if (s.IsPaused) sb.Append(" audio=paused");
                    break;
                case Button b:
                    if (!b.interactable) sb.Append(" interactable=false");
                    break;
                case Camera cam:
                    sb.Append(" size=").Append(cam.orthographicSize.ToString("0.###", CultureInfo.InvariantCulture));
                    break;
            }
        }

        /// <summary>
        /// Backslashes are escaped first, so the backslashes added for newlines and quotes are not
        /// doubled: say "hi" becomes "say \"hi\"".
        /// </summary>
        static string Quote(string s) => "\"" + s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\"";
    }
}
