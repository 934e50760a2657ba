/*
 * Runs the garage shop screen. It finds the player and the inventory by tag, then, whenever a
 * dirty flag is set, redraws gold, repair cost, dynamite count and six upgrade panels (sprite,
 * current and next names, next cost or a max label) from inventory values. Purchases arrive either
 * through OnBuyByID or by selecting a part with MapPartSelectedToUpgrade and then calling OnBuy.
 * Each purchase path debits "digger_gold" and sets the dirty flag, so the next LateUpdate
 * refreshes the display. OnOpenGarage shows both canvases; ShutDownGarage saves the inventory and
 * broadcasts OnResumeGame, whose handler here hides them again.
 */
using UnityEngine;
using TMPro;


public class GarageController : MonoBehaviour {

	#region Public Members

	/// <summary>
	/// Found lazily in LateUpdate by the "Inventory" tag. Until it is found, the refresh is skipped
	/// and the dirty flag stays set. The purchase methods index it without a check, so it must be
	/// set before they are called.
	/// </summary>
	private Inventory m_Inventory;
	/// <summary>
	/// Used only as a readiness check before the gold, repair and dynamite texts are written.
	/// </summary>
	private Transform m_Player;

	/// <summary>
	/// Each sprite array is indexed by upgrade level minus one, so level 1 shows element 0. A level
	/// of 0, or one past the array length, would throw in UpdateUpgrades.
	/// </summary>
	public Sprite []							m_FuelUpgradesImages;
	public Sprite[]								m_HullUpgradesImages;
	public Sprite[]								m_CargoUpgradesImages;
	public Sprite []							m_DrillUpgradesImages;
	public Sprite []							m_CoolantUpgradesImages;
	public Sprite []							m_RadarUpgradesImages;

	[Header("Upgrade Panels")]
	public GameObject							m_FuelUpgrade;
	public GameObject							m_HullUpgrade;
	public GameObject							m_CargoUpgrade;
	public GameObject							m_DrillUpgrade;
	public GameObject							m_CoolentUpgrade;
	public GameObject							m_RadarUpgrade;

	[Header("Notes")]
	public TextMeshPro 							m_FuelNoteText;
	public TextMeshPro							m_HullNoteText;
	public TextMeshPro							m_CargoNoteText;
	public TextMeshPro							m_DrillNoteText;
	public TextMeshPro							m_CoolentNoteText;
	public TextMeshPro							m_RadarNoteText;

	[Header("Costs")]
	public TextMeshPro							m_FuelCostText;
	public TextMeshPro							m_HullCostText;
	public TextMeshPro							m_CargoCostText;
	public TextMeshPro							m_DrillCostText;
	public TextMeshPro							m_CoolentCostText;
	public TextMeshPro							m_RadarCostText;

	[Header("Item Costs")]
	public TextMeshProUGUI						m_ExtraDiggerCostText;
	public TextMeshProUGUI						m_TnTCostText;
	public TextMeshProUGUI						m_ExtraFuelCostText;
	public TextMeshProUGUI						m_RepairCostText;


	[Header("Item Info")]
	public TextMeshPro							m_ExtraDiggerInfo;
	public TextMeshPro							m_TnTInfo;
	public TextMeshPro							m_ExtraFuelInfo;
	public TextMeshPro							m_RepairCostInfo;
	
	[Header("TnTCount")]
	public TextMeshPro							m_TnTCountText;

	[Header("Gold")]
	public TextMeshProUGUI						m_GoldText;

	[Header("Canvas")]
	public Canvas								m_MainCanvas;
	public Canvas								m_OverlayCanvas;

