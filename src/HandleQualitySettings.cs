using UnityEngine;

/// <summary>
/// Empty Awake; quality settings are not changed here.
/// </summary>
public class HandleQualitySettings : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
	}
}
