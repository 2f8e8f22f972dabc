// Stand-in for the Unity engine: Input, fed by the host (keys, the OK and C buttons, the stick axes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public static class Input
    {
        // The buttons and axes set up in the project's input settings.
        static readonly string[] ButtonNames = { "OK", "C" };
        static readonly string[] AxisNames = { "Horizontal", "Vertical" };

        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), tapped = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static string[] JoystickNames = new string[0];

        static string Key(KeyCode k) { return "key:" + k; }
        static string Button(string b)
        {
            if (Array.IndexOf(ButtonNames, b) < 0) throw new ArgumentException("Input Button " + b + " is not setup.");
            return "button:" + b;
        }

        // Host side: a tap is down this frame and up the next; hold/release span frames.
        public static void Tap(KeyCode k) { Press(Key(k)); tapped.Add(Key(k)); }
        public static void Hold(KeyCode k) { Press(Key(k)); }
        public static void Release(KeyCode k) { if (held.Remove(Key(k))) up.Add(Key(k)); }
        public static void TapButton(string b) { Press(Button(b)); tapped.Add(Button(b)); }
        public static void HoldButton(string b) { Press(Button(b)); }
        public static void ReleaseButton(string b) { if (held.Remove(Button(b))) up.Add(Button(b)); }
        public static void SetAxis(string name, float value)
        {
            if (Array.IndexOf(AxisNames, name) < 0) throw new ArgumentException("Input Axis " + name + " is not setup.");
            axes[name] = value;
        }
        static void Press(string id) { if (held.Add(id)) down.Add(id); }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var t in tapped) if (held.Remove(t)) up.Add(t);
            tapped.Clear();
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); tapped.Clear(); axes.Clear(); JoystickNames = new string[0]; }

        public static bool GetKey(KeyCode k) { return held.Contains(Key(k)); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(Key(k)); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(Key(k)); }
        public static bool GetButtonDown(string b) { return down.Contains(Button(b)); }
        public static bool GetButtonUp(string b) { return up.Contains(Button(b)); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        /// <summary>
        /// Returns the value the host last set, or 0 if none. Unity's GetAxis smooths keyboard
        /// input over frames using the axis gravity and sensitivity settings; this stub does not.
        /// </summary>
        public static float GetAxis(string name)
        {
            if (Array.IndexOf(AxisNames, name) < 0) throw new ArgumentException("Input Axis " + name + " is not setup.");
            float v;
            return axes.TryGetValue(name, out v) ? v : 0f;
        }
        public static string[] GetJoystickNames() { return JoystickNames; }
    }
}
