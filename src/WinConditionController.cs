/*
 * Checks the inventory each frame against the configured win condition and drives the on-screen
 * clock and item counter. Nothing runs until OnLoadingFinished sets the started flag. After that,
 * Update finds the inventory, item panel and clock text by tag, and retries on later frames while
 * any is missing. Once gold, score or the tracked item count reaches its target within the
 * required game time, every game object gets an OnWinGame message, one time only.
 */
using UnityEngine;
using UnityEngine.UI;


using TMPro;

public class WinConditionController : MonoBehaviour
{
	/// <summary>
	/// kFreePlay has no target; the other modes compare an inventory value with m_TargetGold,
	/// m_TargetPoints or m_ItemsCountNeeded.
	/// </summary>
	public enum Modes {kFreePlay=0,kGoldTarget,kPointTarget,  kItemTarget};
	public Modes m_Mode;
	public int m_TargetGold = 100000;
	public int m_TargetPoints;
	public int m_RequiredTime = 14400;
	public string m_ItemNeeded = "n/a"; // the item to go find
	public int m_ItemsCountNeeded; //how many target items to find
	public bool m_ClockCountsUp = false; //check this to have the game clock start at zero and count up, instead of win condition

	private Inventory m_Inventory=null;
	private bool m_bWinTriggered = false;
	private bool m_bLoseReported = false;
 	private float clockUpdateDelay = 0.5f;
 	private GameObject m_ClockPanel;
 	private TMPro.TextMeshPro m_ClockText;
 	private GameObject m_ItemPanel;
	private bool m_bOkToShowClock = false;
	private bool m_bGameStarted = false;

 	
    /// <summary>
    /// Inventory listener for the needed item: only increases are added to WinItemTracking, so a
    /// count going from 2 to 5 adds 3, and spending items never lowers progress.
    /// </summary>
    private void InventoryFunc(string key, double prev, double curr)
    {
    	double diff = curr - prev;
    	if(m_ItemNeeded == key)
    		if(diff>0)
    	{
    		m_Inventory["WinItemTracking"] = m_Inventory["WinItemTracking"] + diff;
    	}
    }
    
	// Use this for initialization
	void Start ()
	{
   		m_ItemPanel = GameObject.FindGameObjectWithTag ("ItemText");
		if(m_ItemPanel!=null)
		  m_ItemPanel.SetActive(false);    
	}
	
    void OnDestroy()
    {
    	if(m_Mode == Modes.kItemTarget && m_Inventory != null)
    		m_Inventory.RemoveListener(m_ItemNeeded);
    }
    
