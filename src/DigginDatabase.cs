using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable row shape for the ScriptableObject database.
/// </summary>
[System.Serializable]
public class DigginDatabaseItem
{
	public string 		m_ID;					// unique identification of how we know who this is
	public string		m_DisplayName;			// thing that will be seen by the user
	public string		m_Info;					// what is this dig it (:P)
	public int			m_Value;
	public float		m_Min;
	public float		m_Max;
	public Transform 	m_ObjectPrefab;
}

/// <summary>
/// Asset holding diggin rows; the CSV path in DigginData does not read it.
/// </summary>
public class DigginDatabase : ScriptableObject
{
	public List<DigginDatabaseItem> Data;
}
