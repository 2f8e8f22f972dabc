/*
 * Drives scenes headlessly for scripted runs. Host sets the engine's scene builder to
 * Scenes.Build, loads a scene, then advances it in fixed 1/60-second frames while Do turns each
 * text command into messages, input or a screen dump. Every Debug line is kept in Log and also
 * echoed to the given writer. Run reads commands until the input ends, printing each result or an
 * error line starting with "!", and finally broadcasts OnApplicationQuit. Main starts on the scene
 * named by the first argument, or VRUI when none is given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Play
{
    // Does Unity's part and no more: builds the asked scene, runs frames, feeds input, prints the screen.
    public class Host
    {
        public const float FrameTime = 1f / 60f;
        readonly StringBuilder log = new StringBuilder();
        readonly TextWriter echo;

        public Host(TextWriter echo = null)
        {
            this.echo = echo;
            // Debug.Output is set through the type, so the most recently created Host's handler is
            // the one in place.
            Debug.Output = line => { log.AppendLine(line); if (this.echo != null) this.echo.WriteLine(line); };
            Engine.Reset();
            Engine.SceneBuilder = Scenes.Build;
        }

        public string Log { get { return log.ToString(); } }

        public Host Start(string scene)
        {
            Engine.LoadScene(scene);
            // One frame runs after the load, before Start returns, so the first command meets a
            // scene that has already been stepped.
            Frame();
            return this;
        }

        public void Frame() { Engine.Step(FrameTime); }

        public void Wait(float seconds)
        {
            // Rounds to the nearest whole frame and runs at least one: 0.5 s gives 30 frames, and
            // 0.001 s gives 0.06, which rounds to 0 and becomes 1.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        // Runs one command line as DESIGN.md lists them; returns what it prints.
        public string Do(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" print nothing and run no frame.
            if (line.Length == 0 || line.StartsWith("#")) return "";
            // Splits only at the first space, so the argument keeps its inner spaces: "hover Pass
            // off" gives cmd "hover" and arg "Pass off".
            var parts = line.Split(new[] { ' ' }, 2);
            string cmd = parts[0], arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (cmd)
            {
                case "click":
                    {
                        var go = Need(arg);
                        // A frame runs between press and release, and the object may be destroyed
                        // during it; Unity's bool test on go keeps the release and click messages
                        // from going to a destroyed object.
                        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                        Frame();
                        if (go) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                        if (go) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "hover":
                    {
                        var a = arg.Split(' ');
                        // Hover is on unless the second word is exactly "off".
                        Need(a[0]).SendMessage("OnHover", a.Length < 2 || a[1] != "off", SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "key": Input.Tap(Key(arg)); break;
                // OK and C are treated as button names; any other argument is parsed as a KeyCode
                // without regard to case, and an unknown name throws.
                case "hold": if (arg == "OK" || arg == "C") Input.HoldButton(arg); else Input.Hold(Key(arg)); break;
                case "release": if (arg == "OK" || arg == "C") Input.ReleaseButton(arg); else Input.Release(Key(arg)); break;
                case "button": Input.TapButton(arg); break;
                case "axis":
                    {
                        var a = arg.Split(' ');
                        // The value is parsed with the invariant culture, so "0.5" reads the same
                        // under any locale.
                        Input.SetAxis(a[0], float.Parse(a[1], CultureInfo.InvariantCulture));
                        break;
                    }
                case "gui": GUI.Press(arg); break;
                case "aim": Aim(Need(arg).transform.position); break;
                // wait and show return at once, so neither gets the extra frame that follows every
                // other command.
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return "";
                case "show": return Show(arg);
                default: throw new ArgumentException("unknown command: " + cmd);
            }
            Frame();
            return "";
        }

        static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

        // A NAME is the first active object of that name; a PATH "a/b/c" starts at a scene root.
        public static GameObject Find(string nameOrPath)
        {
            // A path splits at its first "/": each active root named by the first part is tried in
            // turn, and the rest is looked up beneath it with Transform.Find.
            if (nameOrPath.Contains("/"))
            {
                var parts = nameOrPath.Split(new[] { '/' }, 2);
                foreach (var r in Engine.Roots())
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = r.transform.Find(parts[1]);
                        if (t != null) return t.gameObject;
                    }
                return null;
            }
            return GameObject.Find(nameOrPath);
        }

        static GameObject Need(string nameOrPath)
        {
            var go = Find(nameOrPath);
            // Throwing here lets Run print the message, instead of the command going ahead with no
            // object.
            if (go == null) throw new ArgumentException("no active object " + nameOrPath);
            return go;
        }

        // The headset turns: every head of the scene looks at the point.
        void Aim(Vector3 target)
        {
            var heads = new List<Transform>();
            var pc = PlayerControl.Ins;
            // The rig's eye camera is used only when PlayerControl.Ins and its eyeCamera both
            // exist.
            if (pc && pc.eyeCamera) heads.Add(pc.eyeCamera.transform);
            foreach (var path in new[] { "GvrMain/Head", "MojingMain/MojingVrHead" })
            {
                var h = Find(path);
                if (h != null) heads.Add(h.transform);
            }
            foreach (var h in heads) h.LookAt(target);
        }

        // The screen: active objects under the UI (or under a path), labels' text, sprites' names, GUI labels.
        public string Show(string path = "")
        {
            var sb = new StringBuilder();
            // With a path, every active object under it is printed; without one, only active roots
            // whose subtree holds UI are printed.
            if (!string.IsNullOrEmpty(path)) Dump(Need(path).transform, 0, sb, true);
            else foreach (var r in Engine.Roots()) if (r.activeInHierarchy) Dump(r.transform, 0, sb, false);
            foreach (var l in GUI.Labels) sb.AppendLine("GUI label: " + l);
            foreach (var b in GUI.Buttons) sb.AppendLine("GUI button: " + b);
            return sb.ToString();
        }

        static bool IsUi(GameObject go)
        {
            // An object counts as UI when it holds a BaseView or any component whose type comes
            // from the assembly named Plugins.
            return go.GetComponents<Component>().Any(c => c is BaseView || c.GetType().Assembly.GetName().Name == "Plugins");
        }

        static bool HasUi(Transform t)
        {
            if (IsUi(t.gameObject)) return true;
            // Recurses only into children whose activeSelf is set.
            foreach (Transform c in t) if (c.gameObject.activeSelf && HasUi(c)) return true;
            return false;
        }

        static void Dump(Transform t, int depth, StringBuilder sb, bool all)
        {
            // Inactive objects are skipped along with their children, as are subtrees without UI
            // unless all is set.
            if (!t.gameObject.activeInHierarchy || (!all && !HasUi(t))) return;
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            var label = t.GetComponent<UILabel>();
            if (label != null && label.enabled) sb.Append(" \"").Append(label.text).Append('"');
            var sprite = t.GetComponent<UI2DSprite>();
            // An enabled sprite prints its sprite's name in angle brackets, or empty brackets "<>"
            // when no sprite is assigned.
            if (sprite != null && sprite.enabled) sb.Append(" <").Append(sprite.sprite2D ? sprite.sprite2D.name : "").Append('>');
            sb.AppendLine();
            // Each level of depth indents two more spaces.
            foreach (Transform c in t) Dump(c, depth + 1, sb, all);
        }

        public void Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // An exception ends only that line: its message is printed after "!" and reading
                // goes on.
                try { output.Write(Do(line)); }
                catch (Exception e) { output.WriteLine("! " + e.Message); }
            }
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = new Host(Console.Out);
            host.Start(args.Length > 0 ? args[0] : "VRUI");
            host.Run(Console.In, Console.Out);
        }
    }
}
