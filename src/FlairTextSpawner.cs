/*
 * Spawns pooled floating text at this object's position, using TrashMan. Each effect is reset,
 * given its text or number, and returned to the pool after 5 seconds.
 */
using UnityEngine;

public class FlairTextSpawner : MonoBehaviour
{
    public GameObject m_EffectPrefab;
    
    public void SpawnFuelTextFlair(int cost)
    {
        // This gives a random horizontal offset of up to a quarter unit either way.
        float random = Random.Range(-0.25f, 0.25f);

        GameObject effect = TrashMan.spawn("TextFlairFlair", new Vector3(random, 0.0f, 0.0f) + transform.position, Quaternion.identity);
        effect.name = "FlairTextEffect (" + cost + ")";

        FlairTextEffect flairText = effect.GetComponent<FlairTextEffect>();
        
        // Reset runs before SetData because pooled objects may still hold state from an earlier
        // use.
        flairText.Reset();
        flairText.SetData(cost);

        TrashMan.despawnAfterDelay(effect, 5.0f);
    }

    public void SpawnTextFlair(string str)
    {
        GameObject effect = TrashMan.spawn("TextFlairFlair", transform.position, Quaternion.identity);


        effect.name = "FlairTextEffect (" + str + ")";
        FlairTextEffect flairText = effect.GetComponent<FlairTextEffect>();

        flairText.Reset();
        flairText.SetDataString(str);

        TrashMan.despawnAfterDelay(effect, 5.0f);
    }
}
