/*
 * Keeps two running clocks in the player's Inventory: a total time that advances every frame once
 * an Inventory is found, and a game time that advances only while not paused. Update adds the
 * frame's delta to each, then caches days, hours, minutes, seconds and a formatted string. The
 * static methods read, set, reset or pause the shared game time.
 */
using UnityEngine;

public class ClockController : MonoBehaviour
{
	public static ClockController instance; // singleton 
	/// <summary>
	/// Starts true, so game time stays still until something unpauses it, such as OnLoadingFinished
	/// outside the main menu.
	/// </summary>
	private static bool pauseGameTime = true; // flag for if game time is paused (we pause on main menu and after winning)
	private static Inventory m_Inventory;
	public Vector4 t;
	public double gameTime; 
	public double allGameTime; 

	private static double allTime;
	private static double gameTimeSeconds;

	public string timeString = "empty";

	void Awake()
	{
		// make sure only one instance of the object exists
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
		// save the game data across scenes
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// The Inventory is looked up each frame until it is found; until then nothing advances,
		// and the static accessors that use it have no Inventory.
		if (!m_Inventory)
		{
			GameObject playerInventoryObj = GameObject.FindGameObjectWithTag("Inventory");
			m_Inventory = playerInventoryObj != null ? playerInventoryObj.GetComponent<Inventory>() : null;
			if (m_Inventory == null)
			{
				return;
			}
		}

		double start_time = m_Inventory["start_time_ticks"];
		start_time = start_time + Time.deltaTime;
		allTime = start_time;
		m_Inventory["start_time_ticks"] = start_time;

		gameTimeSeconds = m_Inventory["game_time"];
		if (!pauseGameTime)
		{
			gameTimeSeconds = gameTimeSeconds + Time.deltaTime;
			m_Inventory["game_time"] = gameTimeSeconds;
		}
		// t holds days, total hours (not wrapped at 24), minutes and seconds; 90061 seconds gives
		// 1, 25, 1, 1.
		t.x = (int)(gameTimeSeconds/ 86400);
		t.y = (int)Mathf.Floor ((float)gameTimeSeconds / 3600);
		t.z = ((int)Mathf.Floor ((float)gameTimeSeconds / 60) % 60);
		t.w = ((int)Mathf.Floor ((float)gameTimeSeconds ) % 60);
		gameTime = gameTimeSeconds;
		allGameTime = allTime;
		timeString = GetTimeString ();

	}

	public static void ResetGameTime()
	{
		m_Inventory["game_time"] = 0;
	}

	public static double GetRawGameTime()
	{
		return m_Inventory["game_time"];
	}

	public static void SetRawGameTime(double time)
	{
		m_Inventory["game_time"] = time;
	}

	public static string GetTimeString()
	{
		return BuildTimeStringFromRaw (gameTimeSeconds);
	}

	/// <summary>
	/// Hours are not wrapped, so 3725 seconds gives 01:02:05; each part below 10 gets a leading
	/// zero.
	/// </summary>
	public static string BuildTimeStringFromRaw(double totalSeconds)
	{
		int hours = (int)Mathf.Floor((float)totalSeconds / 3600);
		int minutes = ((int)Mathf.Floor((float)totalSeconds / 60) % 60);
		int seconds = ((int)Mathf.Floor((float)totalSeconds) % 60);
		string hrsStr = (hours < 10) ? "0" + hours.ToString() : hours.ToString();
		string minStr = (minutes < 10) ? "0" + minutes.ToString() : minutes.ToString();
		string secStr = (seconds < 10) ? "0" + seconds.ToString() : seconds.ToString();
		string str_time = hrsStr + ":" + minStr + ":" + secStr;
		return str_time;
	}

	public void OnLoadingFinished()
	{
		// Game time starts unless a scene named MainMenuV2 is among the loaded scenes.
		bool bStartGameTime = true;
		UnityEngine.SceneManagement.Scene[] scenes = UnityEngine.SceneManagement.SceneManager.GetAllScenes();
		for (int i = 0; i < scenes.Length; i++)
		{
			if (scenes[i].name == "MainMenuV2")
			{
				bStartGameTime = false;
			}
		}
		if (bStartGameTime)
		{
			StartGameTime();
		}
	}


	public static void StartGameTime()
	{
		pauseGameTime = false;
	}

	public static void PauseGameTime()
	{
		pauseGameTime = true;
	}

	private void OnPauseGame()
	{
		pauseGameTime = true;
	}

	private void OnResumeGame()
	{
		pauseGameTime = false;
	}

	/// <summary>
	/// Death and winning both pause game time, while the total clock keeps running.
	/// </summary>
	public void OnDeath(string reasonForDeath)
	{
		OnPauseGame();
	}

	public void OnWinGame()
	{
		OnPauseGame();
	}

}
