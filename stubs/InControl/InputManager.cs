// Replacement for InControl (not the real library): InputManager with its active device, the scene's manager component
// that names the custom profiles to attach, and the touch-control state the game's scripts set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Devices made from the manager's custom profiles, updated once a frame (on the manager's Update or the first read).
    /// </summary>
    public static class InputManager
    {
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        static InputDevice s_ActiveDevice;
        static int s_UpdatedFrame = -1;

        /// <summary>
        /// The device last used, else the first attached, else InputDevice.Null.
        /// </summary>
        public static InputDevice ActiveDevice
        {
            get
            {
                UpdateInternal();
                return s_ActiveDevice ?? (s_Devices.Count > 0 ? s_Devices[0] : InputDevice.Null);
            }
        }

        internal static void Setup(IEnumerable<string> customProfiles)
        {
            Reset();
            foreach (string name in customProfiles)
            {
                Type t = FindType(name);
                if (t == null || !typeof(CustomInputDeviceProfile).IsAssignableFrom(t))
                {
                    Debug.LogError("InControl: no custom profile named " + name);
                    continue;
                }
                CustomInputDeviceProfile profile = (CustomInputDeviceProfile)Activator.CreateInstance(t);
                if (profile.IsSupportedOnThisPlatform) s_Devices.Add(new InputDevice(profile));
            }
        }

        internal static void Reset()
        {
            s_Devices.Clear();
            s_ActiveDevice = null;
            s_UpdatedFrame = -1;
        }

        static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name);
                if (t != null) return t;
            }
            return null;
        }

        internal static void UpdateInternal()
        {
            if (s_UpdatedFrame == Time.frameCount) return;
            s_UpdatedFrame = Time.frameCount;
            foreach (InputDevice d in s_Devices)
            {
                d.Update();
                if (d.Direction.Vector != Vector2.zero || d.Action1.IsPressed || d.Action2.IsPressed || d.Action3.IsPressed || d.Action4.IsPressed)
                {
                    s_ActiveDevice = d;
                }
            }
        }
    }

    /// <summary>
    /// The scene's input manager: lists the custom profile types (full names) whose devices are attached.
    /// </summary>
    public class InControlManager : MonoBehaviour
    {
        public List<string> customProfiles = new List<string>();

        static InControlManager s_Instance;

        void OnEnable()
        {
            if (s_Instance != null && s_Instance != this) return;
            s_Instance = this;
            InputManager.Setup(customProfiles);
        }

        void Update()
        {
            if (s_Instance == this) InputManager.UpdateInternal();
        }

        void OnDestroy()
        {
            if (s_Instance != this) return;
            s_Instance = null;
            InputManager.Reset();
        }
    }

    public static class TouchManager
    {
        static bool s_ControlsEnabled = true;

        /// <summary>
        /// Shows or hides the on-screen touch controls (nothing is drawn here).
        /// </summary>
        public static bool ControlsEnabled
        {
            get { return s_ControlsEnabled; }
            set { s_ControlsEnabled = value; }
        }
    }

    [Serializable]
    public class TouchSprite
    {
        public Sprite IdleSprite;
        public Sprite BusySprite;
    }

    /// <summary>
    /// An on-screen button: holds its idle and busy sprites.
    /// </summary>
    public class TouchButtonControl : MonoBehaviour
    {
        public TouchSprite button = new TouchSprite();
    }
}