	/// <summary>
	/// Starts true so that the first LateUpdate with an inventory fills every panel. It is cleared
	/// only after UpdateUpgrades has run.
	/// </summary>
	private bool m_bDirty = true;
	/// <summary>
	/// Price of one whole hull unit: a gap of 10 units costs 30.
	/// </summary>
	private float m_RepairCostPerUnit = 3.0f;
	/// <summary>
	/// These three prices are not reassigned anywhere in this class, so Start shows "$0" for each
	/// item and the gold checks pass for any non-negative gold.
	/// </summary>
	private float m_DynamiteCost = 0.0f;
	private float m_ExtraLifeCost = 0.0f;
	private float m_ExtraFuelCost = 0.0f;
    /// <summary>
    /// Current selection, written by MapPartSelectedToUpgrade and read by OnBuy. It holds an
    /// upgrade key fragment (cargo, temp, drill, hull, fuel, radar), an item id (1up, tnt, refuel,
    /// repair) or empty, and ShutDownGarage clears it.
    /// </summary>
    private string m_UpgradeActive = string.Empty;

#endregion

#region MonoBehaviour Messages

	void Awake()
	{
		// The main canvas is hidden in Start, so the garage begins closed until OnOpenGarage shows
		// both canvases.
		m_OverlayCanvas.gameObject.SetActive( false );
	}

	// Use this for initialization
	void Start () {
		UpdateDiggerUI( null );
		m_bDirty			= true;

		// Setup item prices
		m_ExtraDiggerCostText.text	= "$" + m_ExtraLifeCost;
		m_TnTCostText.text			= "$" + m_DynamiteCost;
		m_ExtraFuelCostText.text	= "$" + m_ExtraFuelCost;

		// Shows zero here because the inventory may not be found yet; LateUpdate replaces it with
		// the real cost.
		m_RepairCostText.text		= "$" + 0;

		// Turn off main canvas.
		m_MainCanvas.gameObject.SetActive( false );
	}



	// Update is called once per frame
	private void LateUpdate () {
		// Hang on to the player automatically.
		if( !m_Player )
		{
			// Retried every frame until a match exists. Unity's boolean test on a destroyed object
			// is false, so a replaced player is found again.
			GameObject playerGO = GameObject.FindGameObjectWithTag( "Player" );
			if( playerGO )
			{
				m_Player	= playerGO.transform;
			}
		}

		// Hang on to the inventory automatically.
		if( !m_Inventory )
		{
			GameObject inventoryGO = GameObject.FindGameObjectWithTag( "Inventory" );
			if( inventoryGO )
			{
				m_Inventory		= inventoryGO.GetComponent<Inventory>();
			}
		}

		// Check for changed stats. This could be from refuel or repair of the digger.
		if( m_Player && m_Inventory && m_bDirty )
		{
			// GetRepairCost sets m_bDirty itself. This block must therefore run before the flag is
			// cleared below, or the UI would refresh every frame.
			m_RepairCostText.text		= "$" + (int)GetRepairCost(); 
			m_TnTCountText.text			= "x" + m_Inventory[ "digger_dynamite" ];
			m_GoldText.text				= "$" + (int)m_Inventory[ "digger_gold" ];
		}

		// Update all upgrade levels if dirty.
		if( m_bDirty && m_Inventory != null )
		{
			UpdateUpgrades();

			m_bDirty = false;
		}
	}

#endregion

	#region Private Functions

