/*
 * Makes the camera follow the object tagged Player, then keeps its view inside a level area.
 * boundsRect is a dead zone centred on the camera each frame, so the camera moves only when the
 * player crosses the zone's edge. rect is the level area, and the view's edges are clamped to it.
 * Start caches the Camera that LateUpdate and the gizmos need for viewport-to-world conversion.
 * Using LateUpdate means the camera moves after every Update call of the frame.
 */
using UnityEngine;

public class BasicCameraController : MonoBehaviour {
	private Transform m_LookAtTarget;
	private Camera m_Camera;

	public float distance  = -10.0f;
	
	/// <summary>
	/// Level area in world units that the camera's visible edges are clamped to.
	/// </summary>
	public Rect rect = new Rect();
	/// <summary>
	/// Only the size is kept between frames; LateUpdate moves the centre onto the camera before
	/// each check.
	/// </summary>
	public Rect boundsRect = new Rect();

	void Start() {
		m_Camera = GetComponent<Camera>();
	}
	
	void LateUpdate() {

		// The player is looked up again each frame until found. While it is missing,
		// the camera stays where it is.
		if(m_LookAtTarget == null) {
			GameObject lookAtObj = GameObject.FindGameObjectWithTag("Player");
			SetLookAtTarget(lookAtObj);
			if(m_LookAtTarget == null) return;
		}

		// Camera's rect
		Vector2 pos = rect.center;
		Vector2 size = rect.size;
		
		// Setup the rel thing.		
		boundsRect.center = transform.position;

		// Move the camera to meet the player object
		if(m_LookAtTarget.position.x > boundsRect.center.x + boundsRect.width / 2.0f) {
			// Shifts by exactly the overshoot, which leaves the player on the zone's right edge:
			// with width 4, camera x 0 and player x 3, the edge is at 2 and the camera moves by 1.
			transform.position += new Vector3(m_LookAtTarget.position.x - (boundsRect.center.x + boundsRect.width / 2.0f), 0.0f, 0.0f);
			// Re-centres the zone on the moved camera so the checks that follow use the new
			// position.
			boundsRect.center = transform.position;
		}

		if(m_LookAtTarget.position.x < boundsRect.center.x - boundsRect.width / 2.0f) {
			transform.position += new Vector3(m_LookAtTarget.position.x - (boundsRect.center.x - boundsRect.width / 2.0f), 0.0f, 0.0f);
			boundsRect.center = transform.position;
		}



		// Vertical follow works the same way as horizontal, using the zone's height.
		if(m_LookAtTarget.position.y > boundsRect.center.y + boundsRect.height / 2.0f) {
			transform.position += new Vector3(0.0f, m_LookAtTarget.position.y - (boundsRect.center.y + boundsRect.height / 2.0f), 0.0f);
			boundsRect.center = transform.position;
		}

		if(m_LookAtTarget.position.y < boundsRect.center.y - boundsRect.height / 2.0f) {
			transform.position += new Vector3(0.0f, m_LookAtTarget.position.y - (boundsRect.center.y - boundsRect.height / 2.0f), 0.0f);
			boundsRect.center = transform.position;
		}

		// Calc cam x,y and z position
		Vector3 pos2 = transform.position;

		// Calc cam bounds
		Vector2 bl = m_Camera.ViewportToWorldPoint(new Vector3(0.0f, 0.5f, 0.25f));
		// bl is the left-middle of the view and tr the top-middle, both 0.25 units in front of the
		// camera, so rX is half the visible width and rY is minus half the visible height.
		Vector2 tr = m_Camera.ViewportToWorldPoint(new Vector3(0.5f, 1.0f, 0.25f));
		
		// Calc if cam needs to be repositioned to stay within bounds
		float xMin = pos.x - size.x / 2.0f;
		float xMax = pos.x + size.x / 2.0f;
		float rX = pos2.x - bl.x;
		
		float yMax = pos.y + size.y / 2.0f;
		float yMin = pos.y - size.y / 2.0f;
		float rY = pos2.y - tr.y;
	
		// With rX 8 and rect spanning x 0 to 100, a camera at x 5 moves to 8 so the left view edge
		// sits on 0.
		if(pos2.x - rX < xMin) pos2.x = xMin + rX;
		if(pos2.x + rX > xMax) pos2.x = xMax - rX;
		// Because rY is negative, pos2.y - rY is the top of the view, and yMax + rY puts that top
		// on yMax.
		if(pos2.y - rY > yMax) pos2.y = yMax + rY;
		if(pos2.y + rY < yMin) pos2.y = yMin - rY;
		
		transform.position = pos2;
	}

	void SetLookAtTarget(GameObject go) {
		if(go != null) {
			m_LookAtTarget = go.transform;
		}
	}

	void OnDrawGizmos() {
		// Fetched again here because gizmos are also drawn in the editor, where Start may not have
		// run.
		m_Camera = GetComponent<Camera>();

		Gizmos.color = new Color(0.0f, 180.0f / 255.0f, 180.0f / 255.0f, 128.0f / 255.0f);
		Gizmos.DrawWireCube(rect.center, rect.size);
	
		Gizmos.color = new Color(0.0f, 200.0f / 255.0f, 0.0f, 128.0f / 255.0f);
		Gizmos.DrawWireCube(boundsRect.center, boundsRect.size);

		Gizmos.color = Color.red;
		// Red, green, blue and yellow spheres mark the left, right, top and bottom middles of the
		// view; LateUpdate measures from the red and blue points.
		Gizmos.DrawWireSphere(m_Camera.ViewportToWorldPoint(new Vector3(0.0f, 0.5f, 0.25f)), 0.25f);

		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(m_Camera.ViewportToWorldPoint(new Vector3(1.0f, 0.5f, 0.25f)), 0.25f);

		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(m_Camera.ViewportToWorldPoint(new Vector3(0.5f, 1.0f, 0.25f)), 0.25f);

		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(m_Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.0f, 0.25f)), 0.25f);
	}
}
