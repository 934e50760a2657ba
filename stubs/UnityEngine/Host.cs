// The stand-in engine's host interface (not part of the real engine): the example program and the tests
// register scenes and prefabs, feed keys and settings, and tick frames through it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        static string s_PersistentPath, s_DataPath;
        static SystemLanguage? s_Language;

        /// <summary>Every Debug.Log* line (also written to the console unless EchoToConsole is false).</summary>
        public static event Action<string> Log;
        public static bool EchoToConsole { get; set; } = true;
        public static bool QuitRequested { get; set; }

        internal static void Write(string line)
        {
            if (EchoToConsole) Console.WriteLine(line);
            Log?.Invoke(line);
        }

        public static string PersistentDataPath
        {
            get
            {
                if (s_PersistentPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                    s_PersistentPath = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent") : env;
                }
                Directory.CreateDirectory(s_PersistentPath);
                return s_PersistentPath;
            }
            set { s_PersistentPath = value; }
        }
        /// <summary>Application.dataPath: default &lt;PersistentDataPath&gt;/Data (created).</summary>
        public static string DataPath
        {
            get { string p = s_DataPath ?? Path.Combine(PersistentDataPath, "Data"); Directory.CreateDirectory(p); return p; }
            set { s_DataPath = value; }
        }
        public static SystemLanguage SystemLanguage
        {
            get
            {
                if (s_Language == null)
                {
                    SystemLanguage l;
                    string env = Environment.GetEnvironmentVariable("GAME_SYSTEM_LANGUAGE");
                    s_Language = !string.IsNullOrEmpty(env) && Enum.TryParse(env, true, out l) ? l : SystemLanguage.English;
                }
                return s_Language.Value;
            }
            set { s_Language = value; }
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.s_Scenes[name] = build;
            if (!Engine.s_SceneOrder.Contains(name)) Engine.s_SceneOrder.Add(name);
        }
        public static void LoadScene(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void RegisterPrefab(string name, GameObject prefab) { s_Resources[name] = prefab; }

        /// <summary>GameObjects created inside the scope are prefabs: outside the scene, no lifecycle, never found.</summary>
        public static IDisposable PrefabScope() { Engine.s_PrefabScope++; return new Scope(); }
        sealed class Scope : IDisposable
        {
            bool m_Done;
            public void Dispose() { if (!m_Done) { m_Done = true; Engine.s_PrefabScope--; } }
        }

        static readonly Dictionary<int, string> s_Layers = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
        };
        public static void SetLayer(int index, string name) { s_Layers[index] = name; }
        internal static int LayerIndex(string name) { foreach (var kv in s_Layers) if (kv.Value == name) return kv.Key; return -1; }

        public static void SetKeys(IEnumerable<KeyCode> held)
        {
            Input.s_Held.Clear();
            if (held != null) foreach (KeyCode k in held) Input.s_Held.Add(k);
        }

        /// <summary>One frame of dt seconds (unscaled).</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Engine.DoPendingLoad();
            Engine.s_InFrame = true;
            try
            {
                Time.s_Frame++;
                Time.s_UnscaledDelta = dt;
                Time.s_UnscaledTime += dt;
                Time.s_Delta = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
                Time.s_Time += Time.s_Delta;
                Input.BeginFrame();
                Engine.RunStarts();
                while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-5f && Time.fixedDeltaTime > 0f)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    try
                    {
                        Engine.RunStarts();
                        Engine.Tick(Engine.Phase.Fixed);
                        Physics2D.Step(Time.fixedDeltaTime);
                        Engine.RunCoroutines(Engine.CoPhase.Fixed);
                    }
                    finally { Time.s_InFixed = false; }
                }
                Engine.RunStarts();
                Engine.Tick(Engine.Phase.Update);
                Engine.RunInvokes();
                Engine.RunCoroutines(Engine.CoPhase.Update);
                Engine.Tick(Engine.Phase.Engine);
                Engine.Tick(Engine.Phase.Late);
                Engine.RunCoroutines(Engine.CoPhase.EndOfFrame);
                Engine.FlushDestroys(true);
                if (Engine.s_PendingLoad != null) { Engine.DoPendingLoad(); Time.s_LevelLoadTime = Time.s_Time; }
                Engine.FlushDestroys(false);
            }
            finally { Engine.s_InFrame = false; }
        }

        /// <summary>Every scene GameObject, inactive ones included (no prefabs, nothing destroyed).</summary>
        public static GameObject[] SceneObjects() { return Engine.AllSceneObjects(); }

        /// <summary>SendMessage (DontRequireReceiver) to every active scene object, e.g. OnApplicationQuit.</summary>
        public static void SendToAll(string message, object arg = null)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(GameObject)))
            {
                var go = (GameObject)o;
                if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
                else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>Destroys everything (DontDestroyOnLoad objects too), resets time, keys and settings; keeps registrations.</summary>
        public static void Reset()
        {
            Engine.ResetAll();
            Physics2D.ResetAll();
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            QuitRequested = false;
            s_PersistentPath = null; s_DataPath = null; s_Language = null;
        }
    }
}
