using UnityEngine;

public class _FPSCounter : MonoBehaviour
{
	public float UpdateInterval = 5.0F;
	public float m_CurrentFps;
	public float m_CurrentMS;
	private float m_LastInterval;
	private int m_Frames = 0;
	Color targetColor = Color.green;

	void Start ()
	{
		// Real time ignores timeScale, so pausing does not distort the rate.
		m_LastInterval = Time.realtimeSinceStartup;
		m_Frames = 0;
	}
	void Update ()
	{
		m_Frames++;
		
		float current = Time.realtimeSinceStartup;
		// Averaged over UpdateInterval seconds, so values change only every 5 s by default. For
		// example, 300 frames in 5 s gives 60 fps and about 16.7 ms.
		if (current > m_LastInterval + UpdateInterval)
		{
			m_CurrentFps = m_Frames / (current - m_LastInterval);
			m_CurrentMS = 1000f / Mathf.Max(m_CurrentFps,0.00001f);
			m_Frames = 0;
			m_LastInterval = current;
		}
	}
	
	// All of this is just a decoupling in case I want to change how to get this from 
	// the counter in the future...
	public float GetFPS()
	{
		return m_CurrentFps;
	}
	
	public float GetMS()
	{
		return m_CurrentMS;
	}
}
