// Stand-in for TextMeshPro (TMPro, not the real package): text components as state holders (text,
// colour); nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";

		// As the package's: null is stored as an empty string.
		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
	}

	// World-space text (drawn by a mesh renderer in the package).
	public class TextMeshPro : TMP_Text
	{
	}

	// Canvas text.
	public class TextMeshProUGUI : TMP_Text { }
}
