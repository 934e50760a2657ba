using UnityEngine;

public class MusicSoundSource : MonoBehaviour {
    private AudioSource m_MusicSource;
    private Inventory m_Inventory;

	public bool m_StartAtDepth;
    public bool m_UseDepth				= true;
    public float m_SoundDepth			= 5.0f;

	/// <summary>
	/// Paused at start so nothing is heard until OnLoadingFinished starts playback.
	/// </summary>
	void Start () {
        m_MusicSource = GetComponent<AudioSource>();
        m_MusicSource.Pause();
	}
    
	public void OnLoadingFinished() {
		// Start playing at the end of loading, this is so we don't hear the song beginning loading, then
		// cutting to the middle of the song when the game has loaded
		m_Inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
		// Clamped to 0..1 because the stored option is used directly as the AudioSource volume.
		m_MusicSource.volume = Mathf.Max(0.0f, Mathf.Min(1.0f, (float)m_Inventory["options_music_volume"]));

		if(m_MusicSource.clip != null) {
			m_MusicSource.Play();
		}
	}

	// Update is called once per frame
	void Update () {
		// m_Inventory is only set in OnLoadingFinished, so nothing is adjusted before loading
		// ends.
		if(m_Inventory != null && m_MusicSource.isPlaying == true) {
            float fPerc = 1.0f;

            if(m_UseDepth == true) {        
			    float fPlayerDepth = (float)m_Inventory["digger_depth"];

			    if(m_StartAtDepth == false) {
				    // The music can only become quiter, so if the current depth is higher, change the value to be equal
                    if(fPlayerDepth > m_SoundDepth) { 
					    fPlayerDepth = m_SoundDepth; 
				    }
			    } else {
                    // The music can only become louder, so if the current depth is lower, change the value to be equal
                    if(fPlayerDepth < m_SoundDepth) {
					    fPlayerDepth = m_SoundDepth;
				    }
			    }
			
                // Depth is clamped to m_SoundDepth first, so the ratio never passes 1. With
                // m_SoundDepth 5 and depth 2, fPerc is 1 - 0.4 = 0.6.
                fPerc = 1.0f - (fPlayerDepth / m_SoundDepth);
                // Abs keeps the value non-negative if m_SoundDepth is negative, so depth and sound
                // depth share a sign.
                fPerc = Mathf.Abs(fPerc);
            }

			// The music option acts as a ceiling: the depth fade can lower the volume but never
			// raise it above the player's setting.
			m_MusicSource.volume = Mathf.Max(0.0f, Mathf.Min(fPerc, (float)m_Inventory["options_music_volume"]));
		}
	}
}
