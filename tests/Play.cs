// Test helper: a fresh engine and save folder, a scene started through the example host, and its commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    public readonly CommandConsole Console = new CommandConsole();
    public readonly List<string> Log = new List<string>();
    public readonly string SaveDir;

    /// <summary>
    /// Starts SCENE as the example does. keepSaves reuses the save folder of an earlier Play (a later session).
    /// </summary>
    public Play(string scene, string keepSaves = null, SystemLanguage language = SystemLanguage.English)
    {
        Host.Reset();
        SaveDir = keepSaves ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Host.PersistentDataPath = SaveDir;
        Host.SystemLanguage = language;
        Host.EchoToConsole = false;
        Host.Log += OnLog;
        // As in a new process: game time waits until a level has loaded.
        ClockController.PauseGameTime();
        Console.Start(scene);
    }

    void OnLog(string line) { Log.Add(line); }

    public string Do(string command) { return Console.Execute(command); }

    /// <summary>Holds the keys for that many seconds of game time.</summary>
    public void Hold(string keys, float seconds) { Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "hold {0} {1}", keys, seconds)); }

    public Inventory Inv { get { return GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>(); } }

    public double this[string key] { get { return Inv[key]; } set { Inv[key] = value; } }

    public static GameObject Obj(string name) { return CommandConsole.Find(name); }

    public T Get<T>(string name) where T : Component { return Obj(name).GetComponentInChildren<T>(true); }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public bool Logged(string part) { return Log.Any(l => l.Contains(part)); }

    public void Dispose()
    {
        Host.Log -= OnLog;
    }
}
