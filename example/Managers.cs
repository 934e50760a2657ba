// The example host's persistent managers: the objects the first scene brings and every later scene finds kept
// (their scripts mark themselves DontDestroyOnLoad): inventory, upgrades, sound, localization, clock, loading,
// menu music and the input manager with the keyboard profile.
using System.Collections.Generic;
using InControl;
using UnityEngine;

public static class Managers
{
    static GameObject s_Inventory;

    /// <summary>
    /// The fixed clips the scripts play by name, with their lengths in seconds.
    /// </summary>
    static readonly Dictionary<string, float> s_Clips = new Dictionary<string, float> {
        { "Button_Light", 0.2f }, { "Button_Heavy", 0.4f }, { "Lock", 0.3f }, { "Radio", 6f }, { "Upgrade", 1f },
        { "CashRegister", 1f }, { "DiggerBump", 0.3f }, { "DiggerImpact", 0.5f }, { "DynamiteBoom", 1.5f },
        { "Dynamite_3_Sec", 3f }, { "Dig", 0.5f }, { "Pickup", 0.5f },
    };

    /// <summary>
    /// Creates the persistent managers when they are not there yet (idempotent). Call first in every scene builder.
    /// </summary>
    public static void Ensure()
    {
        if (s_Inventory != null)
            return;

        GameObject sound = Make.Obj("_SoundSource2D");
        Make.Source(sound);
        AudioClipContainer clips = sound.AddComponent<AudioClipContainer>();
        foreach (string name in ClipNames())
            clips.m_Clips.Add(Make.Clip(name, s_Clips.ContainsKey(name) ? s_Clips[name] : 1f));
        sound.AddComponent<SoundSource2D>();

        Make.Obj("_LocalizationData").AddComponent<LocalizationData>();
        Make.Obj("_DiggerUpgrades").AddComponent<DiggerUpgrades>();
        s_Inventory = Make.Obj("_Inventory", null, 0f, 0f, "Inventory");
        s_Inventory.AddComponent<Inventory>();
        Make.Obj("_ClockController").AddComponent<ClockController>();
        Make.Obj("_LoadingController").AddComponent<LoadingController>();

        GameObject menuMusic = Make.Obj("_MenuSoundSource");
        Make.Source(menuMusic, Make.Clip("MenuMusic", 120f), true);
        menuMusic.AddComponent<MenuSoundSource>();

        GameObject input = Make.Obj("_InControl");
        input.AddComponent<InControlManager>().customProfiles.Add(typeof(ZennoLor.KeyboardAndMouseProfile).FullName);
        Object.DontDestroyOnLoad(input);
    }

    /// <summary>
    /// Every clip name the scripts play: the fixed ones and each diggin's sound from diggins.csv.
    /// </summary>
    public static List<string> ClipNames()
    {
        List<string> names = new List<string>(s_Clips.Keys);
        List<Dictionary<string, object>> rows = CSVReader.Read("diggins");
        if (rows != null)
        {
            foreach (Dictionary<string, object> row in rows)
            {
                object sound;
                if (row.TryGetValue("sound", out sound) && sound != null && sound.ToString().Length > 0 && !names.Contains(sound.ToString()))
                    names.Add(sound.ToString());
            }
        }
        return names;
    }
}