	private void UpdateUpgrades()
	{
		if( m_Inventory == null )
		{
			return;
		}



		SpriteRenderer sr = null;

		sr = m_FuelUpgrade.GetComponent<SpriteRenderer>();
		// Upgrade levels are stored as floating values and truncated to an index, e.g. level 3
		// picks element 2.
		sr.sprite = m_FuelUpgradesImages[ ( int )m_Inventory[ "digger_fuel_upgrade" ] - 1 ];

		sr = m_HullUpgrade.GetComponent<SpriteRenderer>();
		sr.sprite = m_HullUpgradesImages[ ( int )m_Inventory[ "digger_hull_upgrade" ] - 1 ];

		sr = m_CargoUpgrade.GetComponent<SpriteRenderer>();
		sr.sprite = m_CargoUpgradesImages[ ( int )m_Inventory[ "digger_cargo_upgrade" ] - 1 ];

		sr = m_DrillUpgrade.GetComponent<SpriteRenderer>();
		sr.sprite = m_DrillUpgradesImages[ ( int )m_Inventory[ "digger_drill_upgrade" ] - 1 ];

		sr = m_CoolentUpgrade.GetComponent<SpriteRenderer>();
		// The coolant panel reads the "digger_temp_upgrade" key.
		sr.sprite = m_CoolantUpgradesImages[ ( int )m_Inventory[ "digger_temp_upgrade" ] - 1 ];

		sr = m_RadarUpgrade.GetComponent<SpriteRenderer>();
		sr.sprite = m_RadarUpgradesImages[ ( int )m_Inventory[ "digger_radar_upgrade" ] - 1 ];

		// Update upgrade notes.
		m_CargoNoteText.text = LocalizationData.Localize( "Current:" ) + "\n" +
			                   LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_cargo_upgrade", false ).m_Name ) + "\n" +
			                   LocalizationData.Localize( "Next:" ) +    "\n" +
			                   LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_cargo_upgrade", true ).m_Name );

		// Level 7 is the cap. At 7 the cost label shows the localized "Max" instead of the price
		// from the next-upgrade lookup.
		if( ( int ) m_Inventory[ "digger_cargo_upgrade" ] >= 7 )
		{
			m_CargoCostText.text= LocalizationData.Localize( "Max" );
		}
		else
		{
			m_CargoCostText.text= "$" + DiggerUpgrades.GetUpgradeByItem( "digger_cargo_upgrade", true ).m_Cost;
		}


		// Builds four lines, each passed through LocalizationData.Localize: the "Current:" label,
		// the name from the lookup with false, the "Next:" label, then the name from the lookup
		// with true.
		m_FuelNoteText.text = LocalizationData.Localize( "Current:" ) + "\n" +
			                  LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_fuel_upgrade", false ).m_Name ) + "\n" +
			                  LocalizationData.Localize( "Next:" ) + "\n" +
			                  LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_fuel_upgrade", true ).m_Name );

		if( ( int )m_Inventory[ "digger_fuel_upgrade" ] >= 7 )
		{
			m_FuelCostText.text = LocalizationData.Localize( "Max" );
		}
		else
		{
			m_FuelCostText.text = "$" + DiggerUpgrades.GetUpgradeByItem( "digger_fuel_upgrade", true ).m_Cost;
		}

		m_RadarNoteText.text = LocalizationData.Localize( "Current:" )  + "\n" +
			                   LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_radar_upgrade", false ).m_Name ) + "\n" +
			                   LocalizationData.Localize( "Next:" ) + "\n" +
			                   LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_radar_upgrade", true ).m_Name );

		if( ( int )m_Inventory[ "digger_radar_upgrade" ] >= 7 )
		{
			m_RadarCostText.text = LocalizationData.Localize( "Max" );
		}
		else
		{
			m_RadarCostText.text = "$" + DiggerUpgrades.GetUpgradeByItem( "digger_radar_upgrade", true ).m_Cost;
		}

		m_CoolentNoteText.text = LocalizationData.Localize( "Current:" ) + "\n" +
			                     LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_temp_upgrade", false ).m_Name ) + "\n" +
			                     LocalizationData.Localize( "Next:" ) + "\n" +
			                     LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_temp_upgrade", true ).m_Name );

		if( ( int )m_Inventory[ "digger_temp_upgrade" ] >= 7 )
		{
			m_CoolentCostText.text = LocalizationData.Localize( "Max" );
		}
		else
		{
			m_CoolentCostText.text = "$" + DiggerUpgrades.GetUpgradeByItem( "digger_temp_upgrade", true ).m_Cost;
		}

		m_HullNoteText.text = LocalizationData.Localize( "Current:" ) + "\n" +
			                  LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_hull_upgrade", false ).m_Name ) + "\n" +
			                  LocalizationData.Localize( "Next:" ) + "\n" +
			                  LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_hull_upgrade", true ).m_Name );

		if( ( int )m_Inventory[ "digger_hull_upgrade" ] >= 7 )
		{
			m_HullCostText.text = LocalizationData.Localize( "Max" );
		}
		else
		{
			m_HullCostText.text = "$" + DiggerUpgrades.GetUpgradeByItem( "digger_hull_upgrade", true ).m_Cost;
		}

		m_DrillNoteText.text = LocalizationData.Localize( "Current:" ) + "\n" +
			                   LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_drill_upgrade", false ).m_Name ) + "\n" +
			                   LocalizationData.Localize( "Next:" ) + "\n" +
			                   LocalizationData.Localize( DiggerUpgrades.GetUpgradeByItem( "digger_drill_upgrade", true ).m_Name );

		if( ( int )m_Inventory[ "digger_drill_upgrade" ] >= 7 )
		{
			m_DrillCostText.text = LocalizationData.Localize( "Max" );
		}
		else
		{
			m_DrillCostText.text = "$" + DiggerUpgrades.GetUpgradeByItem( "digger_drill_upgrade", true ).m_Cost;
		}
	}

