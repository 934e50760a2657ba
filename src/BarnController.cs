/*
 * Opens the garage through GameController once the player is inside this trigger, grounded and
 * moving at 0.1 or slower. Entering the trigger sets the in-range flag and caches the inventory
 * and the player's cargo component. The flag is cleared when the garage opens, so the player must
 * leave and re-enter before it fires again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BarnController : MonoBehaviour
{	
	private	bool				m_bInRange = false;
	private	Inventory			m_Inventory;
	private CargoComponent		m_Cargo;
	private PlayerController	m_Player;
	
	public	GameController		m_GameController;

	void Update()
	{
		if (m_bInRange && m_Inventory && m_Cargo)
		{
			if (m_Player == null )
			{
				m_Player = GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<PlayerController>();
			}
			float speed = m_Player.GetSpeed();
			bool onGround = m_Player.OnGround();
			if (onGround && speed <= 0.1f)
			{
				if (m_bInRange)
				{
					m_bInRange = false;
					m_GameController.OnEnterGarage();
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{					
			m_bInRange = true;
			
			if (m_Inventory == null )
			{
				GameObject	inv = GameObject.FindGameObjectWithTag("Inventory");
				m_Inventory = inv.GetComponent<Inventory>();
				if (!m_Inventory)
				{
					Debug.LogError( "** Inventory not found! **" );
				}
			}
			
			if (m_Cargo == null )
			{
				m_Cargo = other.gameObject.GetComponent<CargoComponent>();
				if (!m_Cargo)
				{
					Debug.LogError( "** Cargo Component not found! **" );
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			m_bInRange = false;
		}
	}
}
