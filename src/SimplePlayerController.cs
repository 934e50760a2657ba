/*
 * Each physics step moves the object straight by the active InControl device's direction, at two
 * units per second for full deflection. It logs whenever that direction points right.
 */
using UnityEngine;

public class SimplePlayerController : MonoBehaviour {
    public SimplePlayerController() {

    }

    private void FixedUpdate() {
        InControl.InputDevice inputs = InControl.InputManager.ActiveDevice;
        if(inputs.Direction.Vector.x > 0) {
            Debug.Log("Move");
        }

        Vector3 pos3D = new Vector3(inputs.Direction.Vector.x, inputs.Direction.Vector.y, 0);

        transform.position += 2.0f * pos3D * Time.deltaTime;
    }
}
