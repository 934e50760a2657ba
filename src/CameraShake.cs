/*
 * Shakes a camera's local X and Y around a saved resting position. TriggerShake saves that
 * position and a duration, and Update jitters the camera each frame, counts the time down and
 * restores the position when it reaches zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	public Transform camTransform;

	// How long the object should shake for.
	public float shakeTime = 0;

	// Amplitude of the shake. A larger value shakes the camera harder.
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;

	Vector3 originalPos;
	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GameObject.FindGameObjectWithTag("MainCamera").GetComponent(typeof(Transform)) as Transform;
		}
	}

	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}

	void Update()
	{
		if (shakeTime > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			Vector3 localPos = camTransform.localPosition;
			camTransform.localPosition = new Vector3(localPos.x, localPos.y, originalPos.z);

			shakeTime -= Time.deltaTime * decreaseFactor;

			if (shakeTime <= 0)
			{
				shakeTime = 0;
				camTransform.localPosition = originalPos;
			}
		}
	}

	public void TriggerShake(float time)
	{
		// A new trigger during a shake is ignored, so the saved position is never taken from a
		// camera that is already displaced.
		if (shakeTime > 0)
		{
			return;
		}
		originalPos = camTransform.localPosition;
		shakeTime = time;
	}
}
