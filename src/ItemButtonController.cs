/*
 * Swaps a touch button's idle and busy sprites between On and Off according to whether the
 * inventory holds any of InventoryItem. The check runs every frame once the tagged Inventory is
 * found.
 */
using UnityEngine;
using InControl;

public class ItemButtonController : MonoBehaviour
{
    private Inventory m_Inventory;
    public string InventoryItem = "digger_dynamite";

    private TouchButtonControl tbc;

    public Sprite On;
    public Sprite Off;

    // Use this for initialization
    void Start()
    {
        // Needs a TouchButtonControl on the same GameObject, since Update uses its button every
        // frame.
        tbc = GetComponent<TouchButtonControl>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_Inventory)
        {
            GameObject go = GameObject.FindGameObjectWithTag("Inventory");
            if (go == null)
            {
                return;
            }
            m_Inventory = go.GetComponent<Inventory>();
        }

        // Any count above zero shows On. Zero or below shows Off, and both sprites are set so
        // pressing doesn't change the look.
        if (m_Inventory[InventoryItem] > 0)
        {
            tbc.button.IdleSprite = On;
            tbc.button.BusySprite = On;
        }
        else
        {
            tbc.button.IdleSprite = Off;
            tbc.button.BusySprite = Off;
        }

    }
}
