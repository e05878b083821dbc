// Stand-in for InControl (namespace InControl): player action sets whose actions are bound to keyboard keys,
// read through UnityEngine.Input once a frame (Engine.InputHooks). No game pads are attached: the active device
// is the null device, and bindings to pad controls are kept but never pressed.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace InControl
{
    public enum Key
    {
        Backspace,
        Return,
        Escape,
        Key0,
        D,
        E,
        F,
        Q,
        R,
        W,
        LeftArrow,
        RightArrow,
        UpArrow,
        DownArrow,
        F8,
        F9
    }

    public enum InputControlType
    {
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        Action1,
        Action2,
        Action3,
        Action4,
        LeftBumper,
        RightBumper,
        Start,
        Back
    }

    public enum InputDeviceClass
    {
        Unknown,
        Keyboard,
        Controller,
        FlightStick
    }

    public enum InputDeviceStyle
    {
        Unknown
    }

    public static class InputManager
    {
        internal static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.InputHooks.Add(() =>
            {
                foreach (var set in actionSets.ToArray()) set.Update();
            });
            Engine.ResetHooks.Add(actionSets.Clear);
        }

        public static InputDevice ActiveDevice => InputDevice.Null;

        /// <summary>A key of the keyboard is held.</summary>
        public static bool AnyKeyIsPressed => UnityEngine.Input.anyKey;
    }

    public class InputDevice
    {
        /// <summary>The device that stands for "no device": nothing on it is ever pressed.</summary>
        public static readonly InputDevice Null = new InputDevice("None");

        private InputDevice(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Meta => "";
        public InputDeviceClass DeviceClass => InputDeviceClass.Unknown;
        public InputDeviceStyle DeviceStyle => InputDeviceStyle.Unknown;
        public OneAxisInputControl AnyButton { get; } = new OneAxisInputControl();
        public TwoAxisInputControl LeftStick { get; } = new TwoAxisInputControl();
    }

    public class OneAxisInputControl
    {
        // Held this long, the control repeats, then again at each interval.
        private const float FirstRepeatDelay = 0.8f;
        private const float RepeatInterval = 0.1f;

        private bool lastState;
        private float heldTime;
        private float nextRepeat;

        public float Value { get; private set; }
        public bool IsPressed { get; private set; }
        public bool WasPressed => IsPressed && !lastState;
        public bool WasRepeated { get; private set; }

        internal void UpdateWithValue(float value)
        {
            lastState = IsPressed;
            Value = value;
            IsPressed = Math.Abs(value) > 1e-5f;
            WasRepeated = false;
            if (!IsPressed) return;
            if (!lastState)
            {
                heldTime = 0;
                nextRepeat = FirstRepeatDelay;
                return;
            }
            heldTime += Time.unscaledDeltaTime;
            if (heldTime < nextRepeat - 1e-4f) return;
            WasRepeated = true;
            nextRepeat += RepeatInterval;
        }
    }

    public class TwoAxisInputControl
    {
        private bool lastState;

        public float LowerDeadZone { get; set; }
        public float X { get; private set; }
        public float Y { get; private set; }
        public Vector2 Vector => new Vector2(X, Y);
        public bool IsPressed { get; private set; }
        public bool WasPressed => IsPressed && !lastState;
        public OneAxisInputControl Up { get; } = new OneAxisInputControl();
        public OneAxisInputControl Down { get; } = new OneAxisInputControl();
        public OneAxisInputControl Left { get; } = new OneAxisInputControl();
        public OneAxisInputControl Right { get; } = new OneAxisInputControl();

        /// <summary>Takes the raw axes through a circular dead zone (below LowerDeadZone is nothing, the length is at most 1).</summary>
        internal void UpdateWithAxes(float x, float y)
        {
            lastState = IsPressed;
            var v = new Vector2(x, y);
            float m = v.magnitude;
            v = m <= LowerDeadZone ? Vector2.zero : v / m * Mathf.Clamp01((m - LowerDeadZone) / (1 - LowerDeadZone));
            X = v.x;
            Y = v.y;
            IsPressed = v != Vector2.zero;
            Up.UpdateWithValue(Math.Max(0, Y));
            Down.UpdateWithValue(Math.Max(0, -Y));
            Left.UpdateWithValue(Math.Max(0, -X));
            Right.UpdateWithValue(Math.Max(0, X));
        }
    }

    public class PlayerAction : OneAxisInputControl
    {
        private readonly List<KeyCode> keys = new List<KeyCode>();
        private readonly List<InputControlType> controls = new List<InputControlType>();

        internal PlayerAction(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void AddDefaultBinding(Key key)
        {
            var code = key == Key.Key0 ? KeyCode.Alpha0 : Enum.Parse<KeyCode>(key.ToString());
            if (!keys.Contains(code)) keys.Add(code);
        }

        /// <summary>A pad control: kept, but with no pad attached it is never pressed.</summary>
        public void AddDefaultBinding(InputControlType control)
        {
            if (!controls.Contains(control)) controls.Add(control);
        }

        /// <summary>Reads the bound keys; true when one is held.</summary>
        internal bool Update()
        {
            bool held = keys.Exists(UnityEngine.Input.GetKey);
            UpdateWithValue(held ? 1 : 0);
            return held;
        }
    }

    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        private readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        internal void Update() => UpdateWithAxes(positiveX.Value - negativeX.Value, positiveY.Value - negativeY.Value);
    }

    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> actions = new List<PlayerAction>();
        private readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        protected PlayerActionSet()
        {
            InputManager.actionSets.Add(this);
        }

        /// <summary>The kind of device that last gave input to one of the actions.</summary>
        public InputDeviceClass LastDeviceClass { get; private set; }
        public InputDeviceStyle LastDeviceStyle { get; private set; }

        public PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction(name);
            actions.Add(action);
            return action;
        }

        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY,
            PlayerAction positiveY)
        {
            var action = new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
            twoAxisActions.Add(action);
            return action;
        }

        public PlayerAction GetPlayerActionByName(string actionName) => actions.Find(a => a.Name == actionName);

        internal void Update()
        {
            bool keyboard = false;
            foreach (var action in actions) keyboard |= action.Update();
            foreach (var action in twoAxisActions) action.Update();
            if (!keyboard) return;
            // Only a held key bound to one of this set's actions sets the device class here, and
            // nothing sets it back. InControl itself updates it from whichever bound device last
            // gave input, pads included.
            LastDeviceClass = InputDeviceClass.Keyboard;
            LastDeviceStyle = InputDeviceStyle.Unknown;
        }
    }
}
