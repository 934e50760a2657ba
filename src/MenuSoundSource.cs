using UnityEngine;

/// <summary>
/// Menu music player that survives scene loads; only the first instance is kept.
/// </summary>
public class MenuSoundSource : MonoBehaviour {
	AudioSource m_MusicSource;		// Cache
	Inventory m_Inventory;

	#region Singleton
	public static MenuSoundSource instance = null;

	private void Awake() { 
		// First we check if there are any other instances conflicting
		if (instance == null) 

			//if that is not the case, we set this as the active instance
			instance = this;

		// If that is the case, we destroy other instances            
		else if (instance != this)        
		{
			// A copy arriving with a later scene removes its whole GameObject; returning skips
			// DontDestroyOnLoad.
			Destroy(this.gameObject);
			return;
		}

		// Here we save our singleton instance
		DontDestroyOnLoad(gameObject);
	}
	#endregion

	// Use this for initialization
	void Start () {

		// Cache
		if (m_MusicSource == null) {
			m_MusicSource = GetComponent<AudioSource>();

			m_Inventory = GameObject.FindGameObjectWithTag ("Inventory").GetComponent<Inventory> ();	
			// Clamped to the 0–1 volume range, so a stored 1.5 plays at 1.
			m_MusicSource.volume = Mathf.Max( 0.0f, Mathf.Min( 1.0f, (float)m_Inventory["options_music_volume"] ) );
		}
	}

	// Update is called once per frame
	void Update () {

		// Cheesy, but serves the purpose
		m_MusicSource.volume = Mathf.Max( 0.0f, Mathf.Min( 1.0f, (float)m_Inventory["options_music_volume"] ) );
	}

	public static void Play() {
		// Play restarts a running clip, so it is skipped while already playing.
		if( instance.m_MusicSource.isPlaying == false) {
			instance.m_MusicSource.Play();
		}
	}

	public static void Pause() {
		instance.m_MusicSource.Pause();
	}
}
