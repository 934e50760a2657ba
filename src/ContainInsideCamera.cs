/*
 * Keeps this object at a fixed spot on the main camera's screen. It converts m_Position from
 * viewport coordinates to a world position each time Apply runs. Update finds the camera once
 * through the MainCamera tag. If that camera has a CameraController, Update also registers
 * CamreaUpdate as its listener. With m_UseCameraUpdate set, the object is placed only when that
 * listener fires; otherwise Update places it every frame. Apply copies m_SubPosition into
 * m_SetLocation, which GetSetLocation returns.
 */
using UnityEngine;

public class ContainInsideCamera : MonoBehaviour {
	
	Camera m_Camera;

	/// <summary>
	/// Viewport coordinates: x and y run from 0 to 1 across the screen, and z is the distance in
	/// front of the camera in world units. For example, (0.5, 0.5, 10) puts the object at the
	/// screen centre, ten units out.
	/// </summary>
	public Vector3 m_Position;
	
	public bool	m_UseCameraUpdate = true;
	
	public Vector3 m_SubPosition = Vector3.zero;
	Vector3 m_SetLocation = Vector3.zero;
	
	
	//=========================================================================
	//		CamreaUpdate()
	//-------------------------------------------------------------------------
	// note : called by camera listener if m_UseCameraUpdate = true
	//		  if m_UseCameraUpdate = false then Update() calls Apply()
	//=========================================================================
	public void CamreaUpdate()
	{
		if(m_UseCameraUpdate)
		{
			Apply();
		}
	}
	
	//=========================================================================
	//		Update()
	//-------------------------------------------------------------------------
	// note : calls Apply()
	//=========================================================================
	void Update () 
	{
		// The lookup and the listener registration run only while m_Camera is null. If no
		// MainCamera-tagged object exists yet, the frame is skipped and the lookup is tried again
		// next frame.
		if(m_Camera == null)
		{
			GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
			if(cameraObject == null)
			{
				return;
			}
			
			m_Camera = cameraObject.GetComponent<Camera>();
			var camControl = cameraObject.GetComponent<CameraController>();
			if(camControl != null)
			{
				camControl.AddListener(new CameraController.CameraListener(CamreaUpdate));
			}
		}
		
		if(!m_UseCameraUpdate)
		{
			Apply();
		}
	}
	
	//=========================================================================
	//		Apply()
	//-------------------------------------------------------------------------
	// note : positions object in world
	//=========================================================================
	void Apply()
	{
		
		transform.position = m_Camera.ViewportToWorldPoint(m_Position);

		m_SetLocation = m_SubPosition;
	}
	
	public Vector3 GetSetLocation()
	{
		return m_SetLocation;
	}
	
	void OnDrawGizmos()
	{
		// The gizmo is drawn at m_SubPosition taken as a world position, whatever the camera
		// placement.
		m_SetLocation = m_SubPosition;
		Gizmos.DrawIcon(m_SetLocation, "target.tiff",true);
	}
	
}
