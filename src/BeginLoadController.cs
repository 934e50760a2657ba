/*
 * Starts LoadingController's load-screen level load once, on the first frame after about a quarter
 * second has passed.
 */
using UnityEngine;

public class BeginLoadController : MonoBehaviour 
{
	private bool 	bStarted = false;
	private float	delay = 0.25f;

	public BeginLoadController()
	{

	}
	void Update()
	{
		if (delay <= 0.0f &&
			bStarted == false)
		{
			LoadingController.LoadLevelWithLoadScreen();
			bStarted = true;
		}
		delay -= Time.deltaTime;
	}
}
