// Replacement for TrashMan (not the real library): a scene pool of named prefabs. spawn reuses an inactive copy of the
// named prefab or instantiates a new one; despawn deactivates a pooled copy (destroys anything else).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrashMan : MonoBehaviour
{
    /// <summary>
    /// The prefabs this pool can spawn, looked up by their names.
    /// </summary>
    public List<GameObject> m_Prefabs = new List<GameObject>();

    static TrashMan s_Instance;
    readonly Dictionary<string, List<GameObject>> m_Pools = new Dictionary<string, List<GameObject>>();
    readonly HashSet<GameObject> m_Spawned = new HashSet<GameObject>();

    void Awake()
    {
        s_Instance = this;
    }

    static TrashMan Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = FindObjectOfType<TrashMan>();
            return s_Instance;
        }
    }

    public static GameObject spawn(string name, Vector3 position, Quaternion rotation)
    {
        TrashMan pool = Instance;
        GameObject prefab = pool == null ? null : pool.m_Prefabs.Find(p => p != null && p.name == name);
        if (prefab == null)
        {
            Debug.LogError("TrashMan: no recycle bin for " + name);
            return null;
        }
        return pool.Spawn(prefab, position, rotation);
    }

    GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> copies;
        if (!m_Pools.TryGetValue(prefab.name, out copies)) m_Pools[prefab.name] = copies = new List<GameObject>();
        copies.RemoveAll(c => c == null);
        GameObject go = copies.Find(c => !c.activeSelf);
        if (go != null)
        {
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }
        go = Instantiate(prefab, position, rotation);
        go.name = prefab.name;
        copies.Add(go);
        m_Spawned.Add(go);
        return go;
    }

    /// <summary>
    /// Back into the pool (deactivated); an object the pool did not spawn is destroyed.
    /// </summary>
    public static void despawn(GameObject go)
    {
        if (go == null) return;
        TrashMan pool = Instance;
        if (pool != null && pool.m_Spawned.Contains(go)) go.SetActive(false);
        else Destroy(go);
    }

    public static void despawnAfterDelay(GameObject go, float delayInSeconds)
    {
        TrashMan pool = Instance;
        if (go == null) return;
        if (pool == null) Destroy(go, delayInSeconds);
        else pool.StartCoroutine(pool.DespawnLater(go, delayInSeconds));
    }

    IEnumerator DespawnLater(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        despawn(go);
    }
}
