/*
 * Makes a pooled coin hop once. After the main camera is found and delay has run out, Update plays
 * a single random jump tween, and Reset rearms the coin for its next spawn.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CoinDropAction : MonoBehaviour
{
	bool bNotHome;
	float currentScale;
	float delay;
	Camera m_Camera;
	ParticleScaler ps;

	void Awake()
	{
		gameObject.SetActive(true);
		ps = GetComponent<ParticleScaler>();
		currentScale = ps.particleScale;
	}

	// Update is called once per frame
	void Update()
	{
		if (m_Camera == null)
		{
			GameObject cameraObj = GameObject.FindGameObjectWithTag("MainCamera");
			if (cameraObj == null)
			{
				return;
			}
			m_Camera = cameraObj.GetComponent<Camera>();
		}

		delay -= Time.deltaTime;
		if (delay <= 0 && !bNotHome && m_Camera != null)
		{
			bNotHome = true; 
			Vector3 target = transform.position;
			// The target lies up to 2 units left or right of the start and 0.5 units below it.
			target.x += UnityEngine.Random.Range(-2f, 2f);
			target.y -= 0.5f;
			DOTween.Sequence().AppendInterval(UnityEngine.Random.Range(0.1f, 0.3f)).Append(transform.DOJump(target, UnityEngine.Random.Range(0.25f, 1.0f), 1, 1)).AppendInterval(UnityEngine.Random.Range(0.5f, 1f)).Duration(false);
		}
	}

	public void Reset()
	{
		bNotHome = false;
		gameObject.SetActive(true);
	}
}
