// Stand-in for UnityEngine.Camera (not the real engine): a camera's settings as state, plus the viewport/screen
// <-> world conversions worked out from its transform (orthographic: size and aspect; perspective: field of view).
using System;

namespace UnityEngine
{
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public DepthTextureMode depthTextureMode;
		[SerializeField] float m_Aspect = -1f;

		// Width / height; follows the screen until set.
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; } set { m_Aspect = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// Half extents of the view at distance d in front of the camera.
		Vector2 HalfSize(float d)
		{
			float h = orthographic ? orthographicSize : d * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			Vector2 half = HalfSize(p.z);
			return t.position + t.right * ((p.x * 2f - 1f) * half.x) + t.up * ((p.y * 2f - 1f) * half.y) + t.forward * p.z;
		}
	}
}
