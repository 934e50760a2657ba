using UnityEngine;

public class SimpleRotation : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // This is a fixed 2 degrees per frame clockwise about its own position, so the speed
        // follows the frame rate.
        transform.RotateAround(transform.position, Vector3.forward, -2f);
	}
}
