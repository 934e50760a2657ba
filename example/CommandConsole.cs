// The example host's command interpreter: sets up the stand-in engine (layers, scenes, prefabs), loads a scene
// and plays it from typed commands (hold, call, show, text, pos, vars, scene, focus, quit). Tests drive it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CommandConsole
{
    static bool s_Setup;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// The layer table (index, name) the scripts' NameToLayer and the prefabs use.
    /// </summary>
    public static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Terrain", "OneWayTerrain", "Player" };

    public bool QuitRequested { get; private set; }
    HashSet<KeyCode> m_Held = new HashSet<KeyCode>();

    /// <summary>
    /// Registers layers, every scene and the prefabs (once per process).
    /// </summary>
    public static void Setup()
    {
        if (s_Setup)
            return;
        s_Setup = true;
        for (int i = 0; i < Layers.Length; i++)
        {
            if (Layers[i] != null)
                Host.SetLayer(i, Layers[i]);
        }
        Prefabs.Register();
        LevelScene.Register();
        MenuScenes.Register();
    }

    /// <summary>
    /// Loads the scene and runs its first frame. A level goes through the loading screen, as the menu sends
    /// it, so loading ends (OnLoadingFinished) and the clock and win conditions start.
    /// </summary>
    public void Start(string scene)
    {
        Setup();
        if (scene.StartsWith("Level_"))
        {
            LoadingController.BeginLoad(scene);
            for (int i = 0; i < 600 && Application.loadedLevelName != scene; i++)
                Host.Frame();
            Host.Frame();
        }
        else
        {
            Host.LoadScene(scene);
        }
        Host.Frame();
    }

    /// <summary>
    /// Runs one command line and returns what it prints (log lines go through Host.Log as they happen).
    /// </summary>
    public string Execute(string line)
    {
        string[] p = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0)
            return "";
        try
        {
            switch (p[0].ToLowerInvariant())
            {
            case "hold": return Hold(p);
            case "call": return Call(p);
            case "show": return Show(p.Skip(1).ToArray());
            case "text": return Need(p) ?? Text(Find(Rest(p, 1)), Rest(p, 1));
            case "pos": return Need(p) ?? Pos(Find(Rest(p, 1)), Rest(p, 1));
            case "vars": return Need(p) ?? Vars(Find(Rest(p, 1)), Rest(p, 1));
            case "scene": return SceneManager.GetActiveScene().name;
            case "focus":
                Host.SendToAll("OnApplicationFocus", false);
                return "focus lost";
            case "quit":
                Host.SendToAll("OnApplicationQuit");
                QuitRequested = true;
                return "bye";
            default: return "unknown command: " + p[0];
            }
        }
        catch (Exception e)
        {
            return "error: " + e.GetBaseException().Message + (Environment.GetEnvironmentVariable("EXAMPLE_TRACE") != null ? "\n" + e : "");
        }
    }

    static string Rest(string[] p, int from) { return string.Join(" ", p.Skip(from)); }

    static string Need(string[] p) { return p.Length < 2 ? "usage: " + p[0] + " OBJECT" : null; }

    /// <summary>
    /// hold KEYS SECONDS: the keys are held for that much game time at 60 frames a second, then released. A key
    /// still down from the previous hold is let up for one frame first, so it is pressed again.
    /// </summary>
    string Hold(string[] p)
    {
        if (p.Length < 3)
            return "usage: hold KEYS SECONDS";
        HashSet<KeyCode> keys = new HashSet<KeyCode>();
        if (p[1] != "-")
        {
            foreach (string k in p[1].Split(','))
                keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), k, true));
        }
        float seconds = float.Parse(p[2], Inv);
        if (keys.Overlaps(m_Held))
        {
            Host.SetKeys(new KeyCode[0]);
            Host.Frame();
        }
        Host.SetKeys(keys);
        int frames = Mathf.RoundToInt(seconds * 60f);
        for (int i = 0; i < frames && !Host.QuitRequested; i++)
            Host.Frame();
        m_Held = keys;
        Host.SetKeys(new KeyCode[0]);
        return "";
    }

    /// <summary>
    /// call OBJECT METHOD [ARG]: SendMessage to the active object, ARG converted to the parameter type of the first
    /// one-parameter method of that name on its components.
    /// </summary>
    string Call(string[] p)
    {
        if (p.Length < 3)
            return "usage: call OBJECT METHOD [ARG]";
        // The object's name may hold spaces ("_Main Camera"): the longest leading words naming an active object.
        GameObject go = null;
        for (int n = p.Length - 2; n >= 1 && go == null; n--)
        {
            go = GameObject.Find(string.Join(" ", p.Skip(1).Take(n)));
            if (go != null)
                p = new[] { p[0], go.name }.Concat(p.Skip(1 + n)).ToArray();
        }
        if (go == null)
            return "no active object " + p[1];
        List<MethodInfo> methods = new List<MethodInfo>();
        foreach (Component c in go.GetComponents<Component>())
            methods.AddRange(c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(mi => mi.Name == p[2]));
        MethodInfo one = methods.FirstOrDefault(mi => mi.GetParameters().Length == 1);
        if (p.Length == 3)
        {
            // A button with an empty string argument sends "" (unless a method takes no argument).
            if (one != null && one.GetParameters()[0].ParameterType == typeof(string) && !methods.Any(mi => mi.GetParameters().Length == 0))
                go.SendMessage(p[2], "");
            else
                go.SendMessage(p[2]);
            return "";
        }
        string arg = string.Join(" ", p.Skip(3));
        if (arg == "\"\"")
            arg = "";
        go.SendMessage(p[2], one == null ? arg : Convert(arg, one.GetParameters()[0].ParameterType));
        return "";
    }

    static object Convert(string arg, Type t)
    {
        if (t == typeof(string)) return arg;
        if (t == typeof(int)) return int.Parse(arg, Inv);
        if (t == typeof(float)) return float.Parse(arg, Inv);
        if (t == typeof(double)) return double.Parse(arg, Inv);
        if (t == typeof(bool)) return bool.Parse(arg);
        if (t.IsEnum) return Enum.Parse(t, arg, true);
        return arg;
    }

    /// <summary>
    /// show [KEY...]: inventory values, key=value (all stored keys, sorted, when none is named).
    /// </summary>
    public string Show(params string[] keys)
    {
        GameObject go = GameObject.FindGameObjectWithTag("Inventory");
        Inventory inv = go == null ? null : go.GetComponent<Inventory>();
        if (inv == null)
            return "no inventory";
        if (keys.Length == 0)
        {
            Dictionary<string, double> table = (Dictionary<string, double>)typeof(Inventory)
                .GetField("m_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(inv);
            keys = table.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray();
        }
        return string.Join("\n", keys.Select(k => k + "=" + inv[k].ToString("0.###", Inv)));
    }

    /// <summary>
    /// The active object of that name, else any scene object of that name (inactive too).
    /// </summary>
    public static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null)
            return go;
        return AllObjects().FirstOrDefault(o => o != null && o.name == name);
    }

    static IEnumerable<GameObject> AllObjects() { return Host.SceneObjects(); }

    static string Text(GameObject go, string name)
    {
        if (go == null)
            return "no object " + name;
        StringBuilder sb = new StringBuilder();
        foreach (Component c in go.GetComponentsInChildren<Component>(true))
        {
            string text = null;
            if (c is TMPro.TMP_Text)
                text = ((TMPro.TMP_Text)c).text;
            else if (c is UnityEngine.UI.Text)
                text = ((UnityEngine.UI.Text)c).text;
            else if (c is UnityEngine.UI.Image)
            {
                UnityEngine.UI.Image img = (UnityEngine.UI.Image)c;
                Color col = img.color;
                text = string.Format(Inv, "[image {0}] color {1:0.##},{2:0.##},{3:0.##},{4:0.##}", img.sprite == null ? "None" : img.sprite.name, col.r, col.g, col.b, col.a);
            }
            if (text != null)
                sb.Append(Path(c.transform, go.transform)).Append(c.gameObject.activeInHierarchy ? "" : " (inactive)").Append(": ").Append(text).Append('\n');
        }
        return sb.ToString().TrimEnd('\n');
    }

    static string Path(Transform t, Transform root)
    {
        string path = t.name;
        while (t != root && t.parent != null)
        {
            t = t.parent;
            path = t.name + "/" + path;
        }
        return path;
    }

    static string Pos(GameObject go, string name)
    {
        if (go == null)
            return "no object " + name;
        Vector3 v = go.transform.position;
        return string.Format(Inv, "{0:0.###} {1:0.###} {2:0.###}", v.x, v.y, v.z);
    }

    /// <summary>
    /// vars OBJECT: each FSM action's public fields, Action.field=value.
    /// </summary>
    static string Vars(GameObject go, string name)
    {
        if (go == null)
            return "no object " + name;
        StringBuilder sb = new StringBuilder();
        foreach (PlayMakerFSM fsm in go.GetComponents<PlayMakerFSM>())
        {
            foreach (HutongGames.PlayMaker.FsmStateAction a in fsm.m_Actions)
            {
                foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object v = f.GetValue(a);
                    sb.Append(a.GetType().Name).Append('.').Append(f.Name).Append('=').Append(v == null ? "None" : System.Convert.ToString(v, Inv)).Append('\n');
                }
            }
        }
        return sb.Length == 0 ? "no FSM on " + name : sb.ToString().TrimEnd('\n');
    }
}
