/*
 * Shows an inventory count as zero-padded text on a required TextMeshPro, between a prefix and a
 * suffix. The Inventory is looked up by tag until found. The text is rebuilt when the value
 * changes or every 0.5 seconds.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
public class InventoryToTMPro : MonoBehaviour
{
    public string m_Prefix;
    public string m_Sufix;
    private Inventory m_Inventory = null;
    public string m_InventoryID;
    public int m_PadLength;
    private TextMeshPro m_TextMeshProString = null;
    private int value = 0;
    private string currentString = string.Empty;
	private float refreshDelay = 0.5f;

    // Update is called once per frame
    void Update()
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

        if (m_TextMeshProString == null)
        {
            m_TextMeshProString = GetComponent<TextMeshPro>();
        }

        // An empty ID skips updating, so the text keeps whatever it last showed.
        if (m_InventoryID.Length > 0)
        {
            int oldVal = value;
            // The inventory value is cast to int, so any fractional part is dropped.
            value = (int)m_Inventory[m_InventoryID];
			// Forces a rebuild about every half second even if the value is unchanged.
			refreshDelay -= Time.deltaTime;
			if (value != oldVal || refreshDelay <= 0)
			{
				string result = value.ToString();
				int i = result.Length;
				// Left-pads with zeros up to m_PadLength characters. With 42 and a length of 5 the
				// result is "00042". A length no greater than the digit count adds nothing.
				while (i < m_PadLength)
				{
					result = result.Insert(0, "0");
					i = result.Length;
				}

				currentString = m_Prefix + result + m_Sufix;
				// Assigns only on a real change, so TextMeshPro is not asked to re-render
				// identical text.
				if (m_TextMeshProString.text != currentString)
				{
					m_TextMeshProString.text = currentString;
				}
				refreshDelay = 0.5f;
			}
        }



    }
}
