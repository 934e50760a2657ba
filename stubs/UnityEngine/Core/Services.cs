// Stand-ins for UnityEngine's Time, Application, SceneManager/Scene, AsyncOperation, Resources, Input, Debug and the
// coroutine yield instructions (not the real engine). All state is fed by Host (frames, keys, settings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_UnscaledTime, s_Delta, s_UnscaledDelta, s_FixedTime, s_LevelLoadTime;
        internal static bool s_InFixed;
        internal static int s_Frame;
        static float s_TimeScale = 1f;
        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get { return s_Frame; } }
        internal static void Reset() { s_Time = s_UnscaledTime = s_Delta = s_UnscaledDelta = s_FixedTime = s_LevelLoadTime = 0f; s_Frame = 0; s_TimeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static string dataPath { get { return Host.DataPath; } }
        public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static void Quit() { Host.QuitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManager.LoadSceneAsync(index); }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : 0f; } }
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { m_Done = true; completed?.Invoke(this); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, TextAsset> s_Texts = new Dictionary<string, TextAsset>();
        static readonly string[] s_Exts = { ".csv", ".txt", ".json", ".bytes", ".xml", "" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object res;
            if (Host.s_Resources.TryGetValue(path, out res) && res != null)
            {
                if (systemTypeInstance.IsInstanceOfType(res)) return res;
                if (res is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                return null;
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            TextAsset ta;
            if (s_Texts.TryGetValue(path, out ta)) return ta;
            string baseDir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in s_Exts)
            {
                string file = Path.Combine(baseDir, path + ext);
                if (!File.Exists(file)) continue;
                ta = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(path) };
                s_Texts[path] = ta;
                return ta;
            }
            return null;
        }
        internal static void ClearCache() { s_Texts.Clear(); }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Frame = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            s_Prev = s_Frame;
            s_Frame = new HashSet<KeyCode>(s_Held);
            s_Down = new HashSet<KeyCode>(s_Frame); s_Down.ExceptWith(s_Prev);
            s_Up = new HashSet<KeyCode>(s_Prev); s_Up.ExceptWith(s_Frame);
        }
        internal static void Reset() { s_Held.Clear(); s_Frame.Clear(); s_Prev.Clear(); s_Down.Clear(); s_Up.Clear(); }

        public static bool GetKey(KeyCode key) { return s_Frame.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKey(string name) { KeyCode k; return Parse(name, out k) && GetKey(k); }
        public static bool GetKeyDown(string name) { KeyCode k; return Parse(name, out k) && GetKeyDown(k); }
        static bool Parse(string name, out KeyCode k) { return Enum.TryParse(name.Replace(" ", ""), true, out k); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33,
        DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42,
        Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311,
        RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }

    public static class Debug
    {
        static void Write(string line) { Host.Write(line); }
        static string Str(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { Write(Str(message)); }
        public static void Log(object message, Object context) { Write(Str(message)); }
        public static void LogError(object message) { Write("Error: " + Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Str(message)); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    // ---- coroutine yield instructions ----
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_Frame;
        internal Coroutine() { }
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name ?? ""; }
        public string name { get { return m_Name ?? ""; } }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return name.GetHashCode(); }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return new Scene(Engine.s_ActiveScene); }
        public static Scene GetSceneAt(int index)
        {
            if (index != 0) throw new ArgumentException("Index out of range: " + index);
            return GetActiveScene();
        }
        public static Scene[] GetAllScenes() { return new[] { GetActiveScene() }; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, null); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName, null); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
        static string NameOf(int index) { return index >= 0 && index < Engine.s_SceneOrder.Count ? Engine.s_SceneOrder[index] : "#" + index; }
    }
}
