/*
 * Drives a floating sale label. The text pops in and fades over three seconds, the child sprite
 * fades alongside it, and the camera-bound position drifts upward. Start caches
 * ContainInsideCamera and then calls Reset, which looks up the text and sprite components. SetData
 * uses the sprite found by Reset, so it needs Start to have run first.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class DigginSoldText : MonoBehaviour {
    TextMeshPro m_TextMesh;
    Sequence m_T;

    SpriteRenderer m_Sprite;

    ContainInsideCamera m_ContainInsideCamera;

    Vector3 Origin;
	// Use this for initialization
	void Start () {
        m_ContainInsideCamera = GetComponent<ContainInsideCamera>();
        Origin = m_ContainInsideCamera.m_Position;
        Reset();
	}

	
    public void Reset() {

        m_TextMesh = GetComponent<TextMeshPro>();
        m_Sprite = GetComponentInChildren<SpriteRenderer>();

        

        // Scale jumps to 0, grows to 2x in 0.1 s and returns to 1x in 0.1 s. It then fades out
        // over 3 s, about 3.2 s in total.
        m_T = DOTween.Sequence()
            .Append(m_TextMesh.DOFade(1f, 0.00001f))
            .Append(m_TextMesh.DOScale(0f, 0.00001f))
            .Append(m_TextMesh.DOScale(2f, 0.1f))
            .Append(m_TextMesh.DOScale(1f, 0.1f))
            .Append(m_TextMesh.DOFade(0f, 3f))
            .AppendCallback(() => {
                m_T.Complete();
            })
            .OnComplete(() =>
            {
                
            });

        // These two sprite sequences start together: one sets the sprite opaque almost at once,
        // and the other fades it out over 3 s.
        DOTween.Sequence()
            .Append(m_Sprite.DOFade(1f, 0.000001f));

        DOTween.Sequence()
            .Append(m_Sprite.DOFade(0f, 3f));

        
	}
    void Update()
    {
        // The label rises 0.1 units per second whatever the frame rate, about 0.3 units during the
        // fade.
        m_ContainInsideCamera.m_Position += new Vector3(0f, 0.1f * Time.deltaTime, 0f);
    }

    public void SetData(string str, Texture texture)
    {
        m_Sprite.sprite = Sprite.Create((Texture2D)texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        m_TextMesh.text = str;

    }

}
