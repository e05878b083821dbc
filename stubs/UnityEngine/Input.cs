// Stand-in for UnityEngine.Input: the keyboard state that the host sets each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> previous = new HashSet<KeyCode>();

        internal static void NewFrame(IEnumerable<KeyCode> keys)
        {
            previous.Clear();
            previous.UnionWith(held);
            held.Clear();
            held.UnionWith(keys);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && previous.Contains(key);
        // Unity's key names: "a".."z", "0".."9" for the digit row.
        public static bool GetKeyUp(string name) => GetKeyUp(Named(name));

        /// <summary>
        /// A name is matched to a KeyCode member name in any case, or to a single digit for the
        /// digit row, so Unity names such as "up" or "left shift" throw here instead of giving
        /// their keys.
        /// </summary>
        private static KeyCode Named(string name) =>
            name.Length == 1 && char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0')
            : System.Enum.TryParse<KeyCode>(name, true, out var key) ? key
            : throw new System.ArgumentException($"Input Key named: {name} is unknown");

        public static bool anyKey => held.Count > 0;
    }

    public enum KeyCode
    {
        None,
        Backspace, Tab, Clear, Return, Pause, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Comma, Minus, Period, Slash, Semicolon, Equals, LeftBracket, Backslash, RightBracket, BackQuote, Quote,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, LeftCommand, RightCommand
    }
}
