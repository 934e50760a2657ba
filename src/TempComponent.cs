/*
 * Each frame while unpaused, writes the depth (negative y, floored at 0) and updates
 * "digger_temp". The temperature is held at the depth-based equilibrium, rises 1 per second above
 * it while drilling, and is capped by the temp upgrade. Above 75% of the cap it shows smoke, a
 * warning and a one-time tutorial message; at the cap it drains hull and, when the hull reaches 0,
 * triggers a "Temp" death. Drill messages set the drilling flag, and the pause, death and win
 * handlers stop updates.
 */
using UnityEngine;

public class TempComponent : MonoBehaviour {

	/// <summary>
	/// Set by OnPauseGame, OnDeath and OnWinGame; only OnResumeGame clears it.
	/// </summary>
	bool m_bPaused;

    Inventory m_Inventory;
    /// <summary>
    /// Reloaded from the inventory every frame, so writes to "digger_temp" elsewhere, such as
    /// OnRevive, take effect.
    /// </summary>
    float m_CurrentTemp;
    public ParticleSystem SmokeEffect;

	float m_DrillTemp;

	bool m_bDrilling;

	/// <summary>
	/// Hull points lost per second at maximum temperature; with 100 hull that is 8 s.
	/// </summary>
	public float m_OverHeatDamageSpeed = 12.5f;

	// Use this for initialization
	void Start () {
        GameObject inventory 	= GameObject.FindGameObjectWithTag("Inventory");
		m_Inventory 			= inventory.GetComponentInParent<Inventory>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_bPaused == true)
			return;

		//Handle depth
		Vector2 pos = transform.position;
		// Y points up, so depth is positive below y = 0.
		float newDepth = -pos.y;
		m_Inventory["digger_depth"] = (newDepth < 0) ? 0 : newDepth;

		//Handle temp

		//Compute new temp
		float equilibriumTemp = ((-pos.y) < 0) ? 0 : (-pos.y);
		m_CurrentTemp = (float)m_Inventory["digger_temp"];
		if(m_bDrilling){
			m_CurrentTemp += 1 * Time.deltaTime;
		}
		// Example at y = -30 with no drilling: the value is raised to 30 and then lowered by
		// deltaTime to 29.98, so it hovers just under the depth. While drilling it climbs 1 per
		// second above the depth.
		if(m_CurrentTemp < equilibriumTemp)
			m_CurrentTemp = equilibriumTemp;

		if(!m_bDrilling){
			m_CurrentTemp -= 1 * Time.deltaTime;
		}
		// The upper bound is the upgrade value truncated to an int, while the ratio below uses the
		// untruncated float.
		m_CurrentTemp = Mathf.Min(Mathf.Max(m_CurrentTemp, 0), (int)DiggerUpgrades.GetUpgradeValueByItem("digger_temp_upgrade"));
		float maxTemp = DiggerUpgrades.GetUpgradeValueByItem("digger_temp_upgrade");

		m_Inventory["digger_temp"] = m_CurrentTemp;

		if((m_CurrentTemp/maxTemp) > 0.75f)
		{
			//Start Overheat particle effect for player
			if(!SmokeEffect.isPlaying)
			{
				SmokeEffect.Play(true);
                GameObject playerChar = GameObject.FindGameObjectWithTag("Player");
                Vector3 v = playerChar.transform.position;
                GameObject warningText = TrashMan.spawn("WarningText", v + new Vector3(0,0.5f,0), Quaternion.identity);
                FlairTextEffect warningTextFlair = warningText.GetComponent<FlairTextEffect>();
                warningTextFlair.SetDataString(LocalizationData.Localize("Temp Warning!"));
                TrashMan.despawnAfterDelay(warningText, 5.0f);
			}

            //check first time to pop up temp tutorial warning
            if(m_Inventory["show_temp_tutorial"] <= 0.0f)
            {
                Object[] objs = FindObjectsOfType( typeof(GameObject) );
                foreach( GameObject go in objs ) 
				go.SendMessage( "OnTutorialTemp", SendMessageOptions.DontRequireReceiver );
                m_Inventory["show_temp_tutorial"] = 1.0f;
            }
		}
		else
		{
			SmokeEffect.Stop(true);
		}

		//Damange System
		if(m_CurrentTemp >= (int)maxTemp)
		{
			//Take damage from heat exposure
			float hull = (float)m_Inventory["digger_hull"];
			// Once the hull is at 0, further frames skip, so the death call happens only once.
			if(hull <= 0)
				return;

			hull -= m_OverHeatDamageSpeed * Time.deltaTime;
			m_Inventory["digger_hull"] = hull;
			if(hull <= 0)
			{
				Debug.Log("!!! OverHeat Death !!!");
			    GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			    GameController gameControllerComponent = gameController.GetComponent<GameController>();
                if(gameControllerComponent)
                {
			        gameControllerComponent.TriggerOnDeath("Temp");
                }
			}
		}
	}

	public void Message_StartDig() // All drill bits send a message to here everytime they start hitting dirt.
	{
		m_bDrilling = true;
	}

	public void Message_EndDig() // Same as start dig, but ends it
	{
		m_bDrilling = false;
	}

	public void OnRevive()
	{
		// Only the temperature is reset here; the pause flag set on death stays until
		// OnResumeGame.
		m_Inventory["digger_temp"] = 0;
		m_DrillTemp = 0;
	}

	void OnPauseGame()
	{
		m_bPaused = true;
	}

	void OnResumeGame()
	{
		m_bPaused = false;
	}

	public void OnDeath(string reasonForDeath)
	{
		// Death and winning both just pause temperature updates.
		OnPauseGame();
	}

	public void OnWinGame()
	{
		OnPauseGame();
	}
}
