/*
 * Shows a details panel for one item, identified by a string ID. Awake caches the image and
 * material containers on this object and finds the Inventory through its tag. Start hides the
 * canvas. A button click passes through OpenInfoPanelFromButton, which gets the ID from the
 * button's sprite name and opens the panel only if the inventory holds at least one of that item.
 * OpenInfoPanel fills the text fields and picks the matching texture and material. OnClick hides
 * the panel again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DigginInfoController : MonoBehaviour
{
    #region Variables
    public GameObject m_Canvas;
    public TextMeshProUGUI Title;
    public Image Diggin;
    public TextMeshProUGUI Info;
    public TextMeshProUGUI Count;

    ImageContainer m_ImageContainer;
    MaterialContainer m_MaterialContainer;
	Inventory m_Inventory;
	#endregion
	
	#region Unity
    void Awake()
    {
        m_ImageContainer = GetComponent<ImageContainer>();
        m_MaterialContainer = GetComponent<MaterialContainer>();
		// The Inventory object is optional; if none is found, m_Inventory stays null.
		var go = GameObject.FindGameObjectWithTag( "Inventory");
		if ( go != null) {
			m_Inventory	= go.GetComponent<Inventory>();
		}
    }
	
    void Start()
    {
        if (m_Canvas != null)
        {
            m_Canvas.SetActive(false);
        }
    }
	#endregion

	#region Public Interface
	public void OpenInfoPanelFromButton( Button b) {
		var i	= b.GetComponent<Image>();
		if (i != null) {
			string name		= i.sprite.name;
			// The first five characters of the sprite name are dropped; for example, "abcdeRock"
			// gives "Rock".
			string digginID	= name.Substring( 5);
			// If the inventory is missing or holds zero of the item, the panel stays closed and
			// only a log line is written.
			if ( m_Inventory != null && m_Inventory[digginID] > 0) {
				OpenInfoPanel( digginID);
			} else {
				Debug.Log("User doesnt have any ["+digginID+"]");
			}

		}

		
    }
	
	public void OpenInfoPanel( string digginID)
    {
        Diggin d = DigginData.GetDigginByName(digginID);
        if (d != null)
        {
            // The display name and info are keys passed through localization, not final text.
            Title.text = LocalizationData.Localize( d.m_DisplayName);
            Info.text = LocalizationData.Localize(d.m_Info);
            if (m_Inventory != null)
            {
                int foundCount = (int)m_Inventory[d.m_ID];
                Count.text = "<b>" + foundCount + "</b> " + LocalizationData.Localize("Found");
            }
            else
            {
                Count.text = "Inventory Missing";
            }
            bool result = false;
            // The first texture whose name matches the ID, ignoring case, is turned into a sprite
            // covering the whole texture with a centered pivot.
            foreach (Texture texture in m_ImageContainer.m_Images)
            {
                if (texture.name.ToLower() == d.m_ID.ToLower())
                {
                    Diggin.sprite = Sprite.Create((Texture2D)texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                Debug.Log("Didnt find Texture [" + d.m_ID + "]");
            }

            // The flag is reset so a texture hit does not hide a missing material.
            result = false;
            foreach (Material material in m_MaterialContainer.m_Materials)
            {
                if (material.name.ToLower() == d.m_ID.ToLower())
                {
                    result = true;
                    Diggin.material = material;
                    break;
                }
            }
            if (!result)
            {
                Debug.Log("Didnt find Material [" + d.m_ID + "]");
            }

        }
        // This runs even when no item matches, so the canvas then opens with whatever it showed
        // last.
        SoundSource2D.PlaySound("Button_Light");
        m_Canvas.SetActive(true);
    }

    public void OnClick()
    {
        if (m_Canvas != null)
        {
            SoundSource2D.PlaySound("Button_Light");
            m_Canvas.SetActive(false);
        }
    }
	#endregion
}
