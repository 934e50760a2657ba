/*
 * Spawns a five-second sale notice, such as "3 X 2.5 = $7.5" for amount 3 and value 2.5, using the
 * texture named "icon_" plus the id from this object's ImageContainer.
 */
using UnityEngine;

public class SoldDigginSpawner : MonoBehaviour
{
	public GameObject m_EffectPrefab;
	ImageContainer m_ImageContainer;

	void Start ()
	{
		m_ImageContainer = GetComponent<ImageContainer> ();
	}

	public void SoldDigginFlair (int amount, double value, string id)
	{
		string text = amount + " X " + value + " = $" + (amount * value);
		foreach (Texture tex in m_ImageContainer.m_Images) {
			if (tex.name == "icon_" + id) {
				GameObject effect = Instantiate (m_EffectPrefab, transform.position, Quaternion.identity);
				effect.name = "SoldDigginSpawner (" + id + ")";

				DigginSoldText soldText = effect.GetComponent<DigginSoldText> ();
				soldText.Reset ();
				soldText.SetData (text, tex);

				// If no texture name matches, nothing is spawned.
				Destroy (effect, 5);
				break;
			}
		}
	}
}
