/*
 * Drives the animation speed from the absolute horizontal move speed of the PlayerController,
 * using 0.1 when that speed is zero. Resets the animation speed to 1 during transitions and on
 * exit.
 */
using UnityEngine;

public class DriveNode : StateMachineBehaviour 
{
	public DriveNode()
	{

	}
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		PlayerController	controller = animator.gameObject.GetComponent<PlayerController>();
		float mySpeed			= Mathf.Abs(controller.m_MoveSpeed.x);

		if (mySpeed <= 0.0f)
		{
			mySpeed = 0.1f;
		}

		if (!animator.IsInTransition(0) )
		{
			animator.speed = mySpeed;
		}
		else
		{
			animator.speed = 1.0f;
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.speed = 1.0f;
	}
}
