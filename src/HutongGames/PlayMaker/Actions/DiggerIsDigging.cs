/*
 * PlayMaker action that writes into an FsmBool whether the PlayerController on the Player-tagged
 * object reports digging, inverted when not is set. The check runs on entering the state and, if
 * everyFrame is set, again on each update; otherwise the action finishes right after the first
 * write. If no player is found, the result keeps its previous value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("IDigIt")]
	[Tooltip("Reports if the digger is digging.")]
	public class DiggerIsDigging : FsmStateAction
	{
		
		[Tooltip("Digger Is Digging Result.")]
		public FsmBool result;
		[Tooltip("Repeat every frame.")]
		public bool everyFrame;
		/// <summary>
		/// When true, the stored value is the negation of IsDigging().
		/// </summary>
		public bool not = false;

		public override void Reset()
		{	
			result = null;
		}
		
		public override void OnEnter()
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");

			if(player)
			{
				PlayerController controller = player.GetComponent<PlayerController>();

                if (not)
                {
                    result.Value = !controller.IsDigging();
                }
                else
                {
                    result.Value = controller.IsDigging();
                }
			}
			if (!everyFrame) Finish();															// moved this to the bottom so the frame is executed before ending
			
		}
		public override void OnUpdate()
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			
			if(player)
			{
				PlayerController controller = player.GetComponent<PlayerController>();
				
                if (not)
                {
                    result.Value = !controller.IsDigging();
                }
                else
                {
                    result.Value = controller.IsDigging();
                }
			}
			if (!everyFrame) Finish();															// moved this to the bottom so the frame is executed before ending
			
		}
	}
}
