/*
 * PlayMaker action that copies the player's PlayerController.GetSpeed() into an FsmFloat on state
 * entry, and again on each update when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("IDigIt")]
	[Tooltip("Get current speed of digger.")]
	public class GetDiggerSpeed : FsmStateAction
	{
		
		[Tooltip("Digger speed result.")]
		public FsmFloat result;
		[Tooltip("Repeat every frame. Useful if digger is moving.")]
		public bool everyFrame;
		
		public override void Reset()
		{	
			result = null;
		}
		
		public override void OnEnter()
		{
			result.Value = diggerSpeed();

			if (!everyFrame) Finish();	
			
		}
		public override void OnUpdate()
		{
			result.Value = diggerSpeed();

			if (!everyFrame) Finish();		
			
		}

		private float diggerSpeed()
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			
			if(player)
			{
				var controller = player.GetComponent<PlayerController>();
				
				return controller.GetSpeed();
			}

			// A missing Player-tagged object reads as speed 0, so the result is overwritten rather
			// than left untouched.
			return 0.0f;
		}
	}
}
