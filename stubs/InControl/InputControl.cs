// Replacement for InControl (not the real library): input controls, the profile base class with its key mappings, and
// the device built from a profile, read through UnityEngine.Input once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        None,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        Action1, Action2, Action3, Action4
    }

    /// <summary>
    /// Where a control's raw value comes from.
    /// </summary>
    public abstract class InputControlSource
    {
        public abstract float GetValue(InputDevice device);
    }

    /// <summary>
    /// 1 while any of its keys is held, else 0.
    /// </summary>
    public class UnityKeyCodeSource : InputControlSource
    {
        readonly KeyCode[] m_KeyCodes;

        public UnityKeyCodeSource(params KeyCode[] keyCodes) { m_KeyCodes = keyCodes; }

        public override float GetValue(InputDevice device)
        {
            foreach (KeyCode k in m_KeyCodes)
            {
                if (Input.GetKey(k)) return 1f;
            }
            return 0f;
        }
    }

    public class InputControlMapping
    {
        public string Handle = "";
        public InputControlType Target;
        public InputControlSource Source;
    }

    /// <summary>
    /// One button or half-axis: Value 0..1, pressed while non-zero.
    /// </summary>
    public class InputControl
    {
        public InputControlType Target { get; private set; }
        public float Value { get; private set; }
        public float LastValue { get; private set; }

        public InputControl(InputControlType target) { Target = target; }

        public bool IsPressed { get { return Value != 0f; } }
        public bool WasPressed { get { return Value != 0f && LastValue == 0f; } }

        internal void Set(float value)
        {
            LastValue = Value;
            Value = value;
        }
    }

    /// <summary>
    /// A stick: X right positive, Y up positive, held inside the unit circle.
    /// </summary>
    public class TwoAxisInputControl
    {
        public float X { get; private set; }
        public float Y { get; private set; }
        public Vector2 Vector { get { return new Vector2(X, Y); } }

        internal void Set(float x, float y, float lowerDeadZone, float upperDeadZone)
        {
            // Circular dead zone: the length is remapped from lower..upper to 0..1, the direction kept.
            float len = Mathf.Sqrt(x * x + y * y);
            float scaled = len <= lowerDeadZone ? 0f : Mathf.Clamp01((len - lowerDeadZone) / Mathf.Max(upperDeadZone - lowerDeadZone, 0.0001f));
            X = len > 0f ? x / len * scaled : 0f;
            Y = len > 0f ? y / len * scaled : 0f;
        }
    }

    /// <summary>
    /// Base of the game's own profile: names, platforms, dead zones and the button / analog mappings.
    /// </summary>
    public class CustomInputDeviceProfile
    {
        public string Name { get; protected set; }
        public string Meta { get; protected set; }
        public string[] SupportedPlatforms { get; protected set; }
        public float Sensitivity { get; protected set; }
        public float LowerDeadZone { get; protected set; }
        public float UpperDeadZone { get; protected set; }
        public InputControlMapping[] ButtonMappings { get; protected set; }
        public InputControlMapping[] AnalogMappings { get; protected set; }

        public CustomInputDeviceProfile()
        {
            Name = "";
            Meta = "";
            Sensitivity = 1f;
            LowerDeadZone = 0.2f;
            UpperDeadZone = 0.9f;
            ButtonMappings = new InputControlMapping[0];
            AnalogMappings = new InputControlMapping[0];
        }

        protected static InputControlSource KeyCodeButton(params KeyCode[] keyCodeList)
        {
            return new UnityKeyCodeSource(keyCodeList);
        }

        /// <summary>
        /// True when one of SupportedPlatforms names the machine's operating system (no list: every platform).
        /// </summary>
        public bool IsSupportedOnThisPlatform
        {
            get
            {
                if (SupportedPlatforms == null || SupportedPlatforms.Length == 0) return true;
                string os = OperatingSystem.IsWindows() ? "Windows" : OperatingSystem.IsMacOS() ? "Mac" : OperatingSystem.IsLinux() ? "Linux" : Environment.OSVersion.Platform.ToString();
                return Array.Exists(SupportedPlatforms, p => string.Equals(p, os, StringComparison.OrdinalIgnoreCase));
            }
        }
    }

    /// <summary>
    /// A device driven by a profile's mappings.
    /// </summary>
    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice(null);

        readonly CustomInputDeviceProfile m_Profile;
        readonly Dictionary<InputControlType, InputControl> m_Controls = new Dictionary<InputControlType, InputControl>();

        public string Name { get; private set; }
        public TwoAxisInputControl LeftStick { get; private set; }
        public TwoAxisInputControl DPad { get; private set; }
        public TwoAxisInputControl Direction { get; private set; }
        public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
        public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
        public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
        public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }

        public InputDevice(CustomInputDeviceProfile profile)
        {
            m_Profile = profile;
            Name = profile == null ? "None" : profile.Name;
            foreach (InputControlType t in Enum.GetValues(typeof(InputControlType))) m_Controls[t] = new InputControl(t);
            LeftStick = new TwoAxisInputControl();
            DPad = new TwoAxisInputControl();
            Direction = LeftStick;
        }

        public InputControl GetControl(InputControlType type) { return m_Controls[type]; }

        /// <summary>
        /// Reads every mapping once (the highest source wins for a control) and updates the controls and sticks.
        /// </summary>
        internal void Update()
        {
            float[] raw = new float[m_Controls.Count];
            if (m_Profile != null)
            {
                foreach (InputControlMapping[] list in new[] { m_Profile.ButtonMappings, m_Profile.AnalogMappings })
                {
                    if (list == null) continue;
                    foreach (InputControlMapping m in list)
                    {
                        if (m == null || m.Source == null) continue;
                        raw[(int)m.Target] = Mathf.Max(raw[(int)m.Target], Mathf.Clamp01(m.Source.GetValue(this) * m_Profile.Sensitivity));
                    }
                }
            }
            foreach (InputControl c in m_Controls.Values) c.Set(raw[(int)c.Target]);
            float lower = m_Profile == null ? 0f : m_Profile.LowerDeadZone, upper = m_Profile == null ? 1f : m_Profile.UpperDeadZone;
            LeftStick.Set(raw[(int)InputControlType.LeftStickRight] - raw[(int)InputControlType.LeftStickLeft],
                raw[(int)InputControlType.LeftStickUp] - raw[(int)InputControlType.LeftStickDown], lower, upper);
            DPad.Set(raw[(int)InputControlType.DPadRight] - raw[(int)InputControlType.DPadLeft],
                raw[(int)InputControlType.DPadUp] - raw[(int)InputControlType.DPadDown], lower, upper);
            // Direction follows whichever of the left stick and the d-pad is pushed further.
            Direction = DPad.Vector.sqrMagnitude > LeftStick.Vector.sqrMagnitude ? DPad : LeftStick;
        }
    }
}
