/*
 * Burns fuel every frame while the digger is below ground, at 1/efficiency per second, with the
 * efficiency chosen by the animator state (driving, flying, or digging); idle and falling burn
 * nothing. The amount burned is added to total and per-round counters. Below 25% of the
 * fuel-upgrade capacity, a one-time tutorial message is sent, and a "Fuel Low!" warning appears on
 * the frame that crosses 25%. Fuel is clamped at zero and stored, and the frame it first reaches
 * zero triggers a "Fuel" death on the GameController.
 */
using UnityEngine;

public class FuelComponent : MonoBehaviour 
{
    /// <summary>
    /// The layer-0 state and the Digging/DiggingDown bools of this Animator, found on this object
    /// or a parent, choose the burn rate.
    /// </summary>
    Animator    anim;
	Inventory   m_Inventory;
	
	// Use this for initialization
	void Awake () 
	{
        anim        = gameObject.GetComponentInParent<Animator>();
		GameObject inventory 		= GameObject.FindGameObjectWithTag("Inventory");
		m_Inventory = inventory.GetComponentInParent<Inventory>();
	}
	
	// Update is called once per frame
	void Update () 
	{
        ConsumeFuel();
	}
	
	/*
	 * Monitors and updates all fuel pickups in level
	 */
	void ConsumeFuel()
	{
        // TempComponent writes "digger_depth" from the height and clamps it at 0, so at or above
        // ground level no fuel burns.
        if(m_Inventory["digger_depth"] <= 0)
        {
            return;
        }

        AnimatorStateInfo currentBaseState  = anim.GetCurrentAnimatorStateInfo(0);
        bool isDigging                      = anim.GetBool("Digging");
        bool isDiggingDown                  = anim.GetBool("DiggingDown");
            
		double fuel     = m_Inventory["digger_fuel"];
        double prevFuel = fuel;

		// The states are tested before the digging bools, so Idle or Fall burns nothing even if a
		// digging bool is set.
		if(currentBaseState.IsName("Base.Idle") || currentBaseState.IsName("Base.Fall"))
		{
		}
        else if(currentBaseState.IsName("Base.Drive") || currentBaseState.IsName("Base.Turn_L2R") || currentBaseState.IsName("Base.Turn_R2L"))
		{
			double driveEfficiency = m_Inventory["digger_drive_efficiency"];
			if(driveEfficiency > 0)
			{
				// Example: an efficiency of 4 and a deltaTime of 0.02 burn 0.005 this frame, or
				// 0.25 per second. An efficiency of 0 or less burns nothing.
				fuel -= (1 / driveEfficiency) * Time.deltaTime;
			}
		}
        else if(currentBaseState.IsName("Base.Fly") || currentBaseState.IsName("Base.FlyTurn_L2R") || currentBaseState.IsName("Base.FlyTurn_R2L"))
        {
            double thrustEfficiency = m_Inventory["digger_thrust_efficiency"];
			if(thrustEfficiency > 0)
			{
				fuel -= (1 / thrustEfficiency) * Time.deltaTime;
			}
        }
        else if(isDigging || isDiggingDown)
        {
            double digEfficiency = m_Inventory["digger_dig_efficiency"];
			if(digEfficiency > 0)
			{
				fuel -= (1 / digEfficiency) * Time.deltaTime;
			}
        }

        double fuelUsed = prevFuel - fuel;
        // Both counters are updated every frame, even when fuelUsed is 0.
        m_Inventory["total_fuel_used"] = m_Inventory["total_fuel_used"] + fuelUsed;
        m_Inventory["round_fuel_used"] = m_Inventory["round_fuel_used"] + fuelUsed;

        //Warning if running out of fuel!
        float upgradeValue = DiggerUpgrades.GetUpgradeValueByItem("digger_fuel_upgrade");
        // This is relative to the upgraded capacity: a capacity of 100 and 24 fuel give 0.24.
        float pct = (float)fuel / upgradeValue;
        float pctPrev = (float)prevFuel / upgradeValue;
        if(pct < 0.25f)
        {
            //check first time to pop up low fuel tutorial warning
            if(m_Inventory["show_fuel_tutorial"] <= 0.0f)
            {
                Object[] objs = FindObjectsOfType( typeof(GameObject) );
                foreach( GameObject go in objs ) 
				go.SendMessage( "OnTutorialFuel", SendMessageOptions.DontRequireReceiver );
                m_Inventory["show_fuel_tutorial"] = 1.0f;
            }

            //If you hit 25% fuel for the first time 
            if(pct <= 0.25f && pctPrev > 0.25f)
            {
                //spawn low fuel flair!
                GameObject playerChar = GameObject.FindGameObjectWithTag("Player");
                Vector3 pos = playerChar.transform.position;
                GameObject warningText = TrashMan.spawn("WarningText", pos + new Vector3(0,0.5f,0), Quaternion.identity);
                FlairTextEffect warningTextFlair = warningText.GetComponent<FlairTextEffect>();
                warningTextFlair.SetDataString(LocalizationData.Localize("Fuel Low!"));
                TrashMan.despawnAfterDelay(warningText, 5.0f);
            }
        }


        //Clamp fuel and handle death
        float fuelClamped = Mathf.Max((float)fuel, 0);
        // Stored before the death check, so a revive's refill is not overwritten with 0.
        m_Inventory["digger_fuel"] = fuelClamped;

        // prevFuel > 0 limits this to the frame fuel first hits zero, so death is not triggered
        // again on every empty frame.
        if(fuelClamped <= 0 && prevFuel > 0)
        {
            GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
            GameController gameControllerComponent = gameController.GetComponent<GameController>();
            if(gameControllerComponent)
            {
                gameControllerComponent.TriggerOnDeath("Fuel");
            }
        }
    }
}
