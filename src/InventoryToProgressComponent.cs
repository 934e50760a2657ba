/*
 * Drives a sibling ProgressComponent from one inventory count, shown as the fraction of that
 * item's upgrade cap. The bar starts full, the Inventory is found lazily by tag, and the bar is
 * pushed only when the fraction changes or every 0.1 seconds.
 */
using UnityEngine;

public class InventoryToProgressComponent : MonoBehaviour
{
    private ProgressComponent m_ProgressComponent = null;
    private Inventory m_Inventory = null;
	public string InventoryID;
	private float percent;
	private float refreshDelay = 0.1f;
	// Use this for initialization
	void Start ()
    {
        // Needs a ProgressComponent on the same GameObject, or the later SetProgress calls fail.
        m_ProgressComponent = GetComponent<ProgressComponent>();
        m_ProgressComponent.SetProgress(1);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_Inventory == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("Inventory");
            if (go == null)
            {
                return;
            }
            m_Inventory = go.GetComponent<Inventory>();
            if (m_Inventory == null)
                return;
        }

        float amount = (float)m_Inventory[InventoryID];
        // The cap comes from the item ID plus "_upgrade". If the count exceeds it, the cap is
        // raised to the count, so the fraction tops out at 1. For example, 3 of 10 gives 0.3, and
        // 12 of 10 gives 1.
        float max = DiggerUpgrades.GetUpgradeValueByItem(InventoryID + "_upgrade");
        if (max < amount)
            max = amount;
        float oldpercent = percent;
        percent = amount / max;
        // Countdown that forces a resend about every 0.1 seconds even when the fraction is
        // unchanged.
        refreshDelay -= Time.deltaTime;
		if (percent != oldpercent || refreshDelay <= 0) 
		{
			m_ProgressComponent.SetProgress (percent);
			refreshDelay = 0.1f;
		}
    }
}
