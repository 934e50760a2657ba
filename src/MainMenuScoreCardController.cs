using TMPro;
using UnityEngine;

/// <summary>
/// Fills both columns only on the frame the inventory is first found, so both text fields must
/// already be assigned then. Each left label must sit at the same line as its right value.
/// </summary>
public class MainMenuScoreCardController : MonoBehaviour {

	// Private
	Inventory m_Inventory;

	// Public
	public TextMeshPro m_LeftText;
	public TextMeshPro m_RightText;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

		// Find inventory in scene
		if (m_Inventory == null)
		{
			// Runs every frame until an object tagged Inventory exists; the early returns retry on
			// the next frame.
			GameObject l_Inventory = GameObject.FindGameObjectWithTag("Inventory");

			if (l_Inventory == null)
			{
				return;
			}

			m_Inventory = l_Inventory.GetComponent<Inventory>();

			// A tagged object without an Inventory component leaves this null, so the search
			// repeats next frame.
			if (m_Inventory == null)
			{
				return;
			}

			// Set the text based on the inventory
			if (m_LeftText != null && m_RightText != null)
			{
				// Static String
				m_LeftText.text = string.Empty +
					LocalizationData.Localize("Elapsed Time") + '\n' +
					LocalizationData.Localize("Total Money Earned") + '\n' +
					LocalizationData.Localize("Total Tunnel Length") + '\n' +
					LocalizationData.Localize("Total Fuel Burned") + '\n' +
					LocalizationData.Localize("Total Diggins") + '\n' +
					LocalizationData.Localize("Max Depth") + '\n' +
					LocalizationData.Localize("High Score") + '\n' +
					LocalizationData.Localize("Dynamite Used") + '\n' +
					LocalizationData.Localize("Highest Combo") + '\n';

				// Dynamic String
				string l_TimeString = ClockController.BuildTimeStringFromRaw( m_Inventory["start_time_ticks"] );  // Not adjusting for time scale or lower priority play time as this isn't an accurate measure ot "play time"
				string l_TotalMoneyEarnedValue = "$" + m_Inventory["total_gold_earned"];
				// Each dug block counts as 10 feet: 12 blocks shows as 120'.
				string l_TotalTunnelLengthValue = m_Inventory["total_blocks_dug"]*10.0 + "'";
				// The int cast drops the fraction: 3.7 gallons shows as 3gal.
				string l_TotalFuelValue = ((int)m_Inventory["total_fuel_used"]) + "gal";
				string l_TotalDugValue = string.Empty + m_Inventory["total_diggins_dug"];
				string l_HighDepthValue = string.Empty + m_Inventory["high_depth"];
				string l_HighScoreValue = string.Empty + m_Inventory["high_score"];
				string l_DynamiteUsedValue = string.Empty + m_Inventory["dynamite_used"];
				string l_HighComboValue = string.Empty + m_Inventory["high_dig_combo"];

				// Order must match the labels above; depth gets a foot mark and the combo an "x"
				// prefix, e.g. x5.
				m_RightText.text = string.Empty + l_TimeString + '\n' +
					l_TotalMoneyEarnedValue + '\n' +
					l_TotalTunnelLengthValue + '\n' +
					l_TotalFuelValue + '\n' +
					l_TotalDugValue + '\n' +
					l_HighDepthValue + "'\n" +
					l_HighScoreValue + '\n' +
					l_DynamiteUsedValue + '\n' +
					"x" + l_HighComboValue + '\n';
			}
		}
	}
}
