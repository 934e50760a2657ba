/*
 * Shows a speech bubble for one of two farmer characters, plays the "Radio" clip and hides the
 * bubble when a countdown runs out. Each tutorial handler hides both bubbles, sets localized text
 * on one of them and starts the countdown, mostly from the clip length that
 * SoundSource2D.PlaySound returns. Update lowers the countdown every frame and hides both bubbles
 * once it crosses zero. Start must run first, since it caches the text components the handlers
 * write to.
 */
using UnityEngine;

public class TutorialPopupController : MonoBehaviour
{
	public GameObject m_MrFarmer;
	public GameObject m_MsFarmer;

	TMPro.TextMeshPro m_MrFarmerText;
	TMPro.TextMeshPro m_MsFarmerText;

	/// <summary>
	/// Seconds left before both bubbles hide; zero or below means no countdown is running.
	/// </summary>
	float m_ShowTime = 0;

	void Start ()
	{
		m_MrFarmerText = m_MrFarmer.GetComponentInChildren<TMPro.TextMeshPro> ();
		m_MsFarmerText = m_MsFarmer.GetComponentInChildren<TMPro.TextMeshPro> ();

		m_MrFarmer.SetActive (false);
		m_MsFarmer.SetActive (false);
	}

	void Update ()
	{
		float oldShowTime = m_ShowTime;
		m_ShowTime -= Time.deltaTime;

		// Hides only on the frame the value crosses from positive to zero or below; for example,
		// 0.1 minus a 0.2 s frame gives -0.1. A handler that sets 0, as when the Radio clip is
		// missing, never triggers this, so its bubble stays up until the next handler runs.
		if (m_ShowTime <= 0 && oldShowTime > 0) {
			m_MrFarmer.SetActive (false);
			m_MsFarmer.SetActive (false);
		}
	}

	void OnTutorialHull ()
	{
		m_MrFarmer.SetActive (false);
		m_MsFarmer.SetActive (false);

		float length = SoundSource2D.PlaySound ("Radio");
		m_MsFarmerText.text = LocalizationData.Localize ("Now look, you've gone and hurt your digger! You can take some damage, but you gotta be careful. You might want to upgrade your Hull soon!");
		m_MsFarmer.SetActive (true);
		m_ShowTime = length;
	}

	void OnTutorialCargo ()
	{
		m_MrFarmer.SetActive (false);
		m_MsFarmer.SetActive (false);

		SoundSource2D.PlaySound ("Radio");
		m_MrFarmerText.text = LocalizationData.Localize ("Hey there, you gotta keep an eye on yer Cargo hold! When you get full up you'll destroy any diggins you try to collect. Upgrade yer Cargo to hold more!");
		m_MrFarmer.SetActive (true);
		// Uses a fixed eight seconds here, not the clip length.
		m_ShowTime = 8f;
	}

	void OnTutorialTemp ()
	{
		m_MrFarmer.SetActive (false);
		m_MsFarmer.SetActive (false);

		float length = SoundSource2D.PlaySound ("Radio");
		m_MrFarmerText.text = LocalizationData.Localize("Keep an eye on your temp meter. The temperature gets hotter the deeper you go, so you might wanna upgrade your Coolant soon if you wanna keep diggin'.");
		m_MrFarmer.SetActive (true);
		m_ShowTime = length;
	}

	void OnTutorialFuel ()
	{
		m_MrFarmer.SetActive (false);
		m_MsFarmer.SetActive (false);

		float length = SoundSource2D.PlaySound ("Radio");
		m_MsFarmerText.text = LocalizationData.Localize("Oh you gotta watch your fuel meter! There's a gas station up top, so be sure to fill it up. And don't forget to upgrade your Fuel tank!");
		m_MsFarmer.SetActive (true);
		m_ShowTime = length;
	}

	void OnTutorialRadar ()
	{
		m_MrFarmer.SetActive (false);
		m_MsFarmer.SetActive (false);

		float length = SoundSource2D.PlaySound ("Radio");
		m_MrFarmerText.text = LocalizationData.Localize("You havin' some trouble seein' down there? You can upgrade your Radar and give yourself a little more light. It won't be daylight down there, but it'll help.");
		m_MrFarmer.SetActive (true);
		m_ShowTime = length;
	}

	void OnTutorialDrill ()
	{
		m_MrFarmer.SetActive (false);
		m_MsFarmer.SetActive (false);

		float length = SoundSource2D.PlaySound ("Radio");
		m_MrFarmerText.text = LocalizationData.Localize("You feel a little sluggish? We got some parts to upgrade your Drill. That'll speed up your drillin' speed for sure!");
		m_MrFarmer.SetActive (true);
		m_ShowTime = length;
	}

	/// <summary>
	/// Unlike the tutorial handlers, this neither hides the other bubble nor localizes the message,
	/// so both bubbles can show at once.
	/// </summary>
	void OnShowMrFarmer (string message)
	{
		float length = SoundSource2D.PlaySound ("Radio");
		m_MrFarmer.SetActive (true);
		m_MrFarmerText.text = message;
		m_ShowTime = length;
	}

	void OnShowMsFarmer (string message)
	{
		float length = SoundSource2D.PlaySound ("Radio");
		m_MsFarmer.SetActive (true);
		m_MsFarmerText.text = message;
		m_ShowTime = length;
	}
}
