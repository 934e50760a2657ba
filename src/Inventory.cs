using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using System.IO;
using UnityEngine;
using DG.Tweening.Core;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the counters for the whole run. The first instance survives scene loads and owns inv.json,
/// and later copies destroy themselves in Awake.
/// </summary>
public class Inventory : MonoBehaviour {
 

	// Singleton
	public static Inventory instance = null;

	public float saveIn = 300; //autosave every 300 seconds (5 minutes);

	//try to Save every so often incase player crashed game...
	public float saveDelayTime = 300;//every 300 seconds (5 minutes)

	private void Awake()
	{
		bool bFoundSave = false;

		// If there is not already an instance of Inventory, set it to this.
		if (instance == null) 
		{
			Debug.Log("*** Inventory ***");
			bFoundSave = true;

			instance = this;

			// Set this to not be destroyed when reloading scene
			DontDestroyOnLoad(gameObject);

			// Defaults are written only when no inv.json could be loaded, so a loaded save keeps
			// its own volume settings and counters.
			if (bFoundSave && !Deserialize())
			{
				// Setup defaults, cuz this is a new game
				this["options_sfx_volume"] = 1.0;
				this["options_music_volume"] = 0.75;
				ResetPlayerData();
			}
		}
		// If there is a instance, check if the stored singleton instance is this instance and if not, delete it
		else if (instance != this)
		{
			// The whole GameObject goes, so the first instance keeps the data it already loaded.
			Destroy(gameObject);
		}
	}

	public void ResetPlayerData()
	{
		Debug.Log("Reset Player Data!");
		// Setup defaults, cuz this is a new game
		this["digger_gold"] = 200;

		this["digger_score"] = 0;

		this["digger_hull"] = 0;
		this["digger_cargo"] = 0;
		this["digger_fuel"] = 0;
		this["digger_temp"] = 0;
		this["digger_depth"] = 0;

		this["digger_drill_upgrade"] = 1;
		this["digger_cargo_upgrade"] = 1;
		this["digger_fuel_upgrade"] = 1;
		this["digger_temp_upgrade"] = 1;
		this["digger_radar_upgrade"] = 1;
		this["digger_hull_upgrade"] = 1;

		this["digger_thrust_efficiency"] = 0.30f;
		this["digger_drive_efficiency"] = 0.50f;
		this["digger_dig_efficiency"] = 0.10f;

		this["round_gold_earned"] = 0;
		this["round_blocks_dug"] = 0;
		this["round_fuel_used"] = 0;
		this["round_diggins_dug"] = 0;
		this["round_high_depth"] = 0;
		this["round_high_score"] = 0;
		this["round_dynamite_used"] = 0;
		this["round_high_dig_combo"] = 0;
		this["game_time"] = 0;
		this["digger_dynamite"] = 0;
		this["digger_extra_life"] = 0;
		this["digger_extrafuel"] = 0;

		// Overwrites the zeros set above for fuel and hull with values from DiggerUpgrades.
		this["digger_fuel"] = DiggerUpgrades.GetUpgradeByItem("digger_fuel_upgrade", false).m_Value;
		this["digger_hull"] = DiggerUpgrades.GetUpgradeByItem("digger_hull_upgrade", false).m_Value;
		this["WinItemTracking"] = 0;

		// Every loaded scene is checked, so a reset while Level_RocksAndDiamonds is open starts
		// with 3 dynamite instead of 0.
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			if (SceneManager.GetSceneAt(i).name == "Level_RocksAndDiamonds")
			{
				this["digger_dynamite"] = 3;
			}
		}

