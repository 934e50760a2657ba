/*
 * When the turn state exits, calls Flip on the animated object's PlayerController; the update hook
 * does nothing.
 */
using UnityEngine;
 
public class DriveTurnNode : StateMachineBehaviour 
{
	public DriveTurnNode()
	{

	}
    //Empty
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		PlayerController	controller = animator.gameObject.GetComponent<PlayerController>();
		controller.Flip();
    }
}
