// Stand-in for InControl, the gamepad input library, which can't be had here: a small working
// replacement written from its callers in src/. The host's part is InputManager.AttachDevice,
// DetachDevice, InputDevice.SetValue and InputManager.Update, once a frame before the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        Action1,
        Action2,
        Action3,
        Action4,
        Command,
        LeftBumper,
        RightBumper,
        LeftTrigger,
        RightTrigger,
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
    }

    public interface IInputControl
    {
        bool IsPressed { get; }
        bool WasPressed { get; }
    }

    /// <summary>
    /// Pressed while its strength is above StateThreshold; WasPressed and WasReleased hold only for
    /// the update where that changed.
    /// </summary>
    public abstract class InputControl : IInputControl
    {
        public float StateThreshold { get; set; }
        public bool IsPressed { get; private set; }
        public bool WasPressed { get; private set; }
        public bool WasReleased { get; private set; }

        protected abstract float Strength { get; }

        internal virtual void Update()
        {
            var pressed = Strength > StateThreshold;
            WasPressed = pressed && !IsPressed;
            WasReleased = !pressed && IsPressed;
            IsPressed = pressed;
        }
    }

    /// <summary>Its value is the strongest of its bound controls on the active device.</summary>
    public class PlayerAction : InputControl
    {
        readonly List<InputControlType> bindings = new List<InputControlType>();

        public float Value { get; private set; }
        protected override float Strength => Value;

        public void AddDefaultBinding(InputControlType control)
        {
            bindings.Add(control);
        }

        internal override void Update()
        {
            // ActiveDevice is null in this stub when no device is attached, so the value falls to
            // 0. InControl instead gives InputDevice.Null and makes the most recently used device
            // active, not the last attached one.
            var device = InputManager.ActiveDevice;
            Value = device == null ? 0 : bindings.Select(device.GetValue).DefaultIfEmpty().Max();
            base.Update();
        }
    }

    public class OneAxisInputControl : InputControl
    {
        readonly PlayerAction negative, positive;

        internal OneAxisInputControl(PlayerAction negative, PlayerAction positive)
        {
            this.negative = negative;
            this.positive = positive;
        }

        public float Value => positive.Value - negative.Value;
        protected override float Strength => Math.Abs(Value);
    }

    public class TwoAxisInputControl : InputControl
    {
        readonly PlayerAction left, right, down, up;

        internal TwoAxisInputControl(PlayerAction left, PlayerAction right, PlayerAction down, PlayerAction up)
        {
            this.left = left;
            this.right = right;
            this.down = down;
            this.up = up;
        }

        public Vector2 Value => new Vector2(right.Value - left.Value, up.Value - down.Value);
        protected override float Strength => Value.magnitude;
    }

    public abstract class PlayerActionSet
    {
        internal static readonly List<PlayerActionSet> Sets = new List<PlayerActionSet>();

        // In creation order, so an axis is updated after the actions it reads.
        readonly List<InputControl> controls = new List<InputControl>();

        protected PlayerActionSet()
        {
            Sets.Add(this);
        }

        T Add<T>(T control) where T : InputControl
        {
            controls.Add(control);
            return control;
        }

        /// <summary>
        /// The name is dropped in this stub; InControl keeps it as the action's Name.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name) => Add(new PlayerAction());

        protected OneAxisInputControl CreateOneAxisPlayerAction(PlayerAction negative, PlayerAction positive) =>
            Add(new OneAxisInputControl(negative, positive));

        protected TwoAxisInputControl CreateTwoAxisPlayerAction(PlayerAction left, PlayerAction right, PlayerAction down, PlayerAction up) =>
            Add(new TwoAxisInputControl(left, right, down, up));

        internal void UpdateControls()
        {
            foreach (var control in controls)
            {
                control.Update();
            }
        }
    }

    public class InputDevice
    {
        readonly Dictionary<InputControlType, float> values = new Dictionary<InputControlType, float>();
        HashSet<InputControlType> pressed = new HashSet<InputControlType>();

        /// <summary>True on the update where a control that is not a stick direction became pressed.</summary>
        public bool AnyButtonWasPressed { get; private set; }

        public void SetValue(InputControlType control, float value)
        {
            values[control] = value;
        }

        internal float GetValue(InputControlType control) => values.TryGetValue(control, out var value) ? value : 0;

        internal void Update()
        {
            var wasPressed = pressed;
            pressed = values.Where(pair => pair.Value > 0).Select(pair => pair.Key).ToHashSet();
            AnyButtonWasPressed = pressed.Any(control => !wasPressed.Contains(control) && !control.ToString().Contains("Stick"));
        }
    }

    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();

        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;

        public static IReadOnlyList<InputDevice> Devices => devices;

        /// <summary>The last attached device, or null when there is none.</summary>
        public static InputDevice ActiveDevice => devices.LastOrDefault();

        public static void AttachDevice(InputDevice device)
        {
            devices.Add(device);
            OnDeviceAttached?.Invoke(device);
        }

        public static void DetachDevice(InputDevice device)
        {
            devices.Remove(device);
            OnDeviceDetached?.Invoke(device);
        }

        /// <summary>Updates every device, then every action set created.</summary>
        public static void Update()
        {
            foreach (var device in devices)
            {
                device.Update();
            }

            foreach (var set in PlayerActionSet.Sets)
            {
                set.UpdateControls();
            }
        }
    }
}
