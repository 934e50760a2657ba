/*
 * Colours an item image by whether the inventory holds that item, and tints the optional
 * new-marker image by whether the item has been seen.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarehouseItemController : MonoBehaviour
{
	public GameObject m_NewImage;
	// Use this for initialization
	void Start ()
	{
		Image img = GetComponent<Image>();
		Inventory inventory = GetInventory();
		string name = img.sprite.name;
		// The inventory key is the sprite name minus its first five characters; a name shorter
		// than five throws.
		string keyValue = name.Substring(5);
			Image newImage = null; 
			if(m_NewImage != null)
			{
				newImage = m_NewImage.GetComponent<Image>();
			}
		// Without a tagged inventory, both images keep their existing colours.
		if(inventory!=null)
		{
			if(inventory[keyValue]> 0)
			{
				img.color = Color.white;
				// A seen count of zero or less shows the marker white; a positive count turns it
				// red.
				if(inventory[keyValue+"_seen"] <= 0)
				{
					if(newImage != null)
					newImage.color = Color.white;
				}
				else
				{
					if(newImage != null)
						newImage.color = Color.red;
				}
			}
			else
			{
				// Items not held are drawn near black and their marker becomes fully transparent.
				img.color = new Color(.07f,.07f,.07f,1);
				if(newImage != null)
				newImage.color = Color.clear;
			}
		}
	}
	
	private Inventory GetInventory()
	{
	    GameObject go = GameObject.FindGameObjectWithTag("Inventory");
	    if(go != null)
	      return go.GetComponent<Inventory>();
	    return null;
	}
}
