/*
 * Holds one entry: an ID and its texts in a string-keyed dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationItem
{
	public string m_ID = null;
	public Dictionary<string,string> m_Text = new Dictionary<string,string>();
}
