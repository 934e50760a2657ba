using TMPro;
using UnityEngine;

public class LocalizeTMPro : MonoBehaviour
{
	/// <summary>
	/// Runs once, so the label's starting text must be its translation key.
	/// </summary>
	private void Start()
	{
		TextMeshPro component = GetComponent<TextMeshPro>();
		if (component)
		{
			component.text = LocalizationData.Localize(component.text);
			return;
		}
		TextMeshProUGUI component2 = GetComponent<TextMeshProUGUI>();
		if (component2)
		{
			component2.text = LocalizationData.Localize(component2.text);
		}
	}
}
