/*
 * PlayMaker action that looks up a DiggerUpgrade by inventory key and copies its name, value, cost
 * and index into FSM variables. OnEnter runs the lookup once and finishes; OnUpdate repeats the
 * same lookup.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("IDigIt")]
	[Tooltip("Get Digger Upgrade Data Item")]
	public class GetDiggerUpgrade : FsmStateAction
	{
		[Tooltip("Inventory Key to get upgrade example:[digger_drill_upgrade].")]
		public FsmString InventoryKey;
		
		public FsmString DisplayName;
		public FsmFloat UpgradeValue;
		public FsmInt Cost;
		public FsmInt UpgradeIndex;

		public override void Reset()
		{
			DisplayName = null;
			UpgradeValue = 0.0f;
			InventoryKey = null;
			Cost = 0;
			UpgradeIndex = 0;
		}
			
		public override void OnEnter()
		{

			Do();

			Finish();									
			
		}
		
		public override void OnUpdate()
		{			
			
			Do();
			
		}
		
		void Do()
		{
			// The key is passed as the FsmString's ToString(). A null upgrade leaves all four
			// outputs with their previous values.
			DiggerUpgrade diggerUpgrade = DiggerUpgrades.GetUpgradeByItem(InventoryKey.ToString(), false);

			if (diggerUpgrade != null)
			{
				DisplayName.Value = diggerUpgrade.m_Name;
				UpgradeValue.Value = diggerUpgrade.m_Value;
				Cost.Value = diggerUpgrade.m_Cost;
				UpgradeIndex.Value = diggerUpgrade.m_UpgradeIndex;
			}
							
		}

		public override string ErrorCheck()
		{
			return string.Empty;
		}
	}
}
