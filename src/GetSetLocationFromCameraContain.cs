/*
 * Each frame copies a position from the target's ContainInsideCamera component, looked up once at
 * Start, onto this object.
 */
using UnityEngine;

public class GetSetLocationFromCameraContain : MonoBehaviour {

    public GameObject target;

    ContainInsideCamera m_ContainInsideCameraObject;
    
void Start () {

        if (target != null)
        {
            m_ContainInsideCameraObject = target.GetComponent<ContainInsideCamera>();
        }
    }

	void Update ()
    {

        // Stays null when the target or its component is missing, so nothing moves.
        if (m_ContainInsideCameraObject != null)
        {
            this.transform.position = m_ContainInsideCameraObject.GetSetLocation();
        }
    }
}
