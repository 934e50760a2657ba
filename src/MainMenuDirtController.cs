/*
 * Scrolls the material's _UVScroll vector downward in y at m_TimeDelta units per second, for a
 * moving-dirt effect.
 */
using UnityEngine;

public class MainMenuDirtController : MonoBehaviour
{
    private Material m_Material = null;
    private Vector4 m_VectorOffset;
    public float m_TimeDelta = 1.0f;

    void Start()
    {
        // Renderer.material gives this renderer its own material instance, so the scrolling does
        // not affect the shared material.
        m_Material = GetComponent<Renderer>().material;
    }

    void Update()
    {
        m_VectorOffset.y -= Time.deltaTime * m_TimeDelta;
        m_Material.SetVector("_UVScroll", m_VectorOffset);
    }
}
