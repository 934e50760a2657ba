/*
 * Keeps one persistent instance that picks a language from the system setting and then loads a CSV
 * table into a static map from each ID to its texts per language. Localize looks up an ID under
 * the current three-letter code. Localize returns the ID itself when it is not in the table.
 * ChangeContry switches the language for later lookups without reloading anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationData : MonoBehaviour
{
	public enum kContryCode
	{
		English,
		French,
		Italian,
		German,
		Spanish,
		Russian,
		Ukrainian
	}

	public static LocalizationData instance = null;

	public static kContryCode ContryCode = kContryCode.English;

	public static bool m_bLocalizationDataLoaded = false;

	public static string FileToLoad = "localizationTable";

	public static Dictionary<string, LocalizationItem> m_Data = new Dictionary<string, LocalizationItem>();

	private void Awake()
	{
		Debug.Log("LocalizationData");
		// The first instance to wake is kept across scene loads; any later copy destroys its own
		// object and stops before touching the language or the table.
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		// Only Ukrainian, German and Russian system languages map to their own codes; every other
		// system language, French, Italian and Spanish included, falls back to English.
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Ukrainian:
			ContryCode = kContryCode.Ukrainian;
			break;
		case SystemLanguage.German:
			ContryCode = kContryCode.German;
			break;
		case SystemLanguage.Russian:
			ContryCode = kContryCode.Russian;
			break;
		default:
			ContryCode = kContryCode.English;
			break;
		}
		Debug.Log("Contry Code " + ContryCodeToString(ContryCode));
		LoadData();
	}

	private static void LoadData()
	{
		// The flag is set only after a successful read, so a failed read leaves later calls free
		// to try again.
		if (m_bLocalizationDataLoaded)
		{
			return;
		}
		List<Dictionary<string, object>> rows = CSVReader.Read(FileToLoad);
		if (rows == null)
		{
			Debug.LogError("Error loading localizationTable.csv");
			return;
		}
		for (int i = 0; i < rows.Count; i++)
		{
			LocalizationItem localizationItem = new LocalizationItem();
			if (localizationItem != null)
			{
				localizationItem.m_ID = (string)rows[i]["ID"];
				localizationItem.m_Text.Add("eng", (string)rows[i]["english"]);
				localizationItem.m_Text.Add("fre", (string)rows[i]["french"]);
				localizationItem.m_Text.Add("ita", (string)rows[i]["italian"]);
				localizationItem.m_Text.Add("ger", (string)rows[i]["german"]);
				localizationItem.m_Text.Add("spa", (string)rows[i]["spanish"]);
				localizationItem.m_Text.Add("rus", (string)rows[i]["russian"]);
				localizationItem.m_Text.Add("ukr", (string)rows[i]["ukrainian"]);
				// When IDs repeat, the first row is kept and an error is logged for each later
				// one.
				if (m_Data.ContainsKey(localizationItem.m_ID))
				{
					Debug.LogError(localizationItem.m_ID + " Already in Local Table!");
				}
				else
				{
					m_Data.Add(localizationItem.m_ID, localizationItem);
				}
			}
			else
			{
				Debug.LogError("Error");
			}
		}
		m_bLocalizationDataLoaded = true;
	}

	public static void ChangeContry(kContryCode contryCode)
	{
		ContryCode = contryCode;
	}

	/// <summary>
	/// These codes must match the keys added per row in LoadData, e.g. German gives "ger", which
	/// holds the german column.
	/// </summary>
	private static string ContryCodeToString(kContryCode code)
	{
		switch (code)
		{
		case kContryCode.English:
			return "eng";
		case kContryCode.French:
			return "fre";
		case kContryCode.Italian:
			return "ita";
		case kContryCode.German:
			return "ger";
		case kContryCode.Spanish:
			return "spa";
		case kContryCode.Russian:
			return "rus";
		case kContryCode.Ukrainian:
			return "ukr";
		default:
			return "eng";
		}
	}

	public static string Localize(string id)
	{
		// Returning the ID on a miss lets text that is not in the table pass through unchanged.
		if (m_Data.ContainsKey(id))
		{
			return m_Data[id].m_Text[ContryCodeToString(ContryCode)];
		}
		return id;
	}
}
