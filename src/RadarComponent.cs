/*
 * Narrows the radar fog's _Vision value as the parent moves down from its start. Vision falls
 * linearly from 1 at m_Min to 0 at m_Max, but never drops below the cap read from the radar
 * upgrade.
 */
using UnityEngine;

public class RadarComponent : MonoBehaviour
{
	public float m_Min = 4f;
	public float m_Max = 10f;
	private float m_Cap = 0.25f;
	private Material m_Material;
	private float m_Prev;
	private Inventory m_Inventory;

	// Use this for initialization
	void Start()
	{
		SpriteRenderer fog = GetComponent<SpriteRenderer>();
		m_Material = fog.material;
		m_Cap = DiggerUpgrades.GetUpgradeValueByItem("digger_radar_upgrade");

		GameObject playerInventoryObj = GameObject.FindGameObjectWithTag("Inventory");
		m_Inventory = playerInventoryObj.GetComponentInParent<Inventory>();
	}

	// Update is called once per frame
	void Update()
	{
		// Only update when we move
		float curr = -transform.parent.localPosition.y;
		if (curr == m_Prev)
		{
			return;
		}

		// Near the surface, update the cap
		if (curr > m_Prev && curr < 5)
		{
			m_Cap = DiggerUpgrades.GetUpgradeValueByItem("digger_radar_upgrade");
		}

		m_Prev = curr;

		// With the defaults, a depth of 7 gives percent 0.5 and vision 0.5, unless the cap is
		// higher.
		float percent = Mathf.Clamp((curr - m_Min) / (m_Max - m_Min), 0, 1);
		m_Material.SetFloat("_Vision", Mathf.Max(m_Cap, 1.0f - percent));
		// Once past m_Max, the radar tutorial is sent a single time to every GameObject.
		if (percent >= 1 && m_Inventory["show_radar_tutorial"] == 0)
		{
			m_Inventory["show_radar_tutorial"] = 1;
			Object[] objs = GameObject.FindObjectsOfType(typeof(GameObject));
			foreach (GameObject g in objs)
			{
				g.SendMessage("OnTutorialRadar", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
