/*
 * Moves the exhaust object toward an offset from the player that depends on the player's animation
 * state and facing. Each frame the base-layer animator state is mapped to a row number, facing
 * left adds one, and the sum indexes m_ExhaustLocations. The object then eases toward the player
 * position plus that offset. In the editor, the selected gizmo draws every offset around the
 * player.
 */
using UnityEngine;

public class DiggerExhaustController : MonoBehaviour 
{
	public Vector3[] 	m_ExhaustLocations;
	public int 			m_CurrentState;

	private PlayerController 	m_PlayerController;
	private Animator			m_PlayerAnimator;
	
	// Use this for initialization
	void Start () 
	{
		m_PlayerController = GetComponentInParent<PlayerController>();
		m_PlayerAnimator = GetComponentInParent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		var state_Info = m_PlayerAnimator.GetCurrentAnimatorStateInfo(0);

		// An animator state not listed in any branch leaves m_CurrentState at its previous value.
		if(state_Info.IsName("Base.Idle"))
		{
			m_CurrentState = 0;
		}
		else if(state_Info.IsName("Base.Drive") || state_Info.IsName("Base.Turn_L2R") || state_Info.IsName("Base.Turn_R2L") || state_Info.IsName("Base.DigLeft"))
		{
			m_CurrentState = 0;
		}
		else if(state_Info.IsName("Base.Fall") || state_Info.IsName("Base.FallTurn_L2R") || state_Info.IsName("Base.FallTurn_R2L") || state_Info.IsName("Base.DigDown") || state_Info.IsName("Base.TransDown"))
		{
			m_CurrentState = 2;			
		}
		else if(state_Info.IsName("Base.Fly") || state_Info.IsName("Base.FlyTurn_L2R") || state_Info.IsName("Base.FlyTurn_R2L")) 
		{
			m_CurrentState = 4;			
		}

		// The offsets are read in pairs, facing right then facing left. For example, a Fly state
		// while facing left reads element 4 + 1 = 5, so reaching the Fly states needs at least six
		// entries.
		int facingOffset = m_PlayerController.m_IsFacingLeft ? 1 : 0;

		// A lerp factor of 10 × deltaTime closes about a sixth of the gap per frame at 60 fps, so
		// the exhaust follows smoothly instead of snapping.
		transform.position = Vector3.Lerp(transform.position ,
		                                  m_PlayerController.transform.position + m_ExhaustLocations[m_CurrentState + facingOffset],
		                                  10.0F * Time.deltaTime);
	}
	
	
	void OnDrawGizmosSelected()
	{
		if( m_ExhaustLocations != null )
		{
			var playerController = GetComponentInParent<PlayerController>();
			foreach(var offset in m_ExhaustLocations)
			{
				Gizmos.color = Color.white;
				Vector3 v3 = offset + playerController.transform.position;
				Gizmos.DrawWireSphere(v3, 0.05f);
			}
		}
	}
}
