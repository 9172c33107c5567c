// Stand-in for the Unity Input System package (UnityEngine.InputSystem): action assets, maps and actions whose
// started/performed/canceled callbacks the host triggers by action name, and the devices that did it.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();

        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name);
            m_Maps.Add(map);
            return map;
        }

        // "Action" or "Map/Action".
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            foreach (var map in m_Maps)
            {
                if (slash >= 0 && !string.Equals(map.name, actionNameOrId.Substring(0, slash), StringComparison.OrdinalIgnoreCase)) continue;
                var action = map.FindAction(slash >= 0 ? actionNameOrId.Substring(slash + 1) : actionNameOrId);
                if (action != null) return action;
            }
            if (throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in asset '{name}'");
            return null;
        }
    }

    public sealed class InputActionMap
    {
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        internal InputActionMap(string name) { this.name = name; }

        public string name { get; }

        public InputAction AddAction(string name)
        {
            var action = new InputAction(name);
            m_Actions.Add(action);
            return action;
        }

        internal InputAction FindAction(string name) =>
            m_Actions.Find(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
    }

    public sealed class InputAction
    {
        internal static readonly List<InputAction> s_All = new List<InputAction>();
        private Vector2 m_Value;
        private bool m_InProgress;
        private InputDevice m_Device;
        private bool m_IsButton;

        internal InputAction(string name)
        {
            this.name = name;
            s_All.Add(this);
        }

        public string name { get; }
        public bool enabled { get; private set; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() => enabled = true;

        // As the Input System: disabling an action that is in progress cancels it.
        public void Disable()
        {
            if (!enabled) return;
            if (m_InProgress) Cancel();
            enabled = false;
        }

        public override string ToString() => name;

        public struct CallbackContext
        {
            private readonly Vector2 m_Value;
            private readonly bool m_IsButton;

            internal CallbackContext(InputAction action, InputDevice device, Vector2 value, bool isButton)
            {
                this.action = action;
                control = device;
                m_Value = value;
                m_IsButton = isButton;
            }

            public InputAction action { get; }
            public InputControl control { get; }

            // float: a button's 1/0, a value's magnitude; Vector2: a value action's value.
            public TValue ReadValue<TValue>() where TValue : struct
            {
                // A float read of a Vector2 value action gives the vector's length here. The Input
                // System throws when a float is read from a Vector2 action.
                if (typeof(TValue) == typeof(float)) return (TValue)(object)m_Value.magnitude;
                if (typeof(TValue) == typeof(Vector2) && !m_IsButton) return (TValue)(object)m_Value;
                throw new InvalidOperationException(
                    $"Cannot read value of type '{typeof(TValue).Name}' from action '{action?.name}' (its value type is {(m_IsButton ? "float" : "Vector2")})");
            }
        }

        private void Fire(Action<CallbackContext> handlers, Vector2 value, bool isButton)
        {
            if (handlers == null) return;
            var context = new CallbackContext(this, m_Device, value, isButton);
            foreach (Action<CallbackContext> handler in handlers.GetInvocationList())
            {
                try { handler(context); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }

        private void Cancel()
        {
            m_InProgress = false;
            m_Value = Vector2.zero;
            Fire(canceled, Vector2.zero, m_IsButton);
        }

        // A button press from the host: started and performed (1), then canceled (0).
        internal void Press(InputDevice device)
        {
            // Press and release happen within this one call, so the action is never left in
            // progress between frames. In the Input System, a held button stays in progress.
            if (!enabled) return;
            m_Device = device;
            m_IsButton = true;
            m_InProgress = true;
            m_Value = new Vector2(1f, 0f);
            Fire(started, m_Value, true);
            if (enabled && m_InProgress) Fire(performed, m_Value, true);
            if (enabled && m_InProgress) Cancel();
        }

        // A value from the host: zero to nonzero starts and performs, a change performs, back to zero cancels.
        internal void SetValue(Vector2 value, InputDevice device)
        {
            if (!enabled) return;
            m_Device = device;
            m_IsButton = false;
            var previous = m_Value;
            bool wasZero = previous == Vector2.zero, isZero = value == Vector2.zero;
            if (wasZero && isZero) return;
            if (isZero) { Cancel(); return; }
            m_Value = value;
            if (wasZero)
            {
                m_InProgress = true;
                Fire(started, value, false);
                if (enabled && m_InProgress) Fire(performed, value, false);
            }
            else if (!previous.Equals(value))
            {
                Fire(performed, value, false);
            }
        }
    }

    public class InputControl
    {
        internal InputControl() { }
        public string name { get; internal set; }
        public InputDevice device { get; internal set; }
    }

    public class InputDevice : InputControl
    {
        internal InputDevice(string name)
        {
            this.name = name;
            device = this;
        }
    }

    public class Gamepad : InputDevice
    {
        private Gamepad() : base("Gamepad") { }
        /// <summary>
        /// Always this one instance, even when no gamepad is attached. The Input System's
        /// Gamepad.current is null when none is present.
        /// </summary>
        public static Gamepad current { get; } = new Gamepad();
    }

    public class Keyboard : InputDevice
    {
        private Keyboard() : base("Keyboard") { }
        public static Keyboard current { get; } = new Keyboard();
    }

    public class Mouse : InputDevice
    {
        private Mouse() : base("Mouse") { }
        public static Mouse current { get; } = new Mouse();
    }
}
