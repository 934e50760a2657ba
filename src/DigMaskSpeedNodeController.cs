/*
 * Plays the state at half speed while the animator is not transitioning. When the state exits, it
 * destroys the animated object's parent, so that object needs a parent.
 */
using UnityEngine;

public class DigMaskSpeedNodeController : StateMachineBehaviour 
{
	public DigMaskSpeedNodeController()
	{

	}
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		float	mySpeed = 0.5f;

		if (mySpeed <= 0.0f)
		{
			mySpeed = 0.0f;
		}

		if (!animator.IsInTransition(0) )
		{
			animator.speed = mySpeed;
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Destroy(animator.gameObject.transform.parent.gameObject );
	}
}