	/// <summary>
	/// Raises one part's level. It returns silently, with no sound, at level 7. Otherwise it clamps
	/// the new level to 1..7, so level 3 becomes 4 and level 0 becomes 1. It does not touch gold;
	/// callers debit it.
	/// </summary>
	private void OnUpGrade( string id )
	{
		id = id.ToLower();

		// The lowercased id becomes the key, e.g. "Hull" reads "digger_hull_upgrade".
		float level = (float)m_Inventory[ "digger_" + id + "_upgrade" ];			
		
		if( level >= 7.0f )
		{
			return;
		}

		m_Inventory[ "digger_" + id + "_upgrade" ] = Mathf.Max( 1.0f, Mathf.Min( ( level + 1 ), 7.0f ) );
		m_bDirty = true;

		if( id == "fuel" || id == "hull" )
		{
			// Runs after the level was raised, so the lookup sees the new level. Fuel or hull is
			// set to that upgrade's m_Value, floored at 0.
			m_Inventory[ "digger_" + id ] = Mathf.Max( 0.0f, DiggerUpgrades.GetUpgradeByItem( "digger_" + id + "_upgrade", false ).m_Value );
		}
		
		SoundSource2D.PlaySound( "Upgrade" );
	}

	private void OnDownGrade( string id )
	{
		id = id.ToLower();

		// Lowers the level by one with a floor of 1, so level 1 stays 1. Gold and stats are
		// untouched; only the dirty flag is set.
		float level = ( float )m_Inventory[ "digger_" + id + "_upgrade" ];
		m_Inventory[ "digger_" + id + "_upgrade" ] = Mathf.Max( 1.0f, Mathf.Min( ( level - 1 ), 8.0f ) );
		m_bDirty = true;
	}

	/// <summary>
	/// ON Pressed Exit.
	/// </summary>
	public void OnExitPressed( int index )
	{
		// ShutDownGarage already broadcasts OnResumeGame and the loop below sends it again, so
		// each receiver gets it twice per exit.
		ShutDownGarage();

		Object[] objects = Object.FindObjectsOfType( typeof( GameObject ) );
		
		foreach( GameObject go in objects )
		{
			// DontRequireReceiver lets the message pass objects that have no OnResumeGame method
			// without an error.
			go.SendMessage( "OnResumeGame", SendMessageOptions.DontRequireReceiver );
		}
	}

	/// <summary>
	/// On Buy by id.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void OnBuyByID( string id )
	{
		// Uses the id directly as the key fragment, without MapPartSelectedToUpgrade, so coolant
		// must be passed as "temp".
		id = id.ToLower();

		DiggerUpgrade upgrade = DiggerUpgrades.GetUpgradeByItem( "digger_" + id + "_upgrade", true );

		double gold = m_Inventory[ "digger_gold" ];
		double cost = (double)upgrade.m_Cost;

		// Checking the level before OnUpGrade keeps gold from being taken at max, where OnUpGrade
		// would return without upgrading. Example: gold 500 and cost 300 leave 200.
		if( gold >= cost && m_Inventory[ "digger_" + id + "_upgrade" ] < 7.0 )
		{
			OnUpGrade( id );
			m_Inventory[ "digger_gold" ] -= cost;
		}
	}

	/// <summary>
	/// An id the map does not know empties the selection, and OnBuy then falls into its upgrade
	/// branch.
	/// </summary>
	public void OnBuy( string id )
	{
		MapPartSelectedToUpgrade( id );
		OnBuy();
	}

