/*
 * Loads the named scene, falling back to "Main" when the name is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectController : MonoBehaviour
{
	public void StartGame(string levelName)
	{
        if (levelName.Length > 0)
        {
            SceneManager.LoadScene(levelName);
        }
        else
        {
            SceneManager.LoadScene("Main");

        }
	}
}
