/*
 * PlayMaker action that refuels the player in one-second ticks, paid from the gold in the
 * inventory. Each update counts down a delay. When the delay expires and fuel is below the
 * upgrade's maximum, it buys up to 40 units times the fuel upgrade level and charges the
 * rounded-up cost. It then spawns a text flair, sends PurchaseEvent and finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("IDigIt")]
	[Tooltip("Apply One Tick of Fuel to the digger")]
	public class TickGasStation : FsmStateAction
	{
        [Tooltip("Amount of Gold this tick of fuel cost.")]
        public FsmInt CostThisTick;
        [Tooltip("Event sent if fuel was purchased this tick.")]
        public FsmEvent PurchaseEvent;

        private FsmFloat AmountOfFuelPerTick = 40.0f;
        private FsmFloat FuelUnitCost = 0.5f;

        /// <summary>
        /// Reset when a tick finishes, so each tick waits its own delay.
        /// </summary>
        private float delay = 1.0f;

		public override void Reset()
		{
            AmountOfFuelPerTick = 40.0f;
            FuelUnitCost = 0.5f;
            CostThisTick = 0;
            PurchaseEvent = null;
        }
		
		public override void OnUpdate()
		{
            GameObject player = GameObject.FindGameObjectWithTag("Player");

			PlayerController controller = player.GetComponent<PlayerController>();

			Inventory inventory = controller.GetInventory();

			double currFuel = inventory["digger_fuel"];

			double maxFuel = DiggerUpgrades.GetUpgradeValueByItem("digger_fuel_upgrade");
            double fuelUpgradeLevel = inventory["digger_fuel_upgrade"];

            delay -= Time.deltaTime;

            if(currFuel < maxFuel && delay <= 0 )
			{
				// Example: with upgrade level 2, fuel 30 of 100 and gold 100, the amount is
				// min(80, 70) = 70 units at a cost of 35. Gold does not limit it, so 35 gold is
				// charged. With only 10 gold, the cost drops to 10 and the amount to 20.
				double amountOfFuelToGet = Mathf.Min(AmountOfFuelPerTick.Value * (float)fuelUpgradeLevel, (float)(maxFuel - currFuel));
				float totalCost = (float)amountOfFuelToGet * FuelUnitCost.Value;
				double gold =inventory["digger_gold"];

				// Cost is capped by the gold held, and the fuel amount is what that cost buys.
				totalCost = Mathf.Min((float)gold,totalCost);
				amountOfFuelToGet = totalCost / FuelUnitCost.Value;

				if(totalCost > 0.0f)
				{
					CostThisTick.Value = (int)Mathf.Ceil(totalCost);
					inventory["digger_gold"] -= CostThisTick.Value;

					currFuel +=  amountOfFuelToGet;

                    //Spawn Text Flair
                    player.GetComponentInChildren<FlairTextSpawner>().SpawnFuelTextFlair(CostThisTick.Value);

					Fsm.Event(PurchaseEvent);
				}

                // When a tick is due, the delay restarts and the action finishes, even if nothing
                // was bought because gold was 0.
                delay = 1.0f;
                Finish();
			}

			// Fuel is written back every frame, capped at the maximum, so any fuel above the
			// maximum is cut down to it.
			inventory["digger_fuel"] = Mathf.Min((float)currFuel,(float)maxFuel);
		}
	}
}
