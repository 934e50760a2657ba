/*
 * On a win, submits the elapsed game time to each loaded scene named in a fixed list and keeps the
 * lowest time per scene in the inventory. Start must have found the tagged Inventory before
 * OnWinGame is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LeaderboardController : MonoBehaviour
{
    private Inventory m_Inventory;

    // Use this for initialization
    void Start()
    {
        m_Inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
    }

    public void OnWinGame()
    {
        double t = m_Inventory["game_time"];
        // Checks every loaded scene, so with additive loading more than one listed scene can
        // receive the score.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);

            if (scene.name == "Level_100KChallenge" || scene.name == "Level_RocksAndDiamonds" ||
                scene.name == "Level_Underground" || scene.name == "Level_EmeraldDash" ||
                scene.name == "Level_NewDigger" || scene.name == "Level_Farm" ||
                scene.name == "Level_UndergroundFreePlay" || scene.name == "Level_FarmFreePlay")
            {
                // The time is truncated to a whole number for reporting, so 12.7 is sent as 12.
                SocialController.ReportScore((long)t, scene.name);

                double bestTime = m_Inventory[scene.name + "_LeaderBoard"];
                Debug.Log(bestTime + " time to beat " + scene.name);

                // A stored value of zero or less counts as no record yet, so the first time is
                // stored unconditionally. After that, only a strictly lower time replaces it.
                if (bestTime > 0)
                {
                    if (t < bestTime)
                    {
                        Debug.Log("New " + t + " time to beat " + scene.name);
                        m_Inventory[scene.name + "_LeaderBoard"] = t;
                    }
                }
                else
                {
                    Debug.Log("First " + t + " time to beat " + scene.name);
                    m_Inventory[scene.name + "_LeaderBoard"] = t;
                }
            }
        }
    }
}
