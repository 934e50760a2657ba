using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

[Serializable]
public class cargoSaveData
{
	public Dictionary<string, int> m_diggins {get;set;}
}

public class DiggerUpgrade
{
	public string m_ID;
	public string m_Name;
	public float m_Value;
	public string m_InventoryKey;
	public int m_UpgradeIndex;
	public int m_Cost;
}

public class DiggerUpgrades : MonoBehaviour
{
	/// <summary>
	/// Data is static and loaded once, so several DiggerUpgrades objects or scene reloads share one
	/// table.
	/// </summary>
	public static bool m_bUpgradeDataLoaded = false; // flag if upgrade data loaded from csv file and put in memory static dictionary
	public static Dictionary<string, DiggerUpgrade> m_UpgradeData = new Dictionary <string, DiggerUpgrade>(); // the data loaded from csv

	public static string FileToLoad = "upgrades";

	// Use this for initialization
	void Awake()
	{
		LoadData ();
	}

	//
	// load upgrades info from csv file into dictionary so we can read it at will when the game needs it
	//
	private static void LoadData()
	{
		
		if (!m_bUpgradeDataLoaded)
		{
			// A null result leaves the flag unset, so the next lookup tries loading again.
			List<Dictionary<string, object>> upgradePoints = CSVReader.Read(FileToLoad);
			if (upgradePoints == null)
			{
				Debug.Log("Error loading upgrades.csv");
				return;
			}
			for (var i = 0; i < upgradePoints.Count; i++)
			{
				DiggerUpgrade newUpgrade = new DiggerUpgrade();
				if (newUpgrade != null) 
				{
					newUpgrade.m_ID = (string)upgradePoints [i] ["ID"];
					newUpgrade.m_Name = (string)upgradePoints [i] ["name"];
					newUpgrade.m_Value = float.Parse(upgradePoints [i] ["value"].ToString());
					newUpgrade.m_InventoryKey = (string)upgradePoints [i] ["inv_key"];
					newUpgrade.m_UpgradeIndex = int.Parse(upgradePoints [i] ["index"].ToString());
					newUpgrade.m_Cost = int.Parse(upgradePoints [i] ["cost"].ToString());
					// Rows are keyed as inv_key + "_" + index, e.g. "digger_hull_upgrade_2"; a
					// repeated key throws on Add.
					m_UpgradeData.Add (newUpgrade.m_InventoryKey + "_" + newUpgrade.m_UpgradeIndex, newUpgrade);
				}
				else
				{
					Debug.LogError("Error");
				}
			}
			m_bUpgradeDataLoaded = true;
		}
		if (m_bUpgradeDataLoaded)
		{
			Debug.Log ("Upgrade Data Loaded!");
		}
	}

	//
	// get upgrade value for item e.g. get cargo carrying capacity for 
	//
	public static float GetUpgradeValueByItem(string inv_id)
	{
		GameObject inventoryObj = GameObject.FindGameObjectWithTag("Inventory");
		Inventory inventory = inventoryObj.GetComponent<Inventory>();
		// get last tier purchased
		double current_tier = inventory[inv_id];
		if (m_bUpgradeDataLoaded == false) 
		{
			LoadData ();
		}
		// find upgrade value and return
		DiggerUpgrade upgradedata;
		if (m_UpgradeData.TryGetValue(inv_id + "_" + current_tier, out upgradedata))
		{
			return upgradedata.m_Value;
		}
		else
		{
			Debug.LogError("Upgrade value not found!!! [" + inv_id + "] " + current_tier);
			// -1 signals a missing entry; callers dividing by or comparing this value get
			// meaningless results.
			return -1f;
		}
  
	}

	public static string GetUpgradeNameByItem(string inv_id)
	{
		GameObject inventoryObj = GameObject.FindGameObjectWithTag("Inventory");
		Inventory inventory = inventoryObj.GetComponent<Inventory>();
		// get last tier purchased
		double current_tier = inventory[inv_id];
		if (m_bUpgradeDataLoaded == false) 
		{
			LoadData ();
		}
		// find upgrade value and return
		DiggerUpgrade upgradedata;
		if (m_UpgradeData.TryGetValue(inv_id + "_" + current_tier, out upgradedata))
		{
			return upgradedata.m_Name;
		}
		else
		{
			Debug.LogError("Upgrade name string not found!!! [" + inv_id + "] " + current_tier);
			// Returns the text "null", not a null reference, when no name exists.
			return "null";
		}

	}

	public static DiggerUpgrade GetUpgradeByItem(string inv_id, bool bNextUpgrade = false)
	{
		GameObject inventoryObj = GameObject.FindGameObjectWithTag("Inventory");
		Inventory inventory = inventoryObj.GetComponent<Inventory>();
		// get last tier purchased
		double current_tier = inventory[inv_id];
		// The next tier is capped at 8, so at the top tier this returns the current upgrade again.
		if (bNextUpgrade)
		{
			current_tier++;
			if (current_tier > 8)
			{
				current_tier = 8;
			}
		}

		if (m_bUpgradeDataLoaded == false) 
		{
			LoadData ();
		}
		// find upgrade value and return
		DiggerUpgrade upgradedata;
		if (m_UpgradeData.TryGetValue(inv_id + "_" + current_tier, out upgradedata))
		{
			return upgradedata;
		}
		else
		{
			Debug.LogError("Upgrade not found!!! [" + inv_id + "] " + current_tier);
			// Unlike the value and name lookups, a missing upgrade returns null here.
			return null;
		}

	}
}
