/*
 * PlayMaker action that reads one Diggin from DigginData by its ID. It copies the display name,
 * value, description and diggable flag into FSM variables, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("IDigIt")]
	[Tooltip("Get diggin data by name.")]
	public class GetDigginData : FsmStateAction
	{
		
		[Tooltip("Id of diggin to get. example:[kd_Diamond]")]
		public FsmString DigginID;
		
		public FsmString DisplayName;
		public FsmInt Value;
		public FsmString Info;
		public FsmBool Diggable;

		public override void Reset()
		{	
			
			DigginID = null;
			DisplayName = null;
			Value = null;
			Info = null;
			Diggable = null;
		}
		
		public override void OnEnter()
		{	

			Diggin diggin = DigginData.GetDigginByName(DigginID.ToString());

			// GetDigginByName returns null before the data is loaded; in that case the outputs
			// keep their old values.
			if( diggin != null )
			{
				DisplayName.Value = diggin.m_DisplayName;
				Value.Value = diggin.m_Value;
				Info.Value = diggin.m_Info;
				Diggable.Value = diggin.m_bDiggable;
			}
						
			Finish();										
			
		}
	}
}