	/// <summary>
	/// ON Buy 
	/// </summary>
	public void OnBuy()
	{
		// Item ids are checked first; any other selection is treated as a part whose key is
		// "digger_<selection>_upgrade".
		if( m_UpgradeActive == "1up" )
		{
			OnBuyOneUp();
		}
		else if( m_UpgradeActive == "tnt" )
		{
			OnBuyDynamite();
		}
		else if( m_UpgradeActive == "refuel" )
		{
			OnBuyExtraFuel();
		}
		else if( m_UpgradeActive == "repair" )
		{
			OnBuyRepair();
		}
		else
		{
			// Upgrades
			string upgradeType = "digger_" + m_UpgradeActive + "_upgrade";

			// Looks up the next upgrade's cost before the check. Gold is debited only after
			// OnUpGrade has run.
			DiggerUpgrade upgrade = DiggerUpgrades.GetUpgradeByItem( upgradeType, true );
			
			double gold = m_Inventory[ "digger_gold" ];
			double cost = (double)upgrade.m_Cost;
			
			if( gold >= cost && m_Inventory[ upgradeType ] < 7.0 )
			{
				OnUpGrade( m_UpgradeActive );
				m_Inventory[ "digger_gold" ] -= cost;
			}
		}
		
		// Set whether or not anything was bought, so the labels always redraw after a press.
		m_bDirty = true;
	}

	/// <summary>
	/// The current hull upgrade's m_Value is the maximum. Cost is that maximum rounded up, minus
	/// hull rounded down, times the unit price: max 100 and hull 72.4 give 28 units, costing 84. It
	/// also sets the dirty flag as a side effect.
	/// </summary>
	private double GetRepairCost()
	{
		double maxHullValue = DiggerUpgrades.GetUpgradeByItem( "digger_hull_upgrade", false ).m_Value;
		double currentHullValue	= m_Inventory[ "digger_hull" ];
		
		double diffValue = Mathf.Ceil( ( float )maxHullValue ) - Mathf.Floor( ( float ) currentHullValue );

        m_bDirty = true;

		return (diffValue * m_RepairCostPerUnit);
	}
	
	/// <summary>
	/// Buys whole units, limited by both gold and the missing hull. With gold 50 and cost 84, gold
	/// allows 16 units and damage allows 28, so it buys 16 units for 48.
	/// </summary>
	public void OnBuyRepair()
	{
		Debug.Log("OnBuyRepair");
		double gold = m_Inventory[ "digger_gold" ];
		int repairCost = (int)GetRepairCost();
		int maxGoldRepair = (int)Mathf.Floor((float)gold / m_RepairCostPerUnit);
        int maxCostRepair = (int)Mathf.Floor(repairCost / m_RepairCostPerUnit);

		int repairUnits = Mathf.Min(maxGoldRepair, maxCostRepair);

        // Only repair if we can. Check for negative or zero values.
        if ( repairUnits > 0 )
        {
            SoundSource2D.PlaySound( "Upgrade" );

            float cost          = repairUnits * m_RepairCostPerUnit;
            m_Inventory[ "digger_gold" ]    -= cost;
            // The floor and ceiling rounding can overshoot: hull 72.4 plus 28 gives 100.4, so the
            // next step clamps it back to the maximum.
            m_Inventory[ "digger_hull" ]    += repairUnits;

            // Make sure we do not go over the max value.
            m_Inventory[ "digger_hull" ] = Mathf.Min( ( float )m_Inventory[ "digger_hull" ], DiggerUpgrades.GetUpgradeByItem( "digger_hull_upgrade", false ).m_Value );
        }

		m_bDirty = true;
	}

	/// <summary>
	/// Only one extra life can be held. The early return skips the dirty flag, so nothing redraws.
	/// </summary>
	public void OnBuyOneUp()
	{
		double gold = m_Inventory[ "digger_gold" ];

		if( m_Inventory[ "digger_extra_life" ] >= 1.0f )
		{
			return;
		}

		if( gold >= m_ExtraLifeCost )
		{
			SoundSource2D.PlaySound("Upgrade");
			
			m_Inventory[ "digger_extra_life" ] += 1.0f;
			m_Inventory[ "digger_gold" ] -= m_ExtraLifeCost;
		}

		m_bDirty = true;
	}
	
