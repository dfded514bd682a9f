/*
 * Stand-in for UnityEngine.Input: a state the host or a test sets (stand-in setters below) and
 * the game reads. "Down/up this frame" flags and inputString clear at the end of the frame.
 * Also KeyCode, TouchScreenKeyboard and Event (only named by the game).
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static Vector3 lastMousePosition;

        // ---- Stand-in setters ----

        /* Holds or releases a key (mouse buttons are KeyCode.Mouse0..Mouse6); a change counts as
           down / up for the next frame. */
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
                down.Add(key);
            else if (!pressed && held.Remove(key))
                up.Add(key);
        }

        public static Vector3 mousePosition { get; set; }

        /* The characters typed this frame. */
        public static string inputString { get; set; } = "";

        public static int touchCount { get; private set; }

        // ---- What the game reads ----

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKeyDown(string name) { return down.Contains(ToKeyCode(name)); }

        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        public static bool anyKey { get { return held.Count > 0; } }

        public static bool anyKeyDown { get { return down.Count > 0; } }

        /* Only the mouse axes: the pointer's movement since the last frame, times 0.1. */
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X")
                return (mousePosition.x - lastMousePosition.x) * 0.1f;
            if (axisName == "Mouse Y")
                return (mousePosition.y - lastMousePosition.y) * 0.1f;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        /* Unity's key names: "a", "1", "left shift", "escape", "f4", ... */
        private static KeyCode ToKeyCode(string name)
        {
            string n = name.Replace(" ", "");
            if (n.Length == 1 && char.IsDigit(n[0]))
                return KeyCode.Alpha0 + (n[0] - '0');
            KeyCode k;
            if (Enum.TryParse(n, true, out k))
                return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            inputString = "";
            lastMousePosition = mousePosition;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            mousePosition = lastMousePosition = Vector3.zero;
            inputString = "";
            touchCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    /* The on-screen keyboard of a touch device; a desktop player has none. */
    public sealed class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Open(string text)
        {
            return new TouchScreenKeyboard();
        }
    }

    /* Only named by the game (a using alias); no member is read. */
    public sealed class Event
    {
    }
}
