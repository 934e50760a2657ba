/*
 * Runs the warehouse screen: it loads the diggins data file on start. On Escape or a back call, it
 * plays a button sound and begins loading the MainMenuV2 scene.
 */
using UnityEngine;

public class WareHouseController : MonoBehaviour
{
	public GameObject m_ContentView;


	public WareHouseController()
	{
    
	}

	public void Awake()
	{
		Debug.Log("WareHouse Controller Awake");
	}

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
            OnBackPressed(0);
				
    }

	public void Start()
	{
			// Both branches load the same file, so it is loaded whether or not data is already
			// loaded.
			if(DigginData.IsLoaded())
			{
				DigginData.LoadDataFile("diggins");
			}
			else
			{
				DigginData.LoadDataFile("diggins");
			}
	}
	public void OnBackPressed(int index)
	{
		SoundSource2D.PlaySound("Button_Heavy");
		Debug.Log("WareHouseController::OnBackPressed " + index);
		LoadingController.BeginLoad("MainMenuV2");
	}

}