		// Written straight to disk so a fresh game survives a crash before the next autosave.
		Serialize();
	}
	 
	void Update()
	{
		//try to Save every so often incase player crashed game...
  
		saveIn -= Time.deltaTime;

		// After a save the countdown restarts from saveDelayTime, e.g. 300 seconds, not from
		// whatever is left over.
		if (saveIn <= 0)
		{
			SaveInventory();
			saveIn = saveDelayTime;
			Debug.Log("AutoSave: Inventory Saved");
		}  
	}

    /// <summary>
    /// Property names must stay as they are, since Newtonsoft maps JSON fields by name and existing
    /// inv.json files would otherwise load empty.
    /// </summary>
    [System.Serializable]
    public class inventorySaveData
    {
        #region Keys
			public Dictionary<string, double> m_table { get; set; }
			public Dictionary<string, double> m_max { get; set; }
        #endregion Keys
    }

    #region Events

    public delegate void Listener(string key, double prev, double curr);

    #endregion Events


    #region Data

    private Dictionary<string, double> m_table = new Dictionary<string, double>();
    private Dictionary<string, double> m_max = new Dictionary<string, double>(); 

    #endregion Data

    #region Listeners

    private List<Listener> m_listeners = new List<Listener>();
    private Dictionary<string, List<Listener>> m_keylisteners = new Dictionary<string, List<Listener>>();


    #endregion Listeners

    void OnApplicationQuit()
    {
        Serialize();
    }
    /// <summary>
    /// Saving on focus loss also covers an app that is suspended and never reaches
    /// OnApplicationQuit.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            Serialize();
        }
    }
    #region Start & End

    // Use this for initialization
    void Start()
    {
    }

    #endregion Start & End

    #region Get/Set

    /// <summary>
    /// Missing keys read as 0. Listeners fire only when the stored value actually changes.
    /// </summary>
    public double this[string key]
    {
        get
        {
            double val = 0;
            m_table.TryGetValue(key, out val);

            return val;
        }
        set
        {
            double prev = 0;
            m_table.TryGetValue(key, out prev);

            // Zero and negatives collapse to absent. Gold 50 minus 80 is stored as nothing and
            // read back as 0, and listeners get curr 0, not -30.
            if (value <= 0)
            {
                // We remove things from the table that go below zero.
                // This is intentional to prevent the table from growing
                // too heavily with garbage.
                m_table.Remove(key);
                value = 0;
            }
            else
            {
                // m_max keeps the highest value ever written per key. Later writes never lower it;
                // only Reset clears it.
                double max = 0;
                m_max.TryGetValue(key, out max);
                if (value > max)
                {
                    m_max[key] = value;
                }

                m_table[key] = value;
            }

            // Global listeners run first, then those registered for this exact key.
            if (prev != value)
            {
                // Notify listeners
                m_listeners.ForEach(list => list.Invoke(key, prev, value));
                List<Listener> listeners = null;
                m_keylisteners.TryGetValue(key, out listeners);
                if (listeners != null)
                {
                    listeners.ForEach(list => list.Invoke(key, prev, value));
                }
            }
        }
    }

    #endregion Get/Set

    #region Events

    public void AddListener(Listener list)
    {
        m_listeners.Add(list);
    }

    public void AddListener(string key, Listener list)
    {
        // A null key registers the listener as global.
        if (key == null)
        {
            AddListener(list);
            return;
        }

        List<Listener> listeners = null;
        m_keylisteners.TryGetValue(key, out listeners);

        if (listeners == null)
        {
            listeners = new List<Listener>();
            m_keylisteners[key] = listeners;
        }

        listeners.Add(list);
    }

    /// <summary>
    /// Drops every listener for this key. Global listeners stay.
    /// </summary>
    public void RemoveListener(string key)
    {
        m_keylisteners.Remove(key);
    }

    #endregion Events

    #region Reset/Clear

    /// <summary>
    /// Intended to be done every time a new game should have empty inventory.
    /// It is not intended to be done on game load, since games just load
    /// the existing inventory.
    /// </summary>
    public void Reset()
    {
        m_table.Clear();
        m_max.Clear();
        // Per-key listeners are cleared but global ones are kept.
        m_keylisteners.Clear();
    }

    /// <summary>
    /// Do not do this unless you are super sure you want to clear the inventory _now_
    /// </summary>
    public void Clear()
    {
        // Leaves m_max and all listeners in place.
        m_table.Clear();
    }

    #endregion Reset/Clear

    #region Utilities

    /// <summary>
    /// Checks whether Key holds more than D.
    /// </summary>
    public bool HasEnough(string key, double d)
    {
        // Strict: with 200 held, HasEnough(key, 200) is false while TrySubtract(key, 200)
        // succeeds.
        return d < this[key];
    }

    /// <summary>
    /// Tries to subtract D from Key, but only if Key holds at least D.
    /// Returns whether or not the subtraction went ahead.
    /// </summary>
    public bool TrySubtract(string key, double d)
    {
        double h = this[key];

        // Equal amounts pass, so taking the whole balance removes the key.
        if (h >= d)
        {
            this[key] = h - d;
            return true;
        }

        return false;
    }

    public double Max(string key)
    {
        double d = 0;
        m_max.TryGetValue(key, out d);
        return d;
    }

    #endregion Utilities

    #region Add/Subtract

    public double Increment(string key)
    {
        return Add(key, 1);
    }

    public double Decrement(string key)
    {
        return Subtract(key, 1);
    }

    public double Add(string key, double d)
    {
        // Goes through the indexer, so the result is clamped at 0 and both listeners and m_max
        // update.
        return this[key] += d;
    }

    public double Subtract(string key, double d)
    {
        return this[key] -= d;
    }

    public void Remove(string key)
    {
        // Bypasses the indexer: no listeners fire and m_max is untouched.
        m_table.Remove(key);
    }

    public bool Contains(string key)
    {
        return m_table.ContainsKey(key);
    }

    #endregion Add/Subtract

    #region Static

 
    public static void SaveInventory()
    {
        instance.Serialize();
        Debug.Log("Inventory Saved");
    }

    #endregion

    #region Serialize

    /// <summary>
    /// Overwrites inv.json with both tables as indented JSON. Listeners are not part of the file.
    /// </summary>
    private bool Serialize()
    {
        string saveFile = Application.persistentDataPath + "/inv.json";
        StreamWriter sw = File.CreateText(saveFile);

        if (sw != null)
        {
            inventorySaveData isd = new inventorySaveData();

            isd.m_max = m_max;
            isd.m_table = m_table;

            var stringJSON = Newtonsoft.Json.JsonConvert.SerializeObject(isd, Newtonsoft.Json.Formatting.Indented);

            sw.Write(stringJSON);
            sw.Close();

            return true;
        }

        return false;
    }

    private bool Deserialize()
    {
        string saveFile = Application.persistentDataPath + "/inv.json";
        
        if (!File.Exists(saveFile)) return false;
        
        Debug.Log("** Load Inventory");
        
        StreamReader sr = File.OpenText(saveFile);

        string sJSON = string.Empty;

        sJSON = sr.ReadToEnd();
        sr.Close();
        // An empty or cut-off file (a save interrupted after CreateText) counts as no save, so the
        // defaults are written.
        inventorySaveData isd = null;
        try { isd = Newtonsoft.Json.JsonConvert.DeserializeObject<inventorySaveData>(sJSON); } catch (Newtonsoft.Json.JsonException) { }
        if (isd == null) return false;

        // Both tables are replaced wholesale, and keys missing from the file read as 0.
        m_max = isd.m_max;
        m_table = isd.m_table;

        return true;
    }

    #endregion Serialize 
}
