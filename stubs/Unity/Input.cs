// Stand-in for Unity engine input, time and screen (UnityEngine.Input, KeyCode, Time, Screen, Cursor, CursorLockMode).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
        Mouse0 = 323
    }

    public static class Input
    {
        static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>
        {
            { "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "return", KeyCode.Return },
            { "escape", KeyCode.Escape }, { "space", KeyCode.Space }, { "delete", KeyCode.Delete },
            { "enter", KeyCode.KeypadEnter }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow },
            { "right", KeyCode.RightArrow }, { "left", KeyCode.LeftArrow },
            { "right shift", KeyCode.RightShift }, { "left shift", KeyCode.LeftShift },
            { "right ctrl", KeyCode.RightControl }, { "left ctrl", KeyCode.LeftControl },
            { "right alt", KeyCode.RightAlt }, { "left alt", KeyCode.LeftAlt },
            { "right cmd", KeyCode.RightCommand }, { "left cmd", KeyCode.LeftCommand },
        };

        /// <summary>
        /// Knows only the listed names and single digits or lowercase letters; Unity also accepts
        /// names such as function, keypad and mouse keys.
        /// </summary>
        static KeyCode KeyFromName(string name)
        {
            KeyCode k;
            if (names.TryGetValue(name, out k)) return k;
            if (name.Length == 1 && (char.IsDigit(name[0]) || (name[0] >= 'a' && name[0] <= 'z'))) return (KeyCode)name[0];
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKey(KeyCode key) { return Engine.HeldKeys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

        /// <summary>
        /// Only button 0 is reported here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Engine.MouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // Gives -1, 0 or 1 at once; Unity smooths its default Horizontal and Vertical
                // axes.
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return Engine.MouseDelta.x;
                case "Mouse Y": return Engine.MouseDelta.y;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        static float Pair(KeyCode p1, KeyCode p2, KeyCode n1, KeyCode n2)
        {
            float v = 0;
            if (GetKey(p1) || GetKey(p2)) v += 1;
            if (GetKey(n1) || GetKey(n2)) v -= 1;
            return v;
        }
    }

    public static class Time
    {
        internal static double timeD;

        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float time { get { return (float)timeD; } }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static bool fullScreen;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }
}
