/*
 * Binds the music and SFX sliders to the inventory's options_music_volume and options_sfx_volume
 * values. Start loads the stored values into the sliders, and the change handlers write each new
 * value back. OnBack, also triggered by Escape, saves the inventory, plays a click and loads the
 * main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsController : MonoBehaviour {
    private Inventory m_Inventory;

    public Slider m_MusicSlider;
    public Slider m_SFXSlider;

    public OptionsController() {

    }

	// Use this for initialization
	void Start () {
        m_Inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

        m_MusicSlider.value = (float)m_Inventory["options_music_volume"];
        m_SFXSlider.value = (float)m_Inventory["options_sfx_volume"];
    }
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            OnBack();
        }
	}

    public void OnBack() {
        Inventory.SaveInventory();
        SoundSource2D.PlaySound("Button_Light");
        LoadingController.BeginLoad("MainMenuV2");
    }

    public void OnValueChanged_Music(float val) {
        m_Inventory["options_music_volume"] = val;
    }

    public void OnValueChanged_SFX(float val) {
        m_Inventory["options_sfx_volume"] = val;
    }
}
