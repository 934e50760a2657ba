using UnityEngine;

/// <summary>
/// A bar filled to a fraction: the fill transform m_Bar is scaled along x from the scale it had
/// when first set, so 0.5 shows half its full width.
/// </summary>
public class ProgressComponent : MonoBehaviour
{
    public Transform m_Bar;

    private Vector3 m_FullScale;
    private bool m_bHasFullScale = false;

    public void SetProgress(float progress)
    {
        if (!m_bHasFullScale)
        {
            m_FullScale = m_Bar.localScale;
            m_bHasFullScale = true;
        }
        m_Bar.localScale = new Vector3(m_FullScale.x * progress, m_FullScale.y, m_FullScale.z);
    }
}
