/*
 * Spins the object in place about the negative Z axis at 10 degrees per second.
 */
using UnityEngine;

public class MainMenuGearControl : MonoBehaviour
{
    void Update()
    {
        transform.RotateAround(transform.position, Vector3.back, 10f * Time.deltaTime);
    }
}
