/*
 * At start-up, switches the attached camera to depth texture mode unless some depth texture mode
 * is already set.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        Set();
    }
	

    void Set ()
    {
        if ( GetComponent<Camera>().depthTextureMode == DepthTextureMode.None )
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
