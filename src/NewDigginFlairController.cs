/*
 * Shows a queued notice for each newly found diggin. OnShowNewDiggin adds an ID to a queue. Once
 * the current text sequence has ended, LateUpdate hands the first ID to StartNewDiggin, which
 * picks the matching texture as the sprite and rearms a timer. LateUpdate then fades the text and
 * sprite in, holds them, fades them out, and pins the display to a fixed point in the view. Pause,
 * death and win messages freeze this loop.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NewDigginFlairController : MonoBehaviour {

    public TextMeshPro m_Text;
    public ParticleSystem m_ParticleSystem;
    public SpriteRenderer m_DigginSprite;

    private Camera m_Camera;
    private bool m_bPaused;
    /// <summary>
    /// Seconds since StartNewDiggin last ran; the fade-in begins once this reaches 0.25. It does
    /// not advance while paused.
    /// </summary>
    private float Delay;
    /// <summary>
    /// Starts true so that nothing fades in until StartNewDiggin first sets it false.
    /// </summary>
    private bool bStarted = true;
    private ImageContainer m_ImageContainer;
    /// <summary>
    /// Queue of diggin IDs: OnShowNewDiggin appends, and StartNewDiggin takes from the front.
    /// </summary>
    private List<string> m_NewDigginList = new List<string>();
    private Sequence m_TextSeq;
    private Sequence m_ImageSeq;
    private Inventory m_Inventory;

    private void Awake() {
        m_ImageContainer = GetComponent<ImageContainer>();

        // Find the inventory
        GameObject invGO = GameObject.FindGameObjectWithTag("Inventory");
        if(invGO != null) {
            m_Inventory = invGO.GetComponent<Inventory>();
        }
    }

    // Use this for initialization
    void Start() {
        m_Text.color = Color.clear;
        m_ParticleSystem.Pause();
        m_ParticleSystem.time = 0.0f;
        m_DigginSprite.color = Color.clear;

        m_Camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void LateUpdate() {
        if(m_bPaused) return;
        Delay += Time.deltaTime;

        if(Delay >= 0.25f && bStarted == false) {
            bStarted = true;

            // Kick off the tween
            m_Text.DOColor(Color.white, 0.25f);
            // Timeline from the rearm: the fade-in starts at 0.25 s and is full at 0.5 s. The 5 s
            // interval ends at 5.25 s, and the display is clear at 5.5 s, when the next queued ID
            // can start.
            m_TextSeq = DOTween.Sequence().PrependInterval(5.0f).Append(m_Text.DOColor(Color.clear, 0.25f));

            m_DigginSprite.DOColor(Color.white, 0.25f);
            m_ImageSeq = DOTween.Sequence().PrependInterval(5.0f).Append(m_DigginSprite.DOColor(Color.clear, 0.25f));
        }

        // Hack around having to specify a different playmaker event to begin the start of the tween
        if(m_ImageSeq != null && m_ImageSeq.IsPlaying() == false) {
            // After a sequence has finished, its colour is forced clear every frame. During the
            // sequence's 5 s interval it counts as playing, so the fade-in tween running outside
            // it is not undone.
            m_DigginSprite.color = Color.clear;
        }

        if(m_TextSeq != null && m_TextSeq.IsPlaying() == false) {
            m_Text.color = Color.clear;
        }

        // Screen pos
        Vector3 offset = new Vector3(0.5f, 0.6f, 0.25f);
        // Placed every frame at 50% across and 60% up the view, 0.25 units in front of the camera,
        // so it moves with the camera.
        transform.position = m_Camera.ViewportToWorldPoint(offset);

        // Check if there are any new digginz
        if(m_NewDigginList.Count > 0) {
            // Only the text sequence gates the next item, since it starts and ends together with
            // the image sequence.
            if(m_TextSeq == null) {
                // Start the new diggin
                StartNewDiggin();
            } else if(m_TextSeq.IsPlaying() == false) {
                // The active display has stopped
                StartNewDiggin();
            }
        }
    }

    public void OnShowNewDiggin(string digginID) {
        m_NewDigginList.Add(digginID);
    }

    void StartNewDiggin() {
        // Get the diggin
        string digginID = m_NewDigginList[0];
        // The ID leaves the queue before the checks below, whichever path is taken next.
        m_NewDigginList.RemoveAt(0);
        Diggin diggin = DigginData.GetDigginByName(digginID);

        if(diggin != null) {
            // If there's a diggin being displayed, then don't start a new one
            if(m_ImageSeq != null && m_ImageSeq.IsPlaying() == true){
                return;
            } else if(m_TextSeq != null && m_TextSeq.IsPlaying() == true) {
                return;
            }

            // Reset the screen
            m_Text.color = Color.clear;
            m_DigginSprite.color = Color.clear;

            // Get the corresponding sprite
            bool bFound = false;
            // Takes the first texture whose name equals the diggin's m_ID and turns it into a
            // full-size sprite with a centred pivot.
            foreach(Texture2D tex in m_ImageContainer.m_Images) {
                if(tex.name == diggin.m_ID) {
                    bFound = true;
                    m_DigginSprite.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    break;
                }
            }

            if(bFound == false) {
                Debug.LogError("Error finding new diggin sprite " + diggin.m_ID);
            }
        }

        // Rearms the fade-in, which LateUpdate starts 0.25 s from now.
        Delay = 0.0f;
        bStarted = false;
    }

    void OnPauseGame() {
        m_bPaused = true;
    }

    void OnResumeGame() {
        m_bPaused = false;
    }

    /// <summary>
    /// Hides the display and sets the paused flag, so LateUpdate neither advances nor restarts it.
    /// </summary>
    public void OnDeath(string reasonForDeath) {
        m_DigginSprite.color = Color.clear;
        m_Text.color = Color.clear;
        OnPauseGame();
    }

    public void OnWinGame() {
        m_DigginSprite.color = Color.clear;
        m_Text.color = Color.clear;
        OnPauseGame();
    }
}
