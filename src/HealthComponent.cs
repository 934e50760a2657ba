/*
 * Manages the digger's hull, stored in the Inventory under digger_hull. Damage and healing write
 * it back rounded up, Update shows a fire effect below a quarter of the maximum set by the hull
 * upgrade, and hard environment impacts cost a fixed amount. When the hull reaches zero, a Health
 * death is reported to the GameController.
 */
using UnityEngine;

public class HealthComponent : MonoBehaviour
{
	private Inventory m_Inventory;

	public ParticleSystem FireEffect;
	private float CollisionDamageMagnitude = 3.5f;
	private float DamageForImpact = 25;

	// Use this for initialization
	void Awake()
	{
		// cache player inventory
		GameObject playerInventoryObj = GameObject.FindGameObjectWithTag("Inventory");
		m_Inventory = playerInventoryObj.GetComponentInParent<Inventory>();
	}

	// Update is called once per frame
	void Update()
	{
		float damageHealth = (float)m_Inventory["digger_hull"];
		float maxHealth = DiggerUpgrades.GetUpgradeValueByItem("digger_hull_upgrade");
		// With a maximum of 100, the fire plays below 25 hull and stops at 25 or more.
		if ((damageHealth / maxHealth) < 0.25f)
		{
			if (!FireEffect.isPlaying)
			{
				FireEffect.Play(true);
			}
		}
		else
		{
			FireEffect.Stop(true);
		}
	}

	public void ApplyHealth(float heal)
	{
		float health = (float)m_Inventory["digger_hull"];
		health += heal;
		// Healing caps at the maximum set by the hull upgrade, then rounds up.
		m_Inventory["digger_hull"] = Mathf.Ceil(Mathf.Min(DiggerUpgrades.GetUpgradeValueByItem("digger_hull_upgrade"), health));
	}

	public void ApplyDamage(float damage)
	{
		float health = (float)m_Inventory["digger_hull"];
		health -= damage;
		health = Mathf.Max(0, health);
		m_Inventory["digger_hull"] = Mathf.Ceil(health);
		// The first time damage is taken, the hull tutorial message goes to every GameObject; the
		// flag is then set so it is not sent again.
		if (m_Inventory["show_hull_tutorial"] <= 0)
		{
			Object[] objs = GameObject.FindObjectsOfType(typeof(GameObject));
			foreach (GameObject g in objs)
			{
				g.SendMessage("OnTutorialHull", SendMessageOptions.DontRequireReceiver);
			}
			m_Inventory["show_hull_tutorial"] = 1;
		}
		if (m_Inventory["digger_hull"] <= 0)
		{
			Debug.Log("!!! Health Death !!!");
			GameObject gameControllerObj = GameObject.FindGameObjectWithTag("GameController");
			GameController gameController = gameControllerObj.GetComponent<GameController>();
			if (gameController)
			{
				gameController.TriggerOnDeath("Health");
			}
		}
	}

	public void OnDeath(string reasonForDeath)
	{
	}

	public void OnWinGame()
	{
	}

	public void OnEnvironmentImpact(float relativeVelocity)
	{
		if (relativeVelocity > 3)
		{
			Debug.Log ("OnEnvironmentImput " + relativeVelocity);
		}
		// Speeds above 3.5 deal 25 damage, while speeds between 3 and 3.5 are only logged.
		if (relativeVelocity > CollisionDamageMagnitude)
		{
			Debug.Log ("Damage Impact");
            SoundSource2D.PlaySound("DiggerImpact");
			ApplyDamage (DamageForImpact);
		}
	}
}
