/*
 * Creates the player from a prefab at this object's position or at a given 2D point, using z = -2
 * in both cases, and reports the same offset point as the revive location.
 */
using UnityEngine;

public class PlayerSpawnerScript : MonoBehaviour {

    public GameObject m_PlayerPrefab;

	void Awake()
    {
	    
	}

    public Object Spawn()
    {
        return Instantiate(m_PlayerPrefab, transform.position + new Vector3(0f, 0f, -2f), transform.rotation);
    }

    public Object Spawn(Vector2 pos)
    {
        Vector3 pos3 = new Vector3(pos.x, pos.y, -2f);
        return Instantiate(m_PlayerPrefab, pos3, transform.rotation);
    }

    public Vector3 GetReviveLocation()
    {
        return transform.position + new Vector3(0f, 0f, -2f);
    }
}
