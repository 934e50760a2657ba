/*
 * Every frame, in the editor too, stretches the RectTransform to fill its parent and scales it
 * uniformly by its shorter side times scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIMesh : MonoBehaviour
{
	RectTransform rt;
	[Range(0,1)] public float scale = 0.1f;

    void Start()
    {
	    rt = GetComponent<RectTransform>();
    }
 	
    void Update()
    {
		if(rt == null)
				rt = GetComponent<RectTransform>();
		else
		{
		rt.sizeDelta = Vector2.zero;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		float x = rt.rect.size.x;
		float y =  rt.rect.size.y;
		// For example, a 200x100 rect with scale 0.1 gets localScale (10,10,0), because the
		// Vector2 converts with z = 0.
		Vector2 targetSize = new Vector2(Mathf.Min(x,y),Mathf.Min(x,y));
		rt.localScale = targetSize*scale;
		}

	}
}
