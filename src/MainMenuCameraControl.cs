using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.IO;
using DG.Tweening.Core;
using System;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The camera eases between menu panels. Each Node names its neighbours, and arrow presses retarget
/// the camera.
/// </summary>
public class MainMenuCameraControl : MonoBehaviour
{

	public GameObject m_ScoreCard;
	public GameObject m_Options;
	public GameObject m_Warehouse;
 
	public GameObject m_Controls;

	public GameObject m_Story;
	public GameObject m_Farm;
	public GameObject m_UnderGround;

	public GameObject m_Challenges;
	public GameObject m_CH1;
	public GameObject m_CH2;
	public GameObject m_CH3;
	public GameObject m_CH4;

	public GameObject m_PopupNode;

	public GameObject m_FarmFreePlayButton;
	public GameObject m_OasisFreePlayButton;

	bool bMoved = false;
	Node m_Target;
	Vector3 m_TargetPosition;
	bool bNotRead;

	// Everybody loves drag camera.
	public float panSpeed = 0.005f;

	//chck for save file
    string m_SavedLevelName = string.Empty;
    string m_SelectedLevelName = string.Empty;

    /// <summary>
    /// A null neighbour makes that arrow do nothing. levelName must equal the m_LevelName in
    /// save.json for Continue to be offered.
    /// </summary>
    public class Node
	{
		public GameObject self;
		public GameObject up;
		public GameObject down;
		public GameObject left;
		public GameObject right;
		public string levelName;

    public Node(GameObject _self, GameObject _up, GameObject _down, GameObject _left, GameObject _right, string _levelName = null)
		{
			self = _self;
			up = _up;
			down = _down;
			left = _left;
			right = _right;
			levelName = _levelName;
		}
	}

	Dictionary<GameObject, Node> m_Nodes = new Dictionary<GameObject, Node>();

	void Start()
    {
		// Register the nodes with a Dictionary
		m_Nodes.Add(m_ScoreCard, new Node(m_ScoreCard, null, m_Story, null, null));
		// Every neighbour used below must also be a key here, or an arrow press throws
		// KeyNotFoundException. Dictionary.Add throws if two fields hold the same object.
		m_Nodes.Add(m_Options, new Node(m_Options, null, null, null, m_Warehouse, "Options"));
		m_Nodes.Add(m_Warehouse, new Node(m_Warehouse, null, null, m_Options, m_Story, "Warehouse"));
		m_Nodes.Add(m_Story, new Node(m_Story, m_ScoreCard, m_Farm, m_Warehouse, m_Challenges));
		m_Nodes.Add(m_Challenges, new Node(m_Challenges, null, m_CH1, m_Story, null));
		m_Nodes.Add(m_Farm, new Node(m_Farm, m_Story, m_UnderGround, null, m_Challenges, "Level_Farm"));
		m_Nodes.Add(m_UnderGround, new Node(m_UnderGround, m_Farm, null, null, m_Challenges, "Level_Underground"));
		m_Nodes.Add(m_CH1, new Node(m_CH1, m_Challenges, m_CH2, m_Story, null, "Level_EmeraldDash"));
		m_Nodes.Add(m_CH2, new Node(m_CH2, m_CH1, m_CH3, m_Story, null, "Level_RocksAndDiamonds"));
		m_Nodes.Add(m_CH3, new Node(m_CH3, m_CH2, m_CH4, m_Story, null, "Level_100KChallenge"));
		m_Nodes.Add(m_CH4, new Node(m_CH4, m_CH3, null, m_Story, null, "Level_NewDigger"));
		m_Nodes.Add(m_PopupNode, new Node(m_PopupNode, null, null, null, null));
		m_Nodes.Add(m_Controls, new Node(m_Controls, null, null, m_Story, null));
		// The menu always opens on the Story panel.
		m_Target = m_Nodes[m_Story];
		m_TargetPosition = m_Target.self.transform.position;

		// Because we are a new Scene, it will appear black immediately...try to lighten to reveal scene
		CameraFadeIn (() => {

		});

        string saveFile = Application.persistentDataPath + "/save.json";

        // m_SavedLevelName is set only when the saved name matches a node's levelName. Otherwise
        // it stays empty and OnSelect loads the level directly.
        if (File.Exists(saveFile))
        {
            StreamReader sr = File.OpenText(saveFile);

            string sJSON = string.Empty;

            sJSON = sr.ReadToEnd();
            sr.Close();
            saveData data = Newtonsoft.Json.JsonConvert.DeserializeObject<saveData>(sJSON);

            if (data != null)
            {
                var savedName = data.m_LevelName;

                foreach (var key in m_Nodes)
                {
                    if (key.Value.levelName == savedName)
                    {
                        // FOUND?
                        Debug.Log("!!!! SAVE FOUND !!!!");
                        m_SavedLevelName = savedName;
                    }
                }
            }
        }
        else
        {
            m_SavedLevelName = string.Empty;
        }


		// Relies on the persistent Inventory object carrying the "Inventory" tag.
		Inventory inv = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

		m_FarmFreePlayButton.SetActive(false);
		m_OasisFreePlayButton.SetActive(false);

		// Each button is shown only while its key reads 0. In that state its press handler below
		// plays the lock shake.
		if (inv["Level_Farm"] <= 0) {
			m_FarmFreePlayButton.SetActive(true);
		}

		if (inv["Level_Underground"] <= 0) {
			m_OasisFreePlayButton.SetActive(true);
		}

		MenuSoundSource.Play ();
    }

