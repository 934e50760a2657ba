/*
 * Tracks the digger's cargo as a count of units per item name, capped by a size that Update
 * re-reads from the cargo upgrade every quarter second. AddCargo adds one unit when space is free,
 * sends a one-time tutorial message and a "Cargo Full!" warning, and copies the used total into
 * the inventory's "digger_cargo". SellCargo sells everything at once and SellCargoItem sells one
 * name's whole stack per call; both pay gold through GameController and show sale flair through
 * SellFlairMgr. The cargo is written to cargo.json on quit or focus loss, and Deserialize reads it
 * back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;

/// <summary>
/// Guarantees a SellFlairMgr on this object, so the GetComponent call in Awake has something to
/// find.
/// </summary>
[RequireComponent(typeof(SellFlairMgr))]

public class CargoComponent : MonoBehaviour
{
	Inventory       				m_Inventory;
	private SellFlairMgr			m_SellFlairMgr;

	/// <summary>
	/// Starts at 0, so the first Update reads the upgrade value at once.
	/// </summary>
	float							updateDelay;

    /// <summary>
    /// 10 holds only until the first Update replaces it with the upgrade value.
    /// </summary>
    int 							m_CargoSize = 10;
	/// <summary>
	/// Maps item name to units held; the sum of the values is the space used. Deserialize replaces
	/// the whole dictionary.
	/// </summary>
	private Dictionary<string, int> m_Cargo = new Dictionary<string, int>();

	// Use this for initialization
	void Awake () 
	{
		GameObject inventory 	= GameObject.FindGameObjectWithTag("Inventory");
		// The Inventory is looked up from the tagged object upward through its parents.
		m_Inventory 			= inventory.GetComponentInParent<Inventory>();
		m_SellFlairMgr          = GetComponent<SellFlairMgr>();
	}

	/*
	 * Use for monitoring variable changes
	 */
	void Update()
	{
		updateDelay -= Time.deltaTime;
		if(updateDelay <= 0)
		{
			updateDelay = 0.25f;
			// Polled every 0.25 s rather than every frame; the cast truncates, so an upgrade value
			// of 12.9 gives a capacity of 12.
			m_CargoSize = (int)DiggerUpgrades.GetUpgradeValueByItem("digger_cargo_upgrade");
		}
	}

	public bool AddCargo(string name)
	{
		// This is the used total before the add, kept so the full warning below can detect the
		// step from not full to full.
		int totalCargo = 0;
		IDictionaryEnumerator enumer = m_Cargo.GetEnumerator();
		while(enumer.MoveNext()) 
		{
            totalCargo += (int)enumer.Value;
		}

		// If the capacity drops below what is held, free space goes negative and adds are still
		// refused.
		if(GetCargoSpaceFree() <= 0)
		{
			Debug.Log("*** Cargo Full ***");
			return false;
		}

        int qty = 0;
        // TryGetValue leaves qty at 0 when the name is absent, so a new name takes the Add branch
        // with one unit.
        m_Cargo.TryGetValue(name, out qty);

        if (qty > 0)
        {
            m_Cargo[name]+= 1;
        }
        else
        {
            m_Cargo.Add(name, 1);
        }

		// Fires when one slot is left after this add: with capacity 10, it fires on the add that
		// brings the total to 9. The flag set to 1 keeps it from firing again.
		if(m_Inventory["show_cargo_tutorial"] <= 0.0f && GetCargoUsed() + 1 == m_CargoSize)
		{
			UnityEngine.Object[] objs = FindObjectsOfType( typeof(GameObject) );
			foreach( GameObject go in objs ) 
			go.SendMessage( "OnTutorialCargo", SendMessageOptions.DontRequireReceiver );
			m_Inventory["show_cargo_tutorial"] = 1.0f;
		}
		
		//Generate a pickup warning for the player
		if(totalCargo < m_CargoSize && GetCargoUsed() == m_CargoSize)
		{
			GameObject playerChar = GameObject.FindGameObjectWithTag("Player");
			Vector3 pos = playerChar.transform.position;
			GameObject warningText = TrashMan.spawn("WarningText", pos + new Vector3(0,0.5f,0), Quaternion.identity);
			FlairTextEffect warningTextFlair = warningText.GetComponent<FlairTextEffect>();
			warningTextFlair.SetDataString(LocalizationData.Localize("Cargo Full!"));
			TrashMan.despawnAfterDelay(warningText, 5.0f);	
		}

		// Other code reads the cargo fill level from this inventory key rather than from this
		// component.
		m_Inventory["digger_cargo"] = GetCargoUsed();
		return true;
	}

	//Sells all Items in Cargo
	public void SellCargo()
	{
		IDictionaryEnumerator enumer = m_Cargo.GetEnumerator();
		int totalPrice = 0;
		float yDir = 1;

	    while(enumer.MoveNext()) 
		{
	    	// totalPrice keeps running across entries, so each flair gets the cumulative total so
	    	// far. Example: "a" worth 5 ×2 and then "b" worth 3 ×1 give SellDiggin("a", 1, 10) and
	    	// SellDiggin("b", 2, 13).
	    	Diggin d = DigginData.GetDigginByName(enumer.Key.ToString());

            totalPrice += d.m_Value * (int)enumer.Value; //add value of this diggin type to the score

            m_SellFlairMgr.SellDiggin(enumer.Key.ToString(), 1f * yDir, totalPrice);

	        // Raises each later flair one step higher: 1, 2, 3 and so on.
	        yDir += 1;
	    }

		// Gold is only added when something of value was sold.
		if(totalPrice > 0)
        {
        	Debug.Log("Money Earned " + totalPrice);

        	GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        	gameController.GetComponent<GameController>().AddGold(totalPrice);
        }

        if(m_Cargo.Count > 0)
        {
            m_Cargo.Clear();
        }

        m_Inventory["digger_cargo"] = GetCargoUsed();
	}

    //Sell Diggin Item by Item - returns the Gold Earned
	public int SellCargoItem()
	{
	    // Picks the first entry in Dictionary enumeration order, which the Dictionary class does
	    // not define, so which stack sells first is not fixed.
	    if(m_Cargo.Count > 0)
        {
            IDictionaryEnumerator enumer = m_Cargo.GetEnumerator();
            if(!enumer.MoveNext())
            {
                return 0;
            }

            //Sell Diggin
            string key = enumer.Key.ToString();
            Diggin d = DigginData.GetDigginByName(key);
            int itemValue = d.m_Value;
            int count = (int)enumer.Value;
            // The whole stack sells in one call: a value of 20 and a count of 3 give 60.
            int totalPrice = itemValue * count;
        
            float yOffset = 0.5f;

            m_SellFlairMgr.SellDiggin(enumer.Key.ToString(), yOffset, totalPrice);

            GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
            if(gameController != null)
            {
                    gameController.GetComponent<GameController>().AddGold(totalPrice);
            }

            // The entry is removed before the inventory copy is updated, so "digger_cargo" shows
            // what is left.
            m_Cargo.Remove(enumer.Key.ToString());
            m_Inventory["digger_cargo"] = GetCargoUsed();
          
            //Gather Info for Flair
            GameObject goSoldDigginSpawner = GameObject.FindGameObjectWithTag("SoldDigginSpawner");
            SoldDigginSpawner sds = goSoldDigginSpawner.GetComponent<SoldDigginSpawner>();
            // The count, unit value and item ID go to the sold-item flair, and then the register
            // sound plays.
            sds.SoldDigginFlair(count, itemValue, d.m_ID);
            SoundSource2D.PlaySound("CashRegister");
            
            // The caller gets this stack's gold; an empty cargo returns 0.
            return totalPrice;
        }
	    return 0;
	}

	public int GetCargoSpaceFree()
	{
    	// This can go negative when the upgraded capacity is lower than the cargo already held.
    	return (m_CargoSize - GetCargoUsed());
    }

	public int GetCargoUsed()
	{
		// Recounts every entry on each call; AddCargo calls this several times per add.
		int totalCargo = 0;
		IDictionaryEnumerator enumer = m_Cargo.GetEnumerator();
		while(enumer.MoveNext()) 
		{
            totalCargo += (int)enumer.Value;
		}
		return totalCargo;
	}

	void DebugOut()
	{
		Debug.Log("Cargo DebugOut");
		//for each key and value pair
		IDictionaryEnumerator enumer = m_Cargo.GetEnumerator();
		while(enumer.MoveNext()) 
		{
			Debug.Log("- " + enumer.Key + " " + enumer.Value);
		}
	}
	
	void OnApplicationQuit()
	{
		// Cargo is saved on quit as well as when focus is lost below.
		SaveProgress();
	}
	
	public bool SaveProgress()
	{
		//Serialize to json
		return Serialize();
	}
	
	//called when the application loses or gains focus
	void OnApplicationFocus( bool focusStatus ) 
	{
		//It is always advised to save the game and save our progress when the game loses focus
		if(focusStatus == false)
		{
			SaveProgress();
		}
	}

	/// <summary>
	/// File.CreateText creates or truncates cargo.json, and the live dictionary is written as
	/// indented JSON inside a cargoSaveData wrapper.
	/// </summary>
	bool Serialize()
	{
		string persistentPath = Application.persistentDataPath;
		string filePath = persistentPath + "/cargo.json";
		
		StreamWriter sw = File.CreateText(filePath);
		if(sw != null)
		{
			cargoSaveData cargoData = new cargoSaveData();
            cargoData.m_diggins = m_Cargo;

			string data  = JsonConvert.SerializeObject(cargoData, Formatting.Indented);
			sw.Write(data);
			sw.Close();
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns false when no file exists or the contents do not parse to an object, and true once
	/// the loaded dictionary is in place.
	/// </summary>
	public bool Deserialize()
	{
		bool bResult = false;

        string filePath = Application.persistentDataPath + "/cargo.json";
        if(File.Exists(filePath))
        {
            StreamReader sr = File.OpenText(filePath);
            string fileData = String.Empty;
            fileData = sr.ReadToEnd();
            sr.Close();
			// An empty or cut-off file (a save interrupted after CreateText) counts as no save.
			cargoSaveData sd = null;
			// Only JsonException is caught; on a parse failure sd stays null and is treated like a
			// missing save.
			try { sd = JsonConvert.DeserializeObject<cargoSaveData>(fileData); } catch (JsonException) { }
			if (sd == null)
				return false;

            // Anything held before the load is discarded.
            m_Cargo = sd.m_diggins;

            bResult = true;
        }
		
		return bResult;
	}
}
