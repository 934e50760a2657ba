/*
 * PlayMaker action that reads a numeric Inventory entry by key into an FsmFloat. It reads on
 * entry, and on each update while everyFrame keeps the action running.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("IDigIt")]
	[Tooltip("Get Inventory Value.")]
	public class GetInventoryValue:FsmStateAction
	{
		[Tooltip("ID of item to lookup.")]
		public FsmString inventoryItem;
		[Tooltip("Value of Inventory Item")]
		public FsmFloat result;
		public bool everyFrame;

		public override void Reset()
		{
			inventoryItem = null;
			result = null;
		}
		
		public override void OnEnter()
		{			
			DoGetFloat();
			
			if (!everyFrame)
			{
				Finish();
			}

			Inventory inventory = FindObjectOfType<Inventory>();
			
			// This second read sets the result to 0 when no Inventory exists, even though
			// DoGetFloat left the result alone in that case.
			result.Value = 0.0f;
			if(inventory)
			{
				result.Value = (float)inventory[inventoryItem.Value];
			}
		}
		
		public override void OnUpdate()
		{		
			DoGetFloat();
		}
		
		void DoGetFloat()
		{
			// If the result variable is set to None, the lookup is skipped entirely.
			if (result.IsNone) return;
			
			Inventory inventory = FindObjectOfType<Inventory>();
			if (inventory == null)
			{
				Debug.Log("GetInventoryValue : Inventory Not Found");
				return;
			}
			
			result.Value = (float)inventory[inventoryItem.Value];
		}
	}
}
