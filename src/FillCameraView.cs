/*
 * Stretches this object to cover the main camera's view and places it at a viewport position. The
 * camera is found lazily in Update. If it has a CameraController, CamreaUpdate is registered as a
 * listener. Apply then runs either from that listener or every frame, depending on
 * m_UseCameraUpdate.
 */
using UnityEngine;

public class FillCameraView : MonoBehaviour
{
    /// <summary>
    /// This is in viewport coordinates, where (0.5, 0.5) is the centre of the view.
    /// </summary>
    public Vector3 m_Position = new Vector3(0.5f, 0.5f, 0.0f);
    public bool m_UseCameraUpdate = true;
    private Camera m_Camera = null;
    private Vector3 m_Size;

    public void CamreaUpdate()
    {
        if (m_UseCameraUpdate)
        {
            Apply();
        }
    }

    void Update()
    {
        if (m_Camera == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("MainCamera");

            if (go == null)
            {
                return;
            }

            m_Camera = go.GetComponent<Camera>();

            Debug.Log("ContainInsideCamera = " + go.name);
            CameraController control = go.GetComponent<CameraController>();
            if (control != null)
            {
                control.AddListener(this.CamreaUpdate);
            }
        }

        // When camera updates are off, the fit is recomputed every frame instead.
        if (m_UseCameraUpdate == false)
        {
            Apply();
        }
    }

    void Apply()
    {
        Vector3 Bottomleft = m_Camera.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 TopRight = m_Camera.ViewportToWorldPoint(new Vector3(1, 1, 0));

        // The width and height of the view in world units become the x and y scale, so this
        // assumes a sprite of one unit square.
        m_Size = new Vector3(TopRight.x - Bottomleft.x, TopRight.y - Bottomleft.y, 1);

        transform.position = m_Camera.ViewportToWorldPoint(m_Position);
        transform.localScale = m_Size;
    }
}
