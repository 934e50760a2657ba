// Stand-in for UnityEngine.Renderer and SpriteRenderer (not the real engine): what a renderer
// shows (sprite, colour, flip, material, sorting) held as state; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material m_SharedMaterial;
		bool m_Instanced;
		public int sortingOrder;

		// As in the engine, reading material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" } : new Material((Shader)null);
					m_Instanced = true;
				}
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; m_Instanced = true; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}
}