	// Update is called once per frame
	void Update ()
	{
		if(m_bGameStarted == false)
		  return;
		  
		int requiredTime=m_RequiredTime;
		if(m_Mode != Modes.kItemTarget)
		{
	        if(m_ItemPanel == null)
			{
				m_ItemPanel = GameObject.FindGameObjectWithTag("ItemText");
				if(m_ItemPanel!=null)
				    m_ItemPanel.SetActive(false);
			}
		}
		
		if(m_Inventory==null)
		{
		    GameObject myInventory = GameObject.FindGameObjectWithTag ("Inventory");
		    if( myInventory != null )
			{
			    m_Inventory = myInventory.GetComponent<Inventory>();
			    if(m_Mode == Modes.kItemTarget)
			    {
			        // Registered once, when the inventory is first found; OnDestroy removes it by
			        // the same key.
			        m_Inventory.AddListener(m_ItemNeeded, InventoryFunc);
			    }
			}
			else return;
		}
				
		if(m_Mode == Modes.kGoldTarget )
		{
			if(m_Inventory["digger_gold"] >= m_TargetGold && !m_bWinTriggered && m_Inventory["game_time"] <= m_RequiredTime)
			{
				UnityEngine.Object[] objs = GameObject.FindObjectsOfType(typeof(GameObject));
				foreach (GameObject obj in objs)
				{
				    // DontRequireReceiver lets objects without an OnWinGame method ignore the
				    // message.
				    obj.SendMessage("OnWinGame", SendMessageOptions.DontRequireReceiver);
				}
				// Limits the win broadcast to one frame, even though the condition stays true on
				// later frames.
				m_bWinTriggered = true;
			}
		}
		else if(m_Mode == Modes.kPointTarget )
		{
			if (m_Inventory["digger_score"] >= m_TargetPoints && !m_bWinTriggered && m_Inventory["game_time"] <= m_RequiredTime)
			{
				UnityEngine.Object[] objs = GameObject.FindObjectsOfType(typeof(GameObject));
				foreach (GameObject obj in objs)
				{
				    obj.SendMessage("OnWinGame", SendMessageOptions.DontRequireReceiver);
				}
				m_bWinTriggered = true;
			}	
		}
		else if(m_Mode == Modes.kFreePlay)
		{
			// A zero required time makes the clock branch below clear and hide the clock panel.
			requiredTime = 0;// used for clock display
		}
		else if(m_Mode == Modes.kItemTarget)
		{
	   		// Searched until found in item mode; Start keeps the panel it hid. Progress shows as
	   		// found/needed, e.g. "3/5".
	   		if(m_ItemPanel==null)
	   			m_ItemPanel = GameObject.FindGameObjectWithTag ("ItemText");
			if(m_ItemPanel!=null)
			{
				m_ItemPanel.SetActive(true);
		        TMPro.TextMeshPro tmt = m_ItemPanel.GetComponentInChildren<TMPro.TextMeshPro>();
		        tmt.text = m_Inventory["WinItemTracking"] + "/" + m_ItemsCountNeeded;
			}
			if(m_Inventory["WinItemTracking"] >= m_ItemsCountNeeded && !m_bWinTriggered && m_Inventory["game_time"] <= m_RequiredTime)
			{
				UnityEngine.Object[] objs = GameObject.FindObjectsOfType(typeof(GameObject));
				foreach (GameObject obj in objs)
				{
				    obj.SendMessage("OnWinGame", SendMessageOptions.DontRequireReceiver);
				}
				m_bWinTriggered = true;
			}
		}
		
		if(m_ClockText==null)
		{
		    m_ClockPanel = GameObject.FindGameObjectWithTag ("TimerText");
			// The frame that finds the clock text does not update it; the clock starts on the next
			// frame.
			if(m_ClockPanel!=null)
		        m_ClockText = m_ClockPanel.GetComponentInChildren<TMPro.TextMeshPro>();
		}
		else
		{
			clockUpdateDelay -= Time.deltaTime;

			// Gold mode shows the clock even when the required time is zero or less.
			if(requiredTime > 0 || m_Mode == Modes.kGoldTarget)
			{

				if(m_bOkToShowClock)
				{
						    double sec;
					if(m_ClockCountsUp)
					{
						// Counting up shows elapsed game time and skips the time-over check.
						sec = m_Inventory["game_time"];
					}
					else
					{
						sec = requiredTime - m_Inventory["game_time"];
						// For example, a required time of 14400 and a game time of 14500 give
						// -100, which is clamped to 0.
						sec = Mathf.Max(0,(float)sec);
				    	// m_bLoseReported limits the TimeOver death to a single frame.
				    	if (sec == 0.0f && m_bLoseReported == false)
				    	{
				    		Debug.Log("!!! TimeOver Death !!!");
			          GameObject go = GameObject.FindGameObjectWithTag("GameController");
			          GameController gc = go.GetComponent<GameController>();
			          if(gc != null)
			                gc.TriggerOnDeath("TimeOver");
					    m_bLoseReported = true;
				    	}
					}
				    if(clockUpdateDelay <= 0)
				    {
					    // Limited to one rewrite per half second, while the time-over check above
					    // runs every frame.
					    m_ClockText.text = ClockController.BuildTimeStringFromRaw(sec);
					    
					    clockUpdateDelay = 0.5f;
				    }
				}
				else
				{
					if(m_ClockText.text !=  " ")
						m_ClockText.text = " ";
					m_ClockPanel.SetActive(false);
			    }
			}
			else
			{
				if(m_ClockText.text !=  " ")
					m_ClockText.text = " ";
				m_ClockPanel.SetActive(false);
			}
		}
	}
	
	public Modes GetGameMode()
	{
		return m_Mode;
	}
	
	/// <summary>
	/// Sets both flags that gate Update and the clock display.
	/// </summary>
	void OnLoadingFinished()
	{
	    m_bOkToShowClock = true;
	    m_bGameStarted = true;
	}
}
