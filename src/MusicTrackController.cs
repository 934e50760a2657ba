/*
 * On start, assigns the inspector's surface and underground clips to the matching audio sources
 * under the MainCamera-tagged object, matched by source name. A source keeps its clip when the
 * matching field is empty. An error is logged for any source name it does not know.
 */
using UnityEngine;
using DG.Tweening;

public class MusicTrackController : MonoBehaviour {
	// Can be assigned by the inspector
	public AudioClip SurfaceMusic;
	public AudioClip UndergroundMusic;

	void Start () {
		GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		AudioSource[] sources = mainCamera.GetComponentsInChildren<AudioSource>();

		foreach(AudioSource source in sources) {
			if(source.name == "kMusicSource") {
				if(SurfaceMusic != null) {
					source.clip = SurfaceMusic;
				}
			} else if(source.name == "kUndergroundSource") {
				if(UndergroundMusic != null) {
					source.clip = UndergroundMusic;
				}
			} else if(source.name == "_Main Camera"){
				// This is to be expected
			} else {
				Debug.LogError("Music Source not found! [" + source.name + "]");
			}
		}
	}
}
