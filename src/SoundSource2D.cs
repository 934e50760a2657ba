/*
 * Plays named sound effects through one instance that persists across scenes. Clips are looked up
 * by name in the AudioClipContainer, and volume comes from the Inventory's options_sfx_volume
 * entry, clamped to 0–1. The static methods all go through instance, so an awakened instance must
 * exist.
 */
using UnityEngine;

[RequireComponent (typeof(AudioClipContainer))]
public class SoundSource2D : MonoBehaviour
{
	public static SoundSource2D instance = null;

	AudioSource m_AudioSource2D;
	AudioClipContainer m_AudioClips;

	void Awake()
	{
		// The first instance to wake is kept across scene loads. Any later copy destroys its own
		// object and returns before reaching DontDestroyOnLoad.
		if (instance == null)
			instance = this;
		else 
			if (instance != this) {
				Destroy (gameObject);    
				return;
			}
		
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Update takes this object's AudioSource, while internalPlaySound falls back to the
		// MainCamera's AudioSource. Whichever source is set first is kept.
		if (m_AudioSource2D == null) {
			m_AudioSource2D = GetComponent<AudioSource> ();

		} else {
			Inventory inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
			// A stored 1.4 becomes 1, and -0.2 becomes 0.
			float fVolume = Mathf.Max(0f, Mathf.Min(1f, (float)inventory["options_sfx_volume"]));
			m_AudioSource2D.volume = fVolume;
		}
	}

	public static float PlaySound (string audioClip)
	{
		return instance.internalPlaySound (audioClip);
	}

	public static bool CheckSoundID (string audioClip)
	{
		if (instance.m_AudioClips == null) {
			instance.m_AudioClips = instance.GetComponent<AudioClipContainer> ();
		}

		for (int i = 0; i < instance.m_AudioClips.m_Clips.Count; ++i) {
			AudioClip clip = instance.m_AudioClips.m_Clips [i];
			if (clip.name == audioClip) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the played clip's length in seconds. Returns 0 when the source, the container or a
	/// clip of that name is missing. PlayOneShot lets clips overlap.
	/// </summary>
	float internalPlaySound (string audioClip)
	{
		if (m_AudioSource2D == null) {
			GameObject cameraObject = GameObject.FindGameObjectWithTag ("MainCamera");
			m_AudioSource2D = cameraObject.GetComponent<AudioSource> ();
		}
		if (m_AudioClips == null) {
			m_AudioClips = GetComponent<AudioClipContainer> ();
		}

		if (m_AudioSource2D == null || m_AudioClips == null) {
			return 0f;
		}
		
		for (int i = 0; i < m_AudioClips.m_Clips.Count; ++i) {
			AudioClip clip = m_AudioClips.m_Clips [i];
			if (clip.name == audioClip) {
				Inventory inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
				float fVolume = Mathf.Max(0f, Mathf.Min(1f, (float)inventory["options_sfx_volume"]));
				m_AudioSource2D.volume = fVolume;
				m_AudioSource2D.PlayOneShot (clip);

				return clip.length;
			}
		}

		return 0f;
	}
}
