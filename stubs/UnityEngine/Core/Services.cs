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
        public static void Quit() { Host.QuitRequested = true; }

        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Progress is only 0 or 1 in this stub; Unity reports values in between while the load
        /// runs.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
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
            // Text resources not registered in Host are read from files in a Resources folder
            // under the program's base directory, trying each listed extension in turn and caching
            // by path; Unity loads them from assets packed into the build.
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
    }

    /// <summary>
    /// Only a handful of key codes exist here, though their numbers match Unity's.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        A = 97, D = 100, E = 101, Q = 113, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public static class Debug
    {
        static void Write(string line) { Host.Write(line); }
        static string Str(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { Write(Str(message)); }
        public static void LogError(object message) { Write("Error: " + Str(message)); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }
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
    /// <summary>
    /// With no constructor, m_Seconds stays 0 in this stub; Unity's class takes the number of
    /// seconds to wait.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name ?? ""; }
        public string name { get { return m_Name ?? ""; } }
        /// <summary>
        /// Equality is by scene name here, while Unity compares an internal handle.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return name.GetHashCode(); }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Fixed at one scene; Unity counts every loaded scene, additive loads included.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return new Scene(Engine.s_ActiveScene); }
        public static Scene GetSceneAt(int index)
        {
            if (index != 0) throw new ArgumentException("Index out of range: " + index);
            return GetActiveScene();
        }
        public static Scene[] GetAllScenes() { return new[] { GetActiveScene() }; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
    }
}
