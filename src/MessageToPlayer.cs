/*
 * Sends the localized m_String to every active GameObject by SendMessage when loading finishes;
 * objects without a matching handler are skipped.
 */
using UnityEngine;

public class MessageToPlayer : MonoBehaviour {

	/// <summary>
	/// Used as a localization key, localized only when sent.
	/// </summary>
	public string m_String = "n/a";

	private void OnLoadingFinished () {
		Object[] themObjects = FindObjectsOfType (typeof(GameObject));
		for (int thisObj = 0; thisObj < themObjects.Length; thisObj++) {
			(themObjects [thisObj] as GameObject).SendMessage ("OnShowMrFarmer", LocalizationData.Localize(m_String), SendMessageOptions.DontRequireReceiver);
		}
	}
}
