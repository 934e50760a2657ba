// Stand-in for UnityEngine.RectTransform (not the real engine): a Transform with UI layout values; rect is
// worked out as the engine does (parent's rect scaled by the anchors, plus sizeDelta, placed by the pivot).
// A root with a screen-space Canvas spans the screen; another root has no parent area (size = sizeDelta).
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		Rect ParentRect()
		{
			RectTransform p = parent as RectTransform;
			if (p != null) return p.rect;
			return Rect.zero;
		}

		public Rect rect
		{
			get
			{
				Canvas c = GetComponent<Canvas>();
				if (c != null && c.renderMode != RenderMode.WorldSpace && !(parent is RectTransform))
					return new Rect(-pivot.x * Screen.width, -pivot.y * Screen.height, Screen.width, Screen.height);
				Vector2 ps = ParentRect().size;
				Vector2 size = Vector2.Scale(ps, anchorMax - anchorMin) + sizeDelta;
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
