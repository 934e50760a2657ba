/*
 * Handles the pause menu's two buttons. Both play a click and send OnResumeGame to every active
 * GameObject, which clears the paused flag in receivers such as the diggin flair. Exit also saves
 * the inventory, the block controller under the PlayField-tagged object and the Player's cargo
 * before loading the main menu. A failed block save is only logged and does not stop the exit.
 */
using UnityEngine;

public class PauseController : MonoBehaviour {
    public PauseController() {
        
    }

    private void Awake() {

    }

	// Use this for initialization
	void Start() {
	
	}

    public void OnExitPressed() {
        Inventory.SaveInventory();

		SoundSource2D.PlaySound("Button_Light");

        // Resume the game (well all the objects)
        Object[] gameObjects = Object.FindObjectsOfType(typeof(GameObject));
        foreach(GameObject go in gameObjects) {
            go.SendMessage("OnResumeGame", SendMessageOptions.DontRequireReceiver);
        }

        // Save the blocks one last time
        GameObject playField = GameObject.FindGameObjectWithTag("PlayField");
        BlockController blockController = playField.GetComponentInChildren<BlockController>();

        if(!blockController.SaveProgress()) {
            Debug.LogError("** Error Saving Progress!");
        }

        // And the digger's cargo, as the blocks
        GameObject.FindGameObjectWithTag("Player").GetComponent<CargoComponent>().SaveProgress();

        LoadingController.BeginLoad("MainMenuV2");
    }

    public void OnResumePressed() {
		SoundSource2D.PlaySound("Button_Light");

        Object[] gameObjects = Object.FindObjectsOfType(typeof(GameObject));
        foreach(GameObject go in gameObjects) {
            go.SendMessage("OnResumeGame", SendMessageOptions.DontRequireReceiver);
        }
    }
}
