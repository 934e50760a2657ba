// The project's own progress bar (missing from the first commit), written from InventoryToProgressComponent, its caller.
using UnityEngine;

/// <summary>
/// A bar filled to a fraction: the fill transform (m_Bar, or this object's first child when unset)
/// is scaled along x from the scale it had when first set, so 0.5 shows half its full width.
/// </summary>
public class ProgressComponent : MonoBehaviour
{
    public Transform m_Bar;
    public float m_Progress = 1.0f;

    private Vector3 m_FullScale;
    private bool m_bHasFullScale = false;

    public void SetProgress(float progress)
    {
        // NaN (0 / 0) shows as empty.
        m_Progress = float.IsNaN(progress) ? 0.0f : Mathf.Clamp(progress, 0.0f, 1.0f);

        if (m_Bar == null && transform.childCount > 0)
            m_Bar = transform.GetChild(0);
        if (m_Bar == null)
            return;

        if (!m_bHasFullScale)
        {
            m_FullScale = m_Bar.localScale;
            m_bHasFullScale = true;
        }
        m_Bar.localScale = new Vector3(m_FullScale.x * m_Progress, m_FullScale.y, m_FullScale.z);
    }
}
