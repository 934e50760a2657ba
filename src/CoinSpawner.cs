/*
 * Spawns pooled coins at the Player-tagged object and despawns each one after two seconds.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour {

	public GameObject m_PreFab;

	public void TriggerCoins(int sellPrice)
	{
		// One coin per 50 of price, clamped to 1–20: a price of 120 gives 3 coins.
		int coinCount = (int) Mathf.Ceil (sellPrice / 50f);
		coinCount = Mathf.Min(20, Mathf.Max(coinCount, 1));
		GameObject diggerObj = GameObject.FindGameObjectWithTag("Player");
		for (int i = 0; i < coinCount; i++)
		{
			GameObject coin = TrashMan.spawn("CoinDropAction", diggerObj.transform.position, Quaternion.identity); 
            coin.GetComponent<CoinDropAction>().Reset();
			TrashMan.despawnAfterDelay (coin, 2f);
		}
	}
	
}
