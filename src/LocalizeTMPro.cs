/*
 * Once at start, treats the current text of a TextMeshPro, or else a UI TextMeshPro, as an ID and
 * replaces it with its localized text.
 */
using TMPro;
using UnityEngine;

public class LocalizeTMPro : MonoBehaviour
{
	private void Start()
	{
		TextMeshPro textMesh = GetComponent<TextMeshPro>();
		if (textMesh)
		{
			textMesh.text = LocalizationData.Localize(textMesh.text);
			return;
		}
		TextMeshProUGUI textMeshUGUI = GetComponent<TextMeshProUGUI>();
		if (textMeshUGUI)
		{
			textMeshUGUI.text = LocalizationData.Localize(textMeshUGUI.text);
		}
	}
}
