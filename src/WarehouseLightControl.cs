using UnityEngine;

public class WarehouseLightControl : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Orbits the world origin at 60 degrees per second, independent of frame rate.
		transform.RotateAround(Vector3.zero, Vector3.back, 60f * Time.deltaTime);
	}
}
