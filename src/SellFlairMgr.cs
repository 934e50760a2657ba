using UnityEngine;

/// <summary>
/// Shows a sale on the digger: a "$price" flair text yOffset above it through the pool, and coins
/// through the digger's CoinSpawner.
/// </summary>
public class SellFlairMgr : MonoBehaviour
{
    public void SellDiggin(string id, float yOffset, int price)
    {
        GameObject effect = TrashMan.spawn("TextFlairFlair", transform.position + new Vector3(0.0f, yOffset, 0.0f), Quaternion.identity);
        effect.name = "SellFlair (" + id + ")";
        FlairTextEffect flairText = effect.GetComponent<FlairTextEffect>();
        flairText.Reset();
        flairText.SetData(price);
        TrashMan.despawnAfterDelay(effect, 5.0f);

        GetComponentInChildren<CoinSpawner>().TriggerCoins(price);
    }
}
