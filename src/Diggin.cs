using UnityEngine;

/// <summary>
/// One diggable item type loaded from a data row.
/// </summary>
public class Diggin
{
	public string		m_ID;					// unique identification of how we know who this is
	public string		m_DisplayName;			// thing that will be seen by the user
	public string		m_Info;					// what is this dig it (:P)
	public int			m_Value;

	/// <summary>
	/// Mean and standard deviation of the row placement used by the normal distribution in
	/// GenDiggins.
	/// </summary>
	public float		m_Mean;
	public float	    m_Stdv;
	/// <summary>
	/// The Min and Max counts placed by GenDiggins.
	/// </summary>
	public float		m_Min;
	public float		m_Max;
	/// <summary>
	/// The depth limits used by GetRandomDigginAtDepth.
	/// </summary>
	public float		m_MinDepth;
	public float		m_MaxDepth;

	public bool			m_bDiggable;			// can dig through						

	public string 		m_LevelName;

	//New stuff from other tutorial
	public string		m_SoundID;
	public Transform 	m_ObjectPrefab;
}
