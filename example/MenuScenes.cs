// The example host's non-level scenes, built in code in their plainest form (blank art): the main menu,
// the loading screen, options, warehouse, score card, the old "Main" entry and the PalTest texture tool.
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScenes
{
	public static void Register()
	{
		Host.RegisterScene("MainMenuV2", BuildMainMenu);
		// LevelSelectController loads "Main" for an empty level name: the menu under its old name.
		Host.RegisterScene("Main", BuildMainMenu);
		Host.RegisterScene("LoadingScreenV2", BuildLoadingScreen);
		Host.RegisterScene("Options", BuildOptions);
		Host.RegisterScene("Warehouse", BuildWarehouse);
		Host.RegisterScene("ScoreCard", BuildScoreCard);
		Host.RegisterScene("PalTest", BuildPalTest);
	}

	// What the player's pointer does to a UI control: `call NAME Click` presses its Button, `call NAME Set 0.3`
	// drags its Slider (both fire the control's listeners, as the engine's UI does).
	public class UIInput : MonoBehaviour
	{
		public void Click() { GetComponent<Button>().Press(); }
		public void Set(float v) { GetComponent<Slider>().value = v; }
	}

	#region Helpers

	static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
	{
		return Make.Obj(name, parent == null ? null : parent.transform, x, y);
	}

	// The scene's camera (tag MainCamera, with the AudioSource SoundSource2D falls back to).
	static GameObject MenuCamera()
	{
		GameObject go = Make.Obj("MenuCamera", null, 0f, 0f, "MainCamera");
		go.transform.position = new Vector3(0f, 0f, -10f);
		go.AddComponent<Camera>();
		go.AddComponent<AudioSource>();
		return go;
	}

	// A world-space label; a translation key gets LocalizeTMPro, which swaps it on Start.
	static TextMeshPro Label(string name, GameObject parent, string text, bool localize = true, float y = 0f)
	{
		TextMeshPro t = Make.Text(name, parent.transform, text, 0f, y);
		if (localize)
			t.gameObject.AddComponent<LocalizeTMPro>();
		return t;
	}

	static TextMeshProUGUI UIText(string name, GameObject parent, string text = "", bool localize = false)
	{
		TextMeshProUGUI t = Make.UIText(name, parent.transform, text);
		if (localize)
			t.gameObject.AddComponent<LocalizeTMPro>();
		return t;
	}

	// A UI button (`call NAME Click` clicks it) whose click runs the action.
	static Button MakeButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
	{
		Button b = Obj(name, parent).AddComponent<Button>();
		if (onClick != null)
			b.onClick.AddListener(onClick);
		b.gameObject.AddComponent<UIInput>();
		return b;
	}

	// The score card's two columns (MainMenuScoreCardController fills them once the Inventory is found).
	static void ScoreCardTexts(GameObject card)
	{
		MainMenuScoreCardController sc = card.AddComponent<MainMenuScoreCardController>();
		sc.m_LeftText = Label("LeftText", card, string.Empty, false, -1f);
		sc.m_RightText = Label("RightText", card, string.Empty, false, -1f);
	}

	#endregion

	#region Scenes

	static void BuildMainMenu()
	{
		Managers.Ensure();
		GameObject cam = MenuCamera();
		MainMenuCameraControl mc = cam.AddComponent<MainMenuCameraControl>();

		// The thirteen panels on a 20-unit grid the camera eases between, most with a localized title.
		GameObject Panel(string name, float x, float y, string title)
		{
			GameObject p = Obj(name, null, x * 20f, y * 20f);
			if (title != null)
				Label("Title", p, title);
			return p;
		}
		mc.m_ScoreCard = Panel("ScoreCard", 0, 1, "Score Card");
		mc.m_Story = Panel("Story", 0, 0, "Select Level");
		mc.m_Warehouse = Panel("Warehouse", -1, 0, "Warehouse");
		mc.m_Options = Panel("Options", -2, 0, "Options");
		mc.m_Challenges = Panel("Challenges", 1, 0, null);
		mc.m_Controls = Panel("Controls", 2, 0, "Controls");
		mc.m_Farm = Panel("Farm", 0, -1, "Farm");
		mc.m_UnderGround = Panel("UnderGround", 0, -2, "Underground");
		mc.m_CH1 = Panel("CH1", 1, -1, "Emerald Dash");
		mc.m_CH2 = Panel("CH2", 1, -2, "Rocks and Diamonds");
		mc.m_CH3 = Panel("CH3", 1, -3, "100K Challenge");
		mc.m_CH4 = Panel("CH4", 1, -4, "New Digger");
		mc.m_PopupNode = Panel("Popup", 0, 2, null);
		Label("ContinueButton", mc.m_PopupNode, "Continue", true, -2f);
		Label("NewGameButton", mc.m_PopupNode, "New Game", true, -4f);
		// The free-play buttons: a click tries the free-play level. Over each a lock (the controller's fields) shows
		// until the level is won; a click while locked shakes it.
		Label("Label", MakeButton("FarmFreePlayButton", mc.m_Farm, () => mc.OnSelectFreeFarm("Level_FarmFreePlay")).gameObject, "Free Play");
		mc.m_FarmFreePlayButton = Obj("FarmFreePlayLock", mc.m_Farm);
		Make.Renderer(mc.m_FarmFreePlayButton, "lock");
		Label("Label", MakeButton("OasisFreePlayButton", mc.m_UnderGround, () => mc.OnSelectFreeOasis("Level_UndergroundFreePlay")).gameObject, "Free Play");
		mc.m_OasisFreePlayButton = Obj("OasisFreePlayLock", mc.m_UnderGround);
		Make.Renderer(mc.m_OasisFreePlayButton, "lock");
		ScoreCardTexts(mc.m_ScoreCard);

		Obj("LevelSelect").AddComponent<LevelSelectController>();
		GameObject invite = Obj("InviteButton", mc.m_Story, 0f, -6f);
		Label("Label", invite, "Invite");
		invite.AddComponent<GetSocialController>();

		// Decoration behaviours.
		Obj("Gear", mc.m_Story, 5f, 5f).AddComponent<MainMenuGearControl>();
		Obj("Cog", mc.m_Story, -5f, 5f).AddComponent<SimpleRotation>();
		Obj("Light", mc.m_Warehouse, 0f, 5f).AddComponent<WarehouseLightControl>();
		GameObject dirt = Obj("Dirt", mc.m_Story, 0f, -10f);
		Make.Renderer(dirt).material = new Material(Shader.Find("Sprites/Default"));
		dirt.AddComponent<MainMenuDirtController>();
	}

	static void BuildLoadingScreen()
	{
		Managers.Ensure();
		MenuCamera();
		// BeginLoadController starts LoadingController's load of the requested scene after 0.25 s.
		GameObject go = Obj("LoadingScreen");
		Label("Title", go, "Loading...");
		go.AddComponent<BeginLoadController>();
	}

	static void BuildOptions()
	{
		Managers.Ensure();
		MenuCamera();
		GameObject go = Obj("Options");
		Label("Title", go, "Options");
		OptionsController oc = go.AddComponent<OptionsController>();

		Slider MakeSlider(string name, string title, UnityEngine.Events.UnityAction<float> onChange, float y)
		{
			GameObject s = Obj(name, go, 0f, y);
			Label("Label", s, title);
			Slider slider = s.AddComponent<Slider>();
			slider.minValue = 0f;
			slider.maxValue = 1f;
			slider.onValueChanged.AddListener(onChange);
			s.AddComponent<UIInput>();
			return slider;
		}
		oc.m_MusicSlider = MakeSlider("MusicSlider", "Music", oc.OnValueChanged_Music, 2f);
		oc.m_SFXSlider = MakeSlider("SFXSlider", "Sound", oc.OnValueChanged_SFX, -2f);
	}

	static void BuildWarehouse()
	{
		Managers.Ensure();
		MenuCamera();
		GameObject wh = Obj("Warehouse");
		Label("Title", wh, "Warehouse");
		WareHouseController wc = wh.AddComponent<WareHouseController>();
		wc.m_ContentView = Obj("Content", wh);
		Obj("Light", wh, 0f, 5f).AddComponent<WarehouseLightControl>();

		// The info panel: DigginInfoController looks up a texture and a material named after the find. It is
		// added after the panel, so the panel's labels start (and localize) before it hides the panel.
		GameObject info = Obj("DigginInfo");
		ImageContainer images = info.AddComponent<ImageContainer>();
		MaterialContainer materials = info.AddComponent<MaterialContainer>();
		images.m_Images = new List<Texture>();
		materials.m_Materials = new List<Material>();
		GameObject panel = Obj("InfoPanel", info);
		TextMeshProUGUI title = UIText("Title", panel), text = UIText("Info", panel), count = UIText("Count", panel);
		Image image = Obj("Image", panel).AddComponent<Image>();
		Button close = MakeButton("CloseButton", panel, null);
		UIText("Label", close.gameObject, "Back", true);
		DigginInfoController dc = info.AddComponent<DigginInfoController>();
		dc.m_Canvas = panel;
		dc.Title = title;
		dc.Info = text;
		dc.Count = count;
		dc.Diggin = image;
		close.onClick.AddListener(dc.OnClick);

		// One button per find in diggins.csv: an Image whose sprite is "icon_" + id, and its "new" badge.
		List<Dictionary<string, object>> rows = CSVReader.Read("diggins");
		int n = 0;
		if (rows != null)
		{
			foreach (Dictionary<string, object> row in rows)
			{
				// Every find the digger can collect (dirt, bedrock and boulders are not shown).
				string id = row["ID"] as string;
				if (id == null || id == "kd_Dirt" || !(row["bDestructable"] is int) || (int)row["bDestructable"] == 0)
					continue;
				GameObject item = Obj(id, wc.m_ContentView, (n % 8) * 2f, -(n / 8) * 2f);
				n++;
				item.AddComponent<Image>().sprite = Make.Sprite("icon_" + id);
				Button b = item.AddComponent<Button>();
				b.onClick.AddListener(() => dc.OpenInfoPanelFromButton(b));
				item.AddComponent<UIInput>();
				WarehouseItemController ic = item.AddComponent<WarehouseItemController>();
				ic.m_NewImage = Obj("New", item);
				ic.m_NewImage.AddComponent<Image>();
				images.m_Images.Add(Make.Tex(id));
				Material m = new Material(Shader.Find("Sprites/Default"));
				m.name = id;
				materials.m_Materials.Add(m);
			}
		}
	}

	static void BuildScoreCard()
	{
		Managers.Ensure();
		MenuCamera();
		GameObject card = Obj("ScoreCard");
		Label("Title", card, "Score Card");
		ScoreCardTexts(card);

		// The way back: the game-over button's action, through the loading screen to the menu.
		GameObject back = Obj("BackButton", card, 0f, -8f);
		GameOverPopupController gp = back.AddComponent<GameOverPopupController>();
		gp.m_PanelText = UIText("PanelText", back);
		gp.m_ButtonText = UIText("ButtonText", back, "Main Menu", true);
	}

	static void BuildPalTest()
	{
		Managers.Ensure();
		MenuCamera();
		// A small four-colour texture; ReadTexture writes its palette image and the paletted source.
		Texture2D tex = new Texture2D(8, 8, TextureFormat.RGBA32, false, false);
		tex.name = "PalSource";
		Color[] quads = { Color.red, Color.green, Color.blue, Color.white };
		for (int y = 0; y < 8; y++)
			for (int x = 0; x < 8; x++)
				tex.SetPixel(x, y, quads[(x / 4) + 2 * (y / 4)]);
		tex.Apply();
		Directory.CreateDirectory(Application.dataPath + "/../Assets/Sprites/PalTest");
		ReadTexture rt = Obj("PalTest").AddComponent<ReadTexture>();
		rt.sourceTex = tex;
		rt.sourceRect = new Rect(0, 0, 8, 8);
	}

	#endregion
}
