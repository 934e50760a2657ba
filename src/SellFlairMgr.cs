// The project's own sale flair (missing from the first commit), written from CargoComponent, its caller.
using UnityEngine;

/// <summary>
/// Shows a sale on the digger: a "$price" flair text yOffset above it through the pool, and coins
/// through the CoinSpawner on the digger (or anywhere in the scene).
/// </summary>
public class SellFlairMgr : MonoBehaviour
{
    public void SellDiggin(string id, float yOffset, int price)
    {
        GameObject effect = TrashMan.spawn("TextFlairFlair", transform.position + new Vector3(0.0f, yOffset, 0.0f), Quaternion.identity);
        if (effect != null)
        {
            effect.name = "SellFlair (" + id + ")";
            FlairTextEffect flairText = effect.GetComponent<FlairTextEffect>();
            flairText.Reset();
            flairText.SetData(price);
            TrashMan.despawnAfterDelay(effect, 5.0f);
        }

        CoinSpawner coins = GetComponentInChildren<CoinSpawner>();
        if (coins == null)
            coins = FindObjectOfType<CoinSpawner>();
        if (coins != null)
            coins.TriggerCoins(price);
    }
}