    void Update()
    {

		// Slowly pan camera to the actual target position
		this.transform.position = Vector3.Lerp (this.transform.position, m_TargetPosition, 5.00f * Time.deltaTime);

		// Because we are doing a lerp with position, make sure to keep Z = -10
		this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, -10);



		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit ();
		}
    }

	public void UpPressed () {
		if (m_Target.up != null) {
			// Play swoosh sound
			SoundSource2D.PlaySound("Button_Light");

			// Pass through the Dictionary and get the next target node.
			m_Target = m_Nodes [m_Target.up];

			// Update the target position for easy math on the next frame
			m_TargetPosition = m_Target.self.transform.position;
		}
	}

	public void DownPressed () {
		if (m_Target.down != null) {
			// Play swoosh sound
			SoundSource2D.PlaySound("Button_Light");

			// Pass through the Dictionary and get the next target node.
			m_Target = m_Nodes [m_Target.down];

			// Update the target position for easy math on the next frame
			m_TargetPosition = m_Target.self.transform.position;

		}
	}

	public void LeftPressed () {
		if (m_Target.left != null) {
			// Play swoosh sound
			SoundSource2D.PlaySound("Button_Light");

			// Pass through the Dictionary and get the next target node.
			m_Target = m_Nodes [m_Target.left];

			// Update the target position for easy math on the next frame
			m_TargetPosition = m_Target.self.transform.position;

		}
	}

	public void RightPressed () {
		if (m_Target.right != null) {
			// Play swoosh sound
			SoundSource2D.PlaySound("Button_Light");

			// Pass through the Dictionary and get the next target node.
			m_Target = m_Nodes [m_Target.right];

			// Update the target position for easy math on the next frame
			m_TargetPosition = m_Target.self.transform.position;

		}
	}

  

    public void OnOptionsPressed () {
		// Play big punch sound
		SoundSource2D.PlaySound("Button_Light");

		CameraFadeOut (() => {
			LoadingController.BeginLoad("Options");
		});
	}

	public void OnControlsPressed()
	{
		if (m_PopupNode != null) {
			SoundSource2D.PlaySound ("Button_Light");
			// Jumps straight to Controls. From there only left leads back, to Story.
			m_Target = m_Nodes [m_Controls];

			m_TargetPosition = m_Target.self.transform.position;
		}
	}


    /// <summary>
    /// activated by scalled the level buttons
    /// </summary>
    /// <param name="levelName"></param>
	public void OnSelect(string levelName) {

        // With a save, any level except Warehouse opens the continue/new-game popup. The choice is
        // kept for OnConfirmNewGame.
        if(m_SavedLevelName.Length >0 && levelName != "Warehouse")
        {
			// Play big punch sound
			SoundSource2D.PlaySound("Button_Light");
			m_SelectedLevelName = levelName;
            m_Target = m_Nodes[m_PopupNode];
            m_TargetPosition = m_Target.self.transform.position;
			// We always want to give instant feedback when a button is pressed.  This little code phrase forces
			// the camera to jump to the desired position almost immediately, bypassing any logic like the generic
			// camera controller does...
			this.transform.position = m_TargetPosition;
        }
        else
        {
			// Play big punch sound
			SoundSource2D.PlaySound("Button_Heavy");

			CameraFadeOut (() => {
				LoadingController.BeginLoad(levelName);			
			});
        }
	}

	public void OnSelectFreeFarm (string levelName) {
		
		Inventory inv = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

		// The level counts as unlocked once its key holds at least 1.
		if (inv["Level_Farm"] >= 1) {
			OnSelect (levelName);
		} else {
			// Duration 0.25 s, strength 1, vibrato 10, randomness 90.
			m_FarmFreePlayButton.transform.DOShakeScale (0.25f, 1.00f, 10, 90.00f);
			SoundSource2D.PlaySound ("Lock");
		}
	}

	public void OnSelectFreeOasis (string levelName) {
		
		Inventory inv = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

		if (inv["Level_Underground"] >= 1) {
			OnSelect (levelName);
		} else {
			m_OasisFreePlayButton.transform.DOShakeScale (0.25f, 1.00f, 10, 90.00f);
			SoundSource2D.PlaySound ("Lock");
		}

	}

    public void OnConfirmNewGame()
    {
        string saveFile = Application.persistentDataPath + "/save.json";

        // The save and cargo files are removed before loading so the level starts fresh.
        // File.Delete does nothing when a file is absent.
        File.Delete(saveFile);

        saveFile = Application.persistentDataPath + "/cargo.json";

        File.Delete(saveFile);

		// Play big punch sound
		SoundSource2D.PlaySound("Button_Heavy");
		MenuSoundSource.Pause ();
		CameraFadeOut (() => {
			LoadingController.BeginLoad(m_SelectedLevelName);
		});
		
    }

    public void OnConfirmContinue()
    {
		// Play big punch sound
		SoundSource2D.PlaySound("Button_Heavy");
		CameraFadeOut (() => {
			LoadingController.BeginLoad(m_SavedLevelName);			
		});
    }


    void OnDrawGizmos()
	{
		if (m_Nodes != null && m_Nodes.Count > 0 && m_Target != null)
			DrawLinks (m_Target.self);
	}

	private void DrawLinks(GameObject gc)
	{
		// Throws if gc was never registered in m_Nodes.
		Node n = m_Nodes [gc];
		Vector3 pos = n.self.transform.position;

		if (n.up != null) {
			Gizmos.color = Color.red;
			Gizmos.DrawLine (pos, m_Nodes[n.up].self.transform.position);
		}

		if (n.down != null) {
			Gizmos.color = Color.blue;
			Gizmos.DrawLine (pos, m_Nodes[n.down].self.transform.position);
		}

		if (n.left != null) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine (pos, m_Nodes[n.left].self.transform.position);
		}
			
		if (n.right != null) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine (pos, m_Nodes[n.right].self.transform.position);
		}
	}

	// This region is used to fade out the screen back to black/clear in-between scenes.
	// CameraFadeIn, because our scene starts out black, is a tad bit more complicated, since
	// we need to be sure the systems are iniailized prior to starting the coroutinre to fade in.
	#region CameraFader

	private event Action Finished;
	public Color currentColor = Color.black;
	public Color targetColor = Color.clear;

	public static Texture2D WhiteTexture
	{
		get
		{
			// Created once as a 1x1 white pixel and cached on CameraController, so every caller
			// shares it.
			if (CameraController.whiteTexture == null)
			{
				CameraController.whiteTexture = new Texture2D(1, 1);
				CameraController.whiteTexture.SetPixel(0, 0, Color.white);
				CameraController.whiteTexture.Apply();
			}

			return CameraController.whiteTexture;
		}
	}

	public static Texture2D whiteTexture; // Multiply this by a Color to get solid fade effect

	// Call this fuction for a fade to clear
	public void CameraFadeIn(Action callback)
	{
		targetColor = Color.clear;
        // This replaces any pending callback. A fade started before the last one ends drops its
        // callback, while both coroutines chase the newest targetColor.
        Finished = callback;
        StartCoroutine(Fade());
	}

	// Call this fuction for a fade to black
	public void CameraFadeOut(Action callback)
	{
		targetColor = Color.black;
		Finished = callback;
		StartCoroutine(Fade());
	}

	IEnumerator Fade()
	{
		while (currentColor != targetColor)
		{
			// 8*deltaTime is about 0.13 at 60 fps. Unity's Color equality is approximate, so this
			// asymptotic lerp still ends.
			currentColor = Color.Lerp(currentColor, targetColor, 8.0f * Time.deltaTime);
            yield return null;
		}

		// We reached our goal, and said this function was yielding and not going to give up anyway, so
		// lets just do something and be done, aka..."Finished".
		if (Finished != null)
		{
			Finished();
		}
	}

	public void OnGUI()
	{
		// A fully clear overlay skips drawing. Otherwise a full-screen quad tinted by currentColor
		// covers the menu.
		if (currentColor.a == 0.0f)
			return;

		// GUI.color is restored afterwards so later OnGUI drawing is not tinted.
		Color oldColor = GUI.color;
		GUI.color = currentColor;
		GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), CameraController.WhiteTexture);
		GUI.color = oldColor;
	}

	#endregion
}
