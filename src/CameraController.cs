/*
 * Moves the camera to follow the Player-tagged object with a dead zone, keeps the view inside a
 * world-space rectangle, then notifies registered listeners each frame. It also fades the screen
 * to black or back by drawing a tinted full-screen texture in OnGUI. A coroutine eases the tint
 * toward its target and calls a callback when it arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class CameraController : MonoBehaviour 
{
	public delegate void CameraListener();

	public float 		distance 						= -10;
	public float		targetXOffset					= 0.0f;
	public	float		targetYOffset					= -2;
	/// <summary>
	/// World-space area whose edges the view is kept inside; drawn in cyan by the gizmos.
	/// </summary>
	public	Rect		rect							= new Rect();
	/// <summary>
	/// Dead zone around the camera: the target moves freely inside it before the camera follows.
	/// The default is 3 units wide and 2 high.
	/// </summary>
	public	Rect		boundsRect						= new Rect( -1, -1, 3, 2 );
	public	Color		currentColor					= Color.clear;
	public	Color		targetColor						= Color.clear;

	private	Transform 	m_LookAtTarget					= null;
	private Camera		m_Camera						= null;
	private TMPro.TextMeshPro		m_DebugTextWindow;
	private List<CameraListener>	m_listeners	= new List<CameraListener>();

	/// <summary>
	/// Created on first use as one shared 1x1 white texture, which OnGUI tints to fill the screen.
	/// </summary>
	public	static	Texture2D	WhiteTexture
	{
		get
		{
			if (whiteTexture == null)
			{
				whiteTexture = new Texture2D(1, 1);
				whiteTexture.SetPixel(0, 0, Color.white);
				whiteTexture.Apply();
			}

			return whiteTexture;
		}
	}

	public static Texture2D whiteTexture;

	private event System.Action Finished;

	void Start()
	{
		m_Camera = GetComponent<Camera>();
		currentColor = Color.clear;
		targetColor = Color.clear;
	}
	
	void Update()
	{
		if (m_LookAtTarget == null )
		{
			GameObject	goPlayer = GameObject.FindGameObjectWithTag("Player");
			SetLookAtTarget( goPlayer );
		}

		// Early out if we don't have a target
		if (m_LookAtTarget == null)
			return;
		
		if (m_DebugTextWindow == null )
		{
			GameObject	go = GameObject.Find("_DebugTextWindow");
			if (go != null )
			{
				m_DebugTextWindow = go.GetComponent<TMPro.TextMeshPro>();
			}
		}
		
		Vector2		savedRectCenter = rect.center;
		Vector2		savedRectSize = rect.size;

		// The offsets are removed here so the follow and clamp work on the position without them;
		// the final assignment adds them back.
		transform.position = transform.position - new Vector3( targetXOffset, targetYOffset, 0 );

		boundsRect.center = transform.position;
		// When the target passes an edge, the camera shifts by the excess only. With the camera at
		// x 0 and a width of 3, the right edge is 1.5, so a target at x 2 moves the camera by 0.5.
		if (m_LookAtTarget.position.x > boundsRect.center.x + boundsRect.width/2.0f)
		{
			transform.position += new Vector3( m_LookAtTarget.position.x - (boundsRect.center.x + boundsRect.width/2.0f), 0, 0 );
			boundsRect.center = transform.position;
		}
		else if (m_LookAtTarget.position.x < boundsRect.center.x - boundsRect.width/2.0f)
		{
			transform.position += new Vector3( m_LookAtTarget.position.x - (boundsRect.center.x - boundsRect.width/2.0f), 0, 0 );
			boundsRect.center = transform.position;
		}
		
		if (m_LookAtTarget.position.y > boundsRect.center.y + boundsRect.height/2.0f)
		{
			transform.position += new Vector3( 0, m_LookAtTarget.position.y - (boundsRect.center.y + boundsRect.height/2.0f), 0 );
			boundsRect.center = transform.position;
		}
		else if (m_LookAtTarget.position.y < boundsRect.center.y - boundsRect.height/2.0f)
		{
			transform.position += new Vector3( 0, m_LookAtTarget.position.y - (boundsRect.center.y - boundsRect.height/2.0f), 0 );
			boundsRect.center = transform.position;
		}

		
		Vector3		currentPosition = transform.position;
		Vector2		vHalfCameraSizeLeft = m_Camera.ViewportToWorldPoint( new Vector3(0.0f, 0.5f, 0.25f) );
		Vector2		vHalfCameraSizeTop = m_Camera.ViewportToWorldPoint( new Vector3(0.5f, 1.0f, 0.25f) );
		float		left = savedRectCenter.x - savedRectSize.x/2.0f;
		float		right = savedRectCenter.x + savedRectSize.x/2.0f;
		// Distance from the camera to the view's left edge, sampled 0.25 units in front; the
		// clamps below keep both side edges inside rect. For example, with a left side at 0 and
		// this distance at 5, a camera at x 3 is moved to 5.
		float		offsetX = currentPosition.x-vHalfCameraSizeLeft.x;
		
		float		top =  savedRectCenter.y + savedRectSize.y/2.0f;
		float		bottom = savedRectCenter.y - savedRectSize.y/2.0f;
		// Measured to the top edge, so offsetY is negative, which is why the vertical tests below
		// mirror the horizontal ones.
		float		offsetY = currentPosition.y-vHalfCameraSizeTop.y;
		
        if ( currentPosition.x - offsetX < left)
        {
            currentPosition.x = left + offsetX;
        }

		if ( currentPosition.x + offsetX > right)
        {
            currentPosition.x = right - offsetX;
        }

		if (currentPosition.y - offsetY > top)
        {
            currentPosition.y = top + offsetY;
        }

		if (currentPosition.y + offsetY < bottom)
        {
            currentPosition.y = bottom - offsetY;
        }

		transform.position = currentPosition + new Vector3( targetXOffset, targetYOffset, 0);

		
		//Keep the debug text at the left edge of the view..
		if (m_DebugTextWindow)
		{
			Vector3	debugCamera = new Vector3(0.0f, 0.5f, 0.25f );
			m_DebugTextWindow.transform.position = m_Camera.ViewportToWorldPoint( debugCamera );
		}

		//Notify any listeners
		m_listeners.ForEach((list)=>{list();});
	}
	
	public void AddListener( CameraListener list )
	{
		m_listeners.Add(list);
	}

	void SetLookAtTarget(GameObject go)
	{
		if (go != null)
		{
			m_LookAtTarget = go.transform;
		}
	}
	
	public void SetColor(Color c)
	{
		// Sets the overlay color at once; a running fade continues from this color.
		currentColor = c;
	}
	
	public void CameraFadeIn(System.Action callback)
	{		
		targetColor = Color.clear;
		// Assigning replaces the callback of any fade still running, and that fade is stopped.
		Finished = callback;

		StopCoroutine("Fade");
		StartCoroutine("Fade");
	}
	
	public void CameraFadeOut(System.Action callback)
	{
		targetColor = Color.black;
		Finished = callback;

		StopCoroutine("Fade");
		StartCoroutine("Fade");
	}
	
	IEnumerator Fade()
	{
		while (currentColor != targetColor)
		{
			// Each frame closes a share of the remaining gap equal to 8 times the frame time,
			// about 13 percent at 60 fps, so the fade slows as it nears the target. The callback
			// runs once the loop ends.
			currentColor = Color.Lerp(currentColor, targetColor, 8 * Time.deltaTime);
			yield return null;
		}

		if (Finished != null)
		{
			Finished();
		}
	}

    public void OnGUI()
    {
        // Nothing is drawn while fully transparent. Otherwise the GUI tint is swapped in for the
        // draw and then restored, so other OnGUI drawing is unaffected.
        if (currentColor.a == 0f)
        {
            return;
        }

		Color c = GUI.color;
		GUI.color = currentColor;
		GUI.DrawTexture( new Rect( 0,0, Screen.width, Screen.height ), WhiteTexture );
		GUI.color = c;
    }

	void OnDrawGizmos()
	{
		// Fetched here because Start does not run in edit mode. The spheres mark the midpoints of
		// the four view edges at the same 0.25 depth that Update samples.
		m_Camera = GetComponent<Camera>();
		Gizmos.color = new Color( 0, 180 / 255f, 180 / 255f, 128 / 255f );
		Gizmos.DrawWireCube(rect.center, rect.size);
		Gizmos.color = new Color( 100 / 255f, 200 / 255f, 0, 128 / 255f );
		Gizmos.DrawWireCube(boundsRect.center, boundsRect.size);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (m_Camera.ViewportToWorldPoint (new Vector3(0.0f, 0.5f, 0.25f)), 0.25f);
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere (m_Camera.ViewportToWorldPoint (new Vector3(1.0f, 0.5f, 0.25f)), 0.25f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (m_Camera.ViewportToWorldPoint (new Vector3(0.5f, 1.0f, 0.25f)), 0.25f);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (m_Camera.ViewportToWorldPoint (new Vector3(0.5f, 0.0f, 0.25f)), 0.25f);
	}

	void	OnLoadingFinished ()
	{
	}		
}
