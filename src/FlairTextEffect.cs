/*
 * Pops a text label in, fades it over 2 s and moves it up 1 unit over 3 s. Reset rebuilds this
 * animation and runs from both Awake and Start. SetDataString calls it again before setting the
 * text.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
public class FlairTextEffect : MonoBehaviour {
    TextMeshPro m_TextMesh;
    Sequence m_T;
	// Use this for initialization
	void Awake () {
        Reset();
	}
    void Start()
    {
        Reset();
    }

    public void Reset( ) {

        m_TextMesh = GetComponent<TextMeshPro>();

        m_T = DOTween.Sequence()
            .Append(m_TextMesh.DOFade(1f, 0.00001f))
            .Append(m_TextMesh.DOScale(0f, 0.00001f))
            .Append(m_TextMesh.DOScale(2f, 0.1f))
            .Append(m_TextMesh.DOScale(1f, 0.1f))
            .Append(m_TextMesh.DOFade(0f, 2f))
            .AppendCallback(() => {
                m_T.Complete();
            })
            .OnComplete(() =>
            {
                
            });

        // Each Reset adds another 1-unit rise from the current height.
        transform.DOMoveY(transform.position.y + 1, 3, false);
	}
	
    public void SetData( int cost) {
        // A cost of 25 shows "$25". Unlike SetDataString, this does not restart the animation.
        m_TextMesh.text = "$"+cost.ToString();
    }

    public void SetDataString( string str) {

        Reset();
        m_TextMesh.text = str;

    }

}
