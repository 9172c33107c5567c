// Stand-in for Unity's legacy Input class (GetKeyDown, mousePosition) and the queue through which the host's
// keys, mouse moves and Input System actions reach the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static Vector3 s_MousePosition;

        // True during the one frame after the key went down.
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static Vector3 mousePosition => s_MousePosition;
    }

    internal static partial class Engine
    {
        private static readonly List<Action> s_InputQueue = new List<Action>();
        private static readonly List<KeyCode> s_QueuedKeys = new List<KeyCode>();

        internal static void QueueKey(KeyCode key) => s_QueuedKeys.Add(key);
        internal static void QueueInput(Action apply) => s_InputQueue.Add(apply);

        // Start of a frame: last frame's keys are up again, then the queued input applies in order.
        internal static void ApplyQueuedInput()
        {
            Input.s_KeysDown.Clear();
            foreach (var key in s_QueuedKeys) Input.s_KeysDown.Add(key);
            s_QueuedKeys.Clear();
            var queue = s_InputQueue.ToArray();
            s_InputQueue.Clear();
            foreach (var apply in queue)
            {
                if (HasQuit) return;
                apply();
            }
        }

        internal static void ResetInput()
        {
            s_InputQueue.Clear();
            s_QueuedKeys.Clear();
            Input.s_KeysDown.Clear();
            Input.s_MousePosition = default;
            InputAction.s_All.Clear();
        }
    }
}
