/*
 * Draws an editor wire rectangle at this object's position, sized to the main camera's view by
 * mapping the viewport edge midpoints to world points at depth 0.25.
 */
using UnityEngine;

public class CamreaViewableGizmo : MonoBehaviour {
	public Color RectColor = Color.blue;

	private void OnDrawGizmos()
	{
		//Set the color of the rects.
		Gizmos.color = RectColor;

		Vector2 min = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, 0.25f));
		Vector2 max = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 0.25f));
		Vector2 height = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 0.25f));
		Vector2 min_h = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 0.25f));
		Gizmos.DrawWireCube(transform.position, new Vector3(min.x-max.x, height.y-min_h.y, 0));
	}
}
