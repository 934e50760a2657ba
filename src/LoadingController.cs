/*
 * Persists a single loader across scene changes and also provides a full-screen colour fade.
 * BeginLoad records the target scene and opens the loading-screen scene. LoadLevelWithLoadScreen
 * then loads the recorded scene asynchronously and tells every GameObject when it finishes.
 * Because the scene name and progress are static, BeginLoad has to run before the coroutine
 * starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingController : MonoBehaviour
{
    #region FIELDS STATIC
    public static LoadingController instance = null;
    private static string m_SceneToLoad = string.Empty;
    private static int m_LoadProgressPercent = 0;
    #endregion

    private event System.Action Finished;

    #region UNITY CALLBACKS

    /// <summary>
    /// Keeps the first instance and destroys any later copy, so only one loader and its fade state
    /// survive scene loads.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    #endregion

    #region METHODS

    public static Texture2D whiteTexture;
    public static Texture2D WhiteTexture
    {
        get
        {
            // Builds a 1x1 white texture on first use and stores it in
            // CameraController.whiteTexture, so later calls reuse it.
            if (CameraController.whiteTexture == null)
            {
                CameraController.whiteTexture = new Texture2D(1, 1);
                CameraController.whiteTexture.SetPixel(0, 0, Color.white);
                CameraController.whiteTexture.Apply();
            }

            return CameraController.whiteTexture;
        }
    }

    public static void BeginLoad(string sceneName)
    {
        m_SceneToLoad = sceneName;
        Application.LoadLevel("LoadingScreenV2");
    }

    public static void LoadLevelWithLoadScreen()
    {
        // Uses the static instance, so Awake must already have run in some loaded scene.
        instance.StartCoroutine("DisplayLoadingScreen");
    }

    IEnumerator DisplayLoadingScreen()
    {
        AsyncOperation async = Application.LoadLevelAsync(m_SceneToLoad);

        GameObject invgo = GameObject.FindGameObjectWithTag("Inventory");
        Inventory inv = invgo.GetComponent<Inventory>();
        // Resets current_level to 0 before the load completes. This throws if no object tagged
        // Inventory exists.
        inv["current_level"] = 0;

        while (!async.isDone)
        {
            // Converts the progress to a whole percentage, so 0.45 becomes 45.
            m_LoadProgressPercent = (int)(async.progress * 100);
            yield return null;
        }
        Debug.Log("Scene " + m_SceneToLoad + " Loaded");
        m_SceneToLoad = string.Empty;

        // Waits one more frame after the load before broadcasting, then sends OnLoadingFinished to
        // every GameObject. Objects without a handler are ignored.
        yield return null;
        foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
            go.SendMessage("OnLoadingFinished", SendMessageOptions.DontRequireReceiver);

    }

    #endregion

    #region Camera Fader

    public UnityEngine.Color currentColor = UnityEngine.Color.clear;
    public UnityEngine.Color targetColor = UnityEngine.Color.clear;

    /// <summary>
    /// Camera fader In.
    /// </summary>
    public void CameraFadeIn(System.Action callback)
    {
        targetColor = UnityEngine.Color.clear;
        // Replaces any callback still pending from an earlier fade, and stops that fade.
        Finished = callback;
        StopCoroutine("Fade");
        StartCoroutine("Fade");
    }
    /// <summary>
    /// Camera fader Out.
    /// </summary>
    public void CameraFadeOut(System.Action callback)
    {
        targetColor = UnityEngine.Color.black;
        Finished = callback;
        StopCoroutine("Fade");
        StartCoroutine("Fade");
    }

    /// <summary>
    /// Each frame moves the colour 8 times deltaTime of the remaining distance, about 0.13 at 60
    /// fps, so the fade eases out. Finished runs once the colour matches the target.
    /// </summary>
    IEnumerator Fade()
    {
        while (currentColor != targetColor)
        {
            currentColor = UnityEngine.Color.Lerp(currentColor, targetColor, 8 * Time.deltaTime);
            yield return null;
        }

        if (Finished != null)
        {
            Finished();
        }
    }

    public void OnGUI()
    {
        // Draws nothing while fully transparent. GUI.color is restored afterwards so other OnGUI
        // drawing isn't tinted.
        if (currentColor.a == 0) return;

        Color oldColor = UnityEngine.GUI.color;
        UnityEngine.GUI.color = currentColor;
        UnityEngine.GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), CameraController.WhiteTexture);
        UnityEngine.GUI.color = oldColor;
    }

    #endregion
}