	/// <summary>
	/// No cap: each call adds one stick if gold covers the price.
	/// </summary>
	public void OnBuyDynamite()
	{
		double gold = m_Inventory[ "digger_gold" ];
		
		if( gold >= m_DynamiteCost )
		{
			SoundSource2D.PlaySound("Upgrade");
			
			m_Inventory[ "digger_dynamite" ] += 1.0f;
			m_Inventory[ "digger_gold" ] -= m_DynamiteCost;
		}
		
		m_bDirty = true;
	}
	
	public void OnBuyExtraFuel()
	{
		double gold = m_Inventory[ "digger_gold" ];
		
		if( gold >= m_ExtraFuelCost )
		{
			SoundSource2D.PlaySound("Upgrade");
			
			// Raises the "digger_extrafuel" count; it does not touch "digger_fuel" itself.
			m_Inventory[ "digger_extrafuel" ] += 1.0f;
			m_Inventory[ "digger_gold" ] -= m_ExtraFuelCost;
		}
		
		m_bDirty = true;
	}

	public void UpdateDiggerUI( string partString )
	{
	}

	private void ToggleHighLight( string partSelected, bool bOn )
	{

	}

	/// <summary>
	/// Saves the inventory before the broadcast. This object also receives the message, so its own
	/// OnResumeGame hides both canvases.
	/// </summary>
	public void ShutDownGarage()
	{
		Inventory.SaveInventory();
		
		m_UpgradeActive = string.Empty;
		
		SoundSource2D.PlaySound("Button_Light");
		
		Object[] objects = Object.FindObjectsOfType( typeof( GameObject ) );
		
		foreach( GameObject go in objects )
		{
			go.SendMessage( "OnResumeGame", SendMessageOptions.DontRequireReceiver );
		}
	}

	/// <summary>
	/// Maps UI part names to inventory key fragments; "coolant" and "temp" both map to "temp".
	/// Comparisons are case-sensitive, unlike OnBuyByID, which lowercases.
	/// </summary>
	public void MapPartSelectedToUpgrade( string partSelected )
	{
		if( partSelected == "cargo" )
		{
			m_UpgradeActive = "cargo";
		}
		else if( partSelected == "coolant" || partSelected == "temp" )
		{
			m_UpgradeActive = "temp";
		}
		else if( partSelected == "drill" )
		{
			m_UpgradeActive = "drill";
		}
		else if( partSelected == "hull" )
		{
			m_UpgradeActive = "hull";
		}
		else if( partSelected == "fuel" )
		{
			m_UpgradeActive = "fuel";
		}
		else if ( partSelected == "radar" )
		{
			m_UpgradeActive = "radar";
		}
        else if( partSelected == "1up" )
        {
            m_UpgradeActive = partSelected;
        }
        else if ( partSelected == "tnt" )
        {
            m_UpgradeActive = partSelected;
        }
        else if( partSelected == "refuel" )
        {
            m_UpgradeActive = partSelected;
        }
        else if( partSelected == "repair" )
        {
            m_UpgradeActive = partSelected;
        }
        else
        {
            m_UpgradeActive = string.Empty;
        }
	}
	
	/// <summary>
	/// Reached through SendMessage broadcasts, which also find private methods.
	/// </summary>
	private void OnResumeGame()
	{
		m_MainCanvas.gameObject.SetActive( false );
		m_OverlayCanvas.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Also reached by message. Setting the dirty flag makes the next LateUpdate redraw every panel
	/// from the current inventory.
	/// </summary>
	private void OnOpenGarage()
	{
		m_MainCanvas.gameObject.SetActive( true );
		m_OverlayCanvas.gameObject.SetActive( true );
		
		UpdateDiggerUI( null );
		m_bDirty = true;
	}

    #endregion
	
}
