using UnityEngine;
using ZennoLor;
using InControl;
/// <summary>
/// Maps the fourth action button to the game controller's click handler.
/// </summary>
public class InGameUIController : MonoBehaviour {
    // Use this for initialization
    void Start () {
        Debug.Log("InGameUIController Started");
    }
	
	// Update is called once per frame
	void Update () {
        // Get the active device.
        var inputDevice = InputManager.ActiveDevice;

        // If the fourth action button has been pressed, then...
        if (inputDevice.Action4.WasPressed)
        {
            // Looks up the tagged controller on every press; throws if no object has the tag or it
            // lacks GameController.
            GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().OnClick(0);
        }
    }
}
