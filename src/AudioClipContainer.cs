using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the clips SoundSource2D plays, found by clip name.
/// </summary>
[System.Serializable]
public class AudioClipContainer : MonoBehaviour
{
	public List<AudioClip> m_Clips = new List<AudioClip>();
}
