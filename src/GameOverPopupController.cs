/*
 * Fills the end-of-game panel with the message for a death cause or a win, and handles the panel's
 * button. Call SetReasonForDeath before the button can be pressed, because it sets the win flag.
 * When the button is pressed, every active object is told to resume, then the score card loads
 * after a win or the main menu loads otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class GameOverPopupController : MonoBehaviour {
	public enum kReasonsForGameOver
	{
		kDeath_Fuel,
		kDeath_Temp,
		kDeath_Health,
		kWin
	}

	public TextMeshProUGUI m_PanelText;
	public TextMeshProUGUI m_ButtonText;

	/// <summary>
	/// Only SetReasonForDeath sets this flag. If that method is never called, the flag stays false
	/// and the button leads to the main menu.
	/// </summary>
	private bool m_bWin;

	public void OnButtonPress(string actionID)
	{
		//Pass OnResumeGame to all objects, so they can do what they normally do.

		Object [] objs = FindObjectsOfType(typeof(GameObject));
		foreach(GameObject go in objs)
		{
			go.SendMessage("OnResumeGame", SendMessageOptions.DontRequireReceiver);
		}

		// Resuming has to happen before the scene load starts, so paused objects are released
		// first.
		if (m_bWin)
		{
			LoadingController.BeginLoad("ScoreCard");
		}
		else {
			LoadingController.BeginLoad("MainMenuV2");
		}
	}

	public void SetReasonForDeath(kReasonsForGameOver reason)
	{
		// The flag is cleared first so a popup reused after a win reports the new death properly.
		// Only the kWin case sets it back to true.
		m_bWin = false;
		// A value outside the four cases leaves the text unchanged and the flag false.
		switch (reason) {
		case kReasonsForGameOver.kDeath_Fuel: {
			// These strings are TextMeshPro rich text, with colour, alignment, size and bold tags
			// that m_PanelText renders.
			m_PanelText.text = "<color=#68ece7><align=center><size=60>GAME OVER</size></color>\n\nYou have <b=true>DIED</b> from fuel loss!\n\n\nThe engine sputters weakly,\nbut you know you don't have the\nfuel to get back to the surface.\n\nYour death is cold and lonely,\ndeep underground.</align>";
		}break;
		case kReasonsForGameOver.kDeath_Temp: {
			m_PanelText.text = "<color=#68ece7><align=center><size=60>GAME OVER</size></color>\n\nYou have <b=true>DIED</b> from overheating!\n\n\nThe control panel sparks,\nand the metal glows a deep red.\nYou step back only to realize\nyour shoes are smoking with the intense heat.\n\nYou are reminded, briefly,\nof the Brazen Bull.</align>";
		}break;
		case kReasonsForGameOver.kDeath_Health: {
			m_PanelText.text = "<color=#68ece7><align=center><size=60>GAME OVER</size></color>\n\nYou have <b=true>DIED</b> from damage!\n\n\nYou hear the steel surrounding\nyou creak and moan in agony.\nYou realize, too late,\nthat you stretched the metal\nto its limits.\n\nIt is your final thought before\nthe walls collapse around you.</align>";
		}break;
		case kReasonsForGameOver.kWin: {
			m_PanelText.text = "<color=#68ece7><align=center><size=60>VICTORY</size></color>\n\nYou have <b=true>WON!</b>\n\n\nThe machine you built\nwith your bare hands managed\nto withstand the elements,\nand the pressure of the Earth itself.\nWith it, you managed to find\nenough artifacts to make you rich!\n\nIt wasn't easy, and at times you\nfelt close to failure, but now\nyou may rest assured, knowing that\nyou have saved your farm!</align>";
			m_bWin = true;
		}break;
		}
	}
}
