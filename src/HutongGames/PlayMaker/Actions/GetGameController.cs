/*
 * PlayMaker action that stores the GameController component of the GameController-tagged object in
 * an FsmObject on state entry, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("IDigIt")]
	[Tooltip("Get GameController.")]
	public class GetGameController : FsmStateAction
	{
		[Tooltip("GameController")]
		public FsmObject result;
		
		public override void Reset()
		{	
			result = null;
			
		}
		
		public override void OnEnter()
		{		
			// Throws if no object carries the tag.
			result.Value = GameObject.FindGameObjectWithTag("GameController").GetComponent<global::GameController>();	
			Finish();
		}
	
		/// <summary>
		/// Empty because the action finishes in OnEnter, so the stored reference is never
		/// refreshed.
		/// </summary>
		public override void OnUpdate()
		{
			
		}
	}
}
