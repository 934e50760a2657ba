/*
 * Unity component with an Update hook that takes no action each frame.
 */
using UnityEngine;

public class GasStationLightController : MonoBehaviour {

	private float _Delay = 0;

	void Update () {


	}
}
