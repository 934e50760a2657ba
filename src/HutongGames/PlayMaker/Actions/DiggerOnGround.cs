/*
 * PlayMaker action that stores PlayerController.OnGround() for the Player-tagged object in an
 * FsmBool. It runs once on state entry, or on every update when everyFrame is set; without a
 * player the previous value stays.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("IDigIt")]
	[Tooltip("Reports if the digger is on the ground.")]
	public class DiggerOnGround : FsmStateAction
	{
		
		[Tooltip("Digger on ground result.")]
		public FsmBool result;
		[Tooltip("Repeat every frame. Useful if digger is moving.")]
		public bool everyFrame;
		
		public override void Reset()
		{	
			result = null;
		}
		
		public override void OnEnter()
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");

			if(player)
			{
				var controller = player.GetComponent<PlayerController>();

				result.Value = controller.OnGround();
			}

			// Finishing after the write keeps the result of a single check when everyFrame is off.
			if (!everyFrame) Finish();	
			
		}
		public override void OnUpdate()
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			
			if(player)
			{
				var controller = player.GetComponent<PlayerController>();
				
				result.Value = controller.OnGround();
			}

			if (!everyFrame) Finish();		
			
		}
	}
}
