// The example host's level scenes: every Level_* name the game loads, built by one builder from the level table
// (diggin set and win mode per level), in the plainest form (blank art): the playfield (32 x 200 blocks), the
// surface with barn, gas station, one-way platform and walls, the digger's spawner, cameras, garage, HUD,
// popups, the pool and the small scene behaviours.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Modes = WinConditionController.Modes;

/// <summary>
/// Register hands each row of the level table to Host as a scene builder. Build runs when that
/// scene loads and creates the objects in dependency order: the camera first, then the controller,
/// garage, playfield, surface, spawner, HUD, popups, pool and FSMs.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// One row of the level table.
    /// </summary>
    public class Level
    {
        public string Name, DigginSet, Message, Item;
        public Modes Mode;
        /// <summary>
        /// Target is read according to Mode: gold, points or an item count. RequiredTime is in
        /// seconds of game time, and the free-play rows give 0.
        /// </summary>
        public int Target, RequiredTime;
        public bool ClockCountsUp;

        /// <summary>
        /// The argument order differs from the field order (set, mode, target, item, time,
        /// countsUp, message), which is the order the table rows are written in.
        /// </summary>
        public Level(string name, string set, Modes mode, int target, string item, int requiredTime, bool countsUp, string message)
        {
            Name = name; DigginSet = set; Mode = mode; Target = target; Item = item;
            RequiredTime = requiredTime; ClockCountsUp = countsUp; Message = message;
        }
    }

    /// <summary>
    /// The level table: diggin set (diggins.csv levelName; "All" rows go everywhere), win mode and target
    /// (gold, points, or a count of one item), time allowed in seconds of game time, whether the clock counts
    /// up (no time-over death) or down, and the radio message shown when loading ends.
    /// </summary>
    public static readonly Level[] Levels = {
        new Level("Level_Farm", "Farm", Modes.kGoldTarget, 10000, null, 14400, true, "Dig up enough to save the farm: earn $10000!"),
        new Level("Level_Underground", "Underground", Modes.kGoldTarget, 25000, null, 14400, true, "Earn $25000 down in the underground!"),
        new Level("Level_EmeraldDash", "EmeraldDash", Modes.kItemTarget, 5, "kd_Emerald", 900, false, "Find 5 emeralds before the clock runs out!"),
        new Level("Level_RocksAndDiamonds", "RocksAndDiamonds", Modes.kItemTarget, 3, "kd_Diamond", 900, false, "Blast through the rocks and find 3 diamonds!"),
        new Level("Level_100KChallenge", "Underground", Modes.kGoldTarget, 100000, null, 3600, false, "Earn $100000 within the hour!"),
        new Level("Level_NewDigger", "Farm", Modes.kPointTarget, 50000, null, 1200, false, "Score 50000 points before time runs out!"),
        new Level("Level_FarmFreePlay", "Farm", Modes.kFreePlay, 0, null, 0, true, "Free play: dig as you like."),
        new Level("Level_UndergroundFreePlay", "Underground", Modes.kFreePlay, 0, null, 0, true, "Free play: dig as you like."),
    };

    /// <summary>
    /// These sizes, in blocks, also fix the camera bounds and the wall and ceiling positions below,
    /// so changing them moves all of those.
    /// </summary>
    public const int Width = 32, Depth = 200;
    /// <summary>
    /// x 5.5 falls in the middle of block column 5. y 0.5 is half a block above the surface at y =
    /// 0.
    /// </summary>
    public static readonly Vector3 SpawnPoint = new Vector3(5.5f, 0.5f, 0f);

    public static void Register()
    {
        foreach (Level level in Levels)
        {
            // Copying the row into a local gives each lambda its own level, however the foreach
            // variable is captured.
            Level l = level;
            // Only the builder is stored here, so a scene's objects are made each time Host loads
            // it.
            Host.RegisterScene(l.Name, () => Build(l));
        }
    }

    public static void Build(Level level)
    {
        Managers.Ensure();
        // The finds table (a restored level does not regenerate, so it needs this loaded).
        Make.Obj("_DigginData").AddComponent<DigginData>();

        // Cameras first: the scripts below find MainCamera in their Awake.
        GameObject cam = Make.Obj("_Main Camera", null, 16f, -2f, "MainCamera");
        // Make.Obj sets only x and y. The z of -10 puts the camera in front of the playfield at z
        // 0.
        cam.transform.position = new Vector3(16f, -2f, -10f);
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 5 shows 10 units vertically.
        camera.orthographicSize = 5f;
        Make.Source(cam);
        CameraController cc = cam.AddComponent<CameraController>();
        // The camera is confined to x from -1 to 33 (34 wide) and y from -201 to 21 (-201 + 222).
        // This matches the walls and the ceiling's top edge.
        cc.rect = new Rect(-1f, -Depth - 1f, Width + 2f, Depth + 22f);
        MusicTrackController tracks = cam.AddComponent<MusicTrackController>();
        tracks.SurfaceMusic = Make.Clip("SurfaceMusic", 120f);
        tracks.UndergroundMusic = Make.Clip("UndergroundMusic", 120f);
        cam.AddComponent<EnableCameraDepthInForward>();
        // Two music children of the camera. Only the underground one has m_StartAtDepth set, with
        // the depth threshold set in Music.
        Music("kMusicSource", cam.transform, false);
        Music("kUndergroundSource", cam.transform, true);

        GameObject controller = Make.Obj("GameController", null, 0f, 0f, "GameController");
        Garage(controller);

        GameObject pause = Make.Obj("_PausePopup");
        pause.AddComponent<PauseController>();
        Make.Text("Title", pause.transform, "Paused").gameObject.AddComponent<LocalizeTMPro>();
        Make.Text("ResumeButton", pause.transform, "Resume", 0f, -1f).gameObject.AddComponent<LocalizeTMPro>();
        Make.Text("ExitButton", pause.transform, "Exit", 0f, -2f).gameObject.AddComponent<LocalizeTMPro>();
        // A separate text object named _DebugTextWindow, created next to the GameController that
        // has m_ShowDebug set below.
        Make.Text("_DebugTextWindow", null);

        GameController gc = controller.AddComponent<GameController>();
        gc.m_ShowDebug = true;
        WinConditionController win = controller.AddComponent<WinConditionController>();
        // Only the target field matching the mode is filled in. For example, Level_EmeraldDash
        // sets m_ItemNeeded to "kd_Emerald" and m_ItemsCountNeeded to 5, while free play sets
        // none.
        win.m_Mode = level.Mode;
        win.m_RequiredTime = level.RequiredTime;
        win.m_ClockCountsUp = level.ClockCountsUp;
        if (level.Mode == Modes.kGoldTarget) win.m_TargetGold = level.Target;
        if (level.Mode == Modes.kPointTarget) win.m_TargetPoints = level.Target;
        if (level.Mode == Modes.kItemTarget) { win.m_ItemNeeded = level.Item; win.m_ItemsCountNeeded = level.Target; }
        controller.AddComponent<LeaderboardController>();
        controller.AddComponent<InGameUIController>();
        // The row's message is handed to MessageToPlayer, which is the radio text the table
        // describes as shown when loading ends.
        controller.AddComponent<MessageToPlayer>().m_String = level.Message;

        // The playfield: one layer of blocks whose top edge is the surface (y = 0), x from 0 to 32.
        GameObject field = Make.Obj("PlayField", null, 0f, 0f, "PlayField");
        // The playfield size in blocks: 32 wide and 200 deep.
        field.AddComponent<PlayfieldController>().m_size = new Vector2(Width, Depth);
        // The block layer is centred at (16, -100), so its 32 x 200 area spans x 0..32 and y
        // -200..0, with the top edge on the surface.
        GameObject layer = Make.Obj("Blocks", field.transform, Width * 0.5f, -Depth * 0.5f);
        BlockController blocks = layer.AddComponent<BlockController>();
        blocks.m_DigginSet = level.DigginSet;
        blocks.m_TunnelSet = Prefabs.TunnelSet;
        // These two counts are given as fixed values here and are the same for every level. Only
        // the diggin set varies by row.
        blocks.m_holeCount = 120;
        blocks.m_digginCount = 400;

        // The GameController is passed in so the barn can reference it directly.
        Surface(gc);

        GameObject spawner = Make.Obj("PlayerSpawner", null, SpawnPoint.x, SpawnPoint.y, "PlayerSpawner");
        // The spawner's object sits at SpawnPoint, and its prefab is the digger.
        spawner.AddComponent<PlayerSpawnerScript>().m_PlayerPrefab = Prefabs.Digger;

        Hud(cam);
        Popups();

        GameObject pool = Make.Obj("_Pool");
        // The pool is given the three effect prefabs it can hand out.
        pool.AddComponent<TrashMan>().m_Prefabs = new List<GameObject> { Prefabs.TextFlair, Prefabs.WarningText, Prefabs.Coin };

        // A PlayMaker FSM reading the digger's state (`vars DiggerStatus`), re-entered every other frame,
        // started once the digger is there.
        PlayMakerFSM status = Make.Obj("DiggerStatus").AddComponent<PlayMakerFSM>();
        status.FsmName = "DiggerStatus";
        // The FSM loops through its six actions. Each one writes into a fresh Fsm variable that
        // `vars DiggerStatus` then prints.
        status.m_Loop = true;
        status.m_Actions = new List<FsmStateAction> {
            new DiggerIsDigging { result = new FsmBool() },
            new DiggerOnGround { result = new FsmBool() },
            new GetDiggerSpeed { result = new FsmFloat() },
            new GetDiggerUpgrade { InventoryKey = "digger_drill_upgrade", DisplayName = new FsmString(), UpgradeValue = new FsmFloat(), Cost = new FsmInt(), UpgradeIndex = new FsmInt() },
            new GetDigginData { DigginID = "kd_GoldSM", DisplayName = new FsmString(), Value = new FsmInt(), Info = new FsmString(), Diggable = new FsmBool() },
            new GetInventoryValue { inventoryItem = "digger_gold", result = new FsmFloat() },
        };
        // It starts disabled because its actions need the digger. StartWithPlayer turns it on
        // later.
        status.enabled = false;
        status.gameObject.AddComponent<StartWithPlayer>();
        // The scene's PlayMaker FSM holding the game controller.
        PlayMakerFSM gcFsm = Make.Obj("GameControllerFSM").AddComponent<PlayMakerFSM>();
        gcFsm.FsmName = "GameController";
        // This FSM is not looped. Its single action stores the game controller in an FsmObject.
        gcFsm.m_Actions = new List<FsmStateAction> { new GetGameController { result = new FsmObject() } };
    }

    static void Music(string name, Transform camera, bool startAtDepth)
    {
        GameObject go = Make.Obj(name, camera);
        // The music child gets its own audio source, and MusicSoundSource drives it.
        Make.Source(go, null, true);
        MusicSoundSource m = go.AddComponent<MusicSoundSource>();
        m.m_StartAtDepth = startAtDepth;
        // Both music sources use the same depth value of 5. m_StartAtDepth decides which one
        // starts there.
        m.m_SoundDepth = 5f;
    }

    /// <summary>
    /// Walls, ceiling, the barn and gas station triggers, the one-way platform and the farm's small behaviours.
    /// </summary>
    static void Surface(GameController gc)
    {
        GameObject world = Make.Obj("Surface");
        // The wall is 1 wide centred at x -0.5, covering x -1..0. It is 230 tall centred at y -85,
        // covering y -200..30, so it runs from the field bottom past the ceiling.
        Make.Box("LeftWall", world.transform, -0.5f, -85f, 1f, 230f);
        // The right wall mirrors the left one, covering x 32..33.
        Make.Box("RightWall", world.transform, Width + 0.5f, -85f, 1f, 230f);
        // The ceiling is 34 wide, covering x -1..33, and sits at y 20..21. That top edge matches
        // the camera bounds.
        Make.Box("Ceiling", world.transform, Width * 0.5f, 20.5f, Width + 2f, 1f);

        // The barn is a 4 x 3 box centred at (2, 1.5), so it covers x 0..4 and stands on the
        // surface at y 0.
        GameObject barn = Make.Box("Barn", null, 2f, 1.5f, 4f, 3f, true).gameObject;
        barn.AddComponent<BarnController>().m_GameController = gc;
        Make.Renderer(barn, "barn");
        Make.Renderer(Make.Obj("Windmill", barn.transform, 0f, 3f), "windmill").gameObject.AddComponent<SimpleRotation>();

        // The gas station is the same size at x 30, covering x 28..32 against the right wall.
        GameObject gas = Make.Box("GasStation", null, Width - 2f, 1.5f, 4f, 3f, true).gameObject;
        Make.Renderer(gas, "gasstation");
        PlayMakerFSM fsm = gas.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "GasStation";
        // One tick action that costs 0 and raises the FuelPurchased event.
        fsm.m_Actions = new List<FsmStateAction> { new TickGasStation { CostThisTick = 0, PurchaseEvent = new FsmEvent("FuelPurchased") } };
        // The FSM stays off until GasStationPump sees the player enter.
        fsm.enabled = false;
        gas.AddComponent<GasStationPump>();
        Make.Obj("GasStationLight", gas.transform, 0f, 2f).AddComponent<GasStationLightController>();

        // The platform is placed on the OneWayTerrain layer, which CommandConsole.Layers registers
        // at index 9.
        GameObject platform = Make.Obj("OneWayPlatform", null, 20f, 2.5f, null, "OneWayTerrain");
        // The edge's points run from -2 to 2 around the object, so at x 20 it spans world x 18..22
        // at height 2.5.
        platform.AddComponent<EdgeCollider2D>().points = new Vector2[] { new Vector2(-2f, 0f), new Vector2(2f, 0f) };
        platform.AddComponent<OneWayPlatform>();
        Make.Renderer(platform, "platform");

        GameObject chimney = Make.Obj("ChimneySmoke", barn.transform, -1f, 2.5f);
        // The chimney toggle gets the two particle systems it switches between, Smoke and Fire.
        ParticleToggleTest toggle = chimney.AddComponent<ParticleToggleTest>();
        toggle.Smoke = Make.Particles("Smoke", chimney.transform);
        toggle.Fire = Make.Particles("Fire", chimney.transform);
    }

    /// <summary>
    /// The garage: MainGarageCamera (GarageCameraControl, GarageController and its canvases) and its seven
    /// stations with the upgrade panels, notes and costs.
    /// </summary>
    static void Garage(GameObject controller)
    {
        // The garage is built at (200, 200), away from the playfield, and its own camera is
        // centred there.
        GameObject root = Make.Obj("Garage", null, 200f, 200f);
        string[] names = { "Home", "Cargo", "Radar", "Coolant", "Fuel", "Hull", "Drill" };
        // The three arrays are indexed in parallel. For example, index 2 is Radar at (0, 6) and
        // index 6 is Drill at (-10, -3).
        float[] xs = { 0f, -10f, 0f, 10f, 0f, 10f, -10f }, ys = { 0f, 4f, 6f, 4f, -6f, -3f, -3f };
        GameObject[] st = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
            st[i] = Make.Obj(names[i], root.transform, xs[i], ys[i]);

        GameObject cam = Make.Obj("MainGarageCamera", null, 200f, 200f);
        cam.transform.position = new Vector3(200f, 200f, -10f);
        cam.AddComponent<Camera>().orthographic = true;
        GarageCameraControl gcc = cam.AddComponent<GarageCameraControl>();
        // The station order in names fixes these indices: 0 Home, 1 Cargo, 2 Radar, 3 Coolant, 4
        // Fuel, 5 Hull, 6 Drill.
        gcc.m_Home = st[0]; gcc.m_Cargo = st[1]; gcc.m_Radar = st[2]; gcc.m_Coolant = st[3];
        gcc.m_Fuel = st[4]; gcc.m_Hull = st[5]; gcc.m_Drill = st[6];

        GarageController g = cam.AddComponent<GarageController>();
        // Each of the six upgrade lines gets seven sprites, all with the same count.
        g.m_FuelUpgradesImages = Make.Sprites("fuel", 7);
        g.m_HullUpgradesImages = Make.Sprites("hull", 7);
        g.m_CargoUpgradesImages = Make.Sprites("cargo", 7);
        g.m_DrillUpgradesImages = Make.Sprites("drill", 7);
        g.m_CoolantUpgradesImages = Make.Sprites("coolant", 7);
        g.m_RadarUpgradesImages = Make.Sprites("radar", 7);
        // Each upgrade station gets a panel, a note and a cost text. Home (st[0]) gets none of
        // these and holds the item info texts instead.
        g.m_FuelUpgrade = Panel(st[4]); g.m_FuelNoteText = Note(st[4]); g.m_FuelCostText = Cost(st[4]);
        g.m_HullUpgrade = Panel(st[5]); g.m_HullNoteText = Note(st[5]); g.m_HullCostText = Cost(st[5]);
        g.m_CargoUpgrade = Panel(st[1]); g.m_CargoNoteText = Note(st[1]); g.m_CargoCostText = Cost(st[1]);
        g.m_DrillUpgrade = Panel(st[6]); g.m_DrillNoteText = Note(st[6]); g.m_DrillCostText = Cost(st[6]);
        g.m_CoolentUpgrade = Panel(st[3]); g.m_CoolentNoteText = Note(st[3]); g.m_CoolentCostText = Cost(st[3]);
        g.m_RadarUpgrade = Panel(st[2]); g.m_RadarNoteText = Note(st[2]); g.m_RadarCostText = Cost(st[2]);
        g.m_ExtraDiggerInfo = Make.Text("ExtraDiggerInfo", st[0].transform, "Extra Digger", -3f, 1f);
        g.m_TnTInfo = Make.Text("TnTInfo", st[0].transform, "Dynamite", -1f, 1f);
        g.m_ExtraFuelInfo = Make.Text("ExtraFuelInfo", st[0].transform, "Fuel Can", 1f, 1f);
        g.m_RepairCostInfo = Make.Text("RepairInfo", st[0].transform, "Repair", 3f, 1f);
        foreach (TextMeshPro info in new[] { g.m_ExtraDiggerInfo, g.m_TnTInfo, g.m_ExtraFuelInfo, g.m_RepairCostInfo })
            info.gameObject.AddComponent<LocalizeTMPro>();
        g.m_TnTCountText = Make.Text("TnTCount", st[0].transform, "x0", -1f, 0f);

        GameObject main = Make.Obj("MainCanvas", cam.transform);
        main.AddComponent<Canvas>();
        // The Canvas is read back with GetComponent. The overlay canvas below stores
        // AddComponent's result directly, which gives the same object.
        g.m_MainCanvas = main.GetComponent<Canvas>();
        g.m_ExtraDiggerCostText = Make.UIText("ExtraDiggerCost", main.transform);
        g.m_TnTCostText = Make.UIText("TnTCost", main.transform);
        g.m_ExtraFuelCostText = Make.UIText("ExtraFuelCost", main.transform);
        g.m_RepairCostText = Make.UIText("RepairCost", main.transform);
        GameObject overlay = Make.Obj("OverlayCanvas", cam.transform);
        g.m_OverlayCanvas = overlay.AddComponent<Canvas>();
        g.m_GoldText = Make.UIText("Gold", overlay.transform);
    }

    static GameObject Panel(GameObject station)
    {
        // A child named Panel with an empty SpriteRenderer. It has no sprite until one is assigned
        // from the upgrade images.
        GameObject p = Make.Obj("Panel", station.transform);
        p.AddComponent<SpriteRenderer>();
        return p;
    }

    /// <summary>
    /// The note sits 2 units to the right of the station's origin, and the cost text one unit below
    /// it.
    /// </summary>
    static TextMeshPro Note(GameObject station) { return Make.Text("Note", station.transform, "", 2f, 0f); }

    static TextMeshPro Cost(GameObject station) { return Make.Text("Cost", station.transform, "", 2f, -1f); }

    /// <summary>
    /// The HUD, kept at viewport points of the main camera: counters, bars, item buttons, gauges, the item
    /// and timer panels, the FPS counter and the camera-filling backdrop.
    /// </summary>
    static void Hud(GameObject cam)
    {
        GameObject hud = Make.Obj("HUD");
        // The arguments are viewport x and y, prefix, suffix and pad length. The top row sits at y
        // 0.95, with x running from 0.1 to 0.9.
        Counter(hud, "FuelText", "display_fuel", 0.1f, 0.95f, "", "%", 0);
        Counter(hud, "DepthText", "display_depth", 0.3f, 0.95f, "", "", 0);
        Counter(hud, "CargoText", "display_cargo", 0.5f, 0.95f, "", "", 0);
        Counter(hud, "GoldText", "digger_gold", 0.7f, 0.95f, "$", "", 0);
        // Only the score is padded, to 7 characters.
        Counter(hud, "ScoreText", "digger_score", 0.9f, 0.95f, "", "", 7);
        Counter(hud, "DynamiteText", "digger_dynamite", 0.9f, 0.1f, "x", "", 0);
        Counter(hud, "ExtraFuelText", "digger_extrafuel", 0.8f, 0.1f, "x", "", 0);
        // Bar subtracts its offset from 0.95, so the four bars stack at y 0.85, 0.80, 0.75 and
        // 0.70.
        Bar(hud, "FuelBar", "digger_fuel", 0.1f);
        Bar(hud, "HullBar", "digger_hull", 0.15f);
        Bar(hud, "TempBar", "digger_temp", 0.2f);
        Bar(hud, "CargoBar", "digger_cargo", 0.25f);
        // The buttons sit at y 0.05 below their counters at y 0.1, using the same x values of 0.9
        // and 0.8.
        ItemButton(hud, "DynamiteButton", "digger_dynamite", 0.9f);
        ItemButton(hud, "ExtraFuelButton", "digger_extrafuel", 0.8f);
        foreach (string gauge in new[] { "FuelGauge", "TempGauge", "HullGauge" })
        {
            // All three gauges are anchored at the same viewport point (0.05, 0.5). Each one plays
            // a one-second "fill" animation.
            GameObject g = Make.Anchored(gauge, hud.transform, 0.05f, 0.5f);
            SkeletonRenderer sr = g.AddComponent<SkeletonRenderer>();
            sr.m_AnimationNames.Add("fill");
            sr.m_AnimationDurations.Add(1f);
            g.AddComponent<VELLENOSpineGauge>().fillAnimationName = "fill";
        }
        // The item panel: WinConditionController's Start hides it; in item mode its Update shows it with "found/needed".
        GameObject itemPanel = Make.Anchored("ItemPanel", hud.transform, 0.5f, 0.85f, "ItemText");
        Make.Renderer(itemPanel, "itempanel");
        Make.Text("Text", itemPanel.transform);
        Make.Text("Text", Make.Anchored("TimerPanel", hud.transform, 0.5f, 0.9f, "TimerText").transform);
        Make.Obj("_FPSCounter", hud.transform).AddComponent<_FPSCounter>();

        GameObject canvas = Make.Obj("HUDCanvas", hud.transform);
        // The HUD canvas is given a fixed 800 x 600 size for UIMesh to work in.
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(800f, 600f);
        canvas.AddComponent<Canvas>();
        GameObject mesh = Make.Obj("HUDMesh", canvas.transform);
        mesh.AddComponent<RectTransform>();
        mesh.AddComponent<UIMesh>();

        GameObject sky = Make.Obj("Sky", hud.transform);
        Make.Renderer(sky, "sky");
        // The sky's position is (0.5, 0.5, 20): the middle of the view, placed 20 units deep.
        sky.AddComponent<FillCameraView>().m_Position = new Vector3(0.5f, 0.5f, 20f);
        GameObject pauseAnchor = Make.Anchored("PauseAnchor", hud.transform, 0.95f, 0.8f);
        // This uses the ContainInsideCamera that Make.Anchored adds, setting its sub-position to
        // the same viewport point. The pause button then follows this anchor.
        pauseAnchor.GetComponent<ContainInsideCamera>().m_SubPosition = new Vector3(0.95f, 0.8f, 0f);
        Make.Obj("PauseButton", hud.transform).AddComponent<GetSetLocationFromCameraContain>().target = pauseAnchor;
    }

    static void Counter(GameObject hud, string name, string key, float vx, float vy, string prefix, string suffix, int pad)
    {
        // Each counter is a TextMeshPro whose text InventoryToTMPro fills from the named inventory
        // key, adding the prefix, suffix and padding.
        GameObject go = Make.Anchored(name, hud.transform, vx, vy);
        go.AddComponent<TextMeshPro>();
        InventoryToTMPro t = go.AddComponent<InventoryToTMPro>();
        t.m_InventoryID = key;
        t.m_Prefix = prefix;
        t.m_Sufix = suffix;
        t.m_PadLength = pad;
    }

    static void Bar(GameObject hud, string name, string key, float vy)
    {
        GameObject go = Make.Anchored(name, hud.transform, 0.05f, 0.95f - vy);
        GameObject fill = Make.Obj("Fill", go.transform);
        Make.Renderer(fill, "bar");
        // ProgressComponent drives the Fill child's transform. InventoryToProgressComponent feeds
        // it the key's value.
        go.AddComponent<ProgressComponent>().m_Bar = fill.transform;
        go.AddComponent<InventoryToProgressComponent>().InventoryID = key;
    }

    static void ItemButton(GameObject hud, string name, string key, float vx)
    {
        GameObject go = Make.Anchored(name, hud.transform, vx, 0.05f);
        go.AddComponent<TouchButtonControl>();
        ItemButtonController b = go.AddComponent<ItemButtonController>();
        b.InventoryItem = key;
        // The on and off sprites are named after the button, for example "DynamiteButton_On".
        b.On = Make.Sprite(name + "_On");
        b.Off = Make.Sprite(name + "_Off");
    }

    /// <summary>
    /// Achievement, tutorial radio, new-find and sold-find flairs, the game-over banner and popup.
    /// </summary>
    static void Popups()
    {
        GameObject ach = Make.Obj("Achievements");
        AchievementController ac = ach.AddComponent<AchievementController>();
        ac.m_AchievementTitleText = Make.Text("Title", ach.transform, "Achievement Unlocked!");
        ac.m_AchievementTitleText.gameObject.AddComponent<LocalizeTMPro>();
        ac.m_AchievementText = Make.Text("Name", ach.transform, "", 0f, -1f);

        GameObject radio = Make.Anchored("TutorialPopup", null, 0.25f, 0.75f);
        TutorialPopupController tp = radio.AddComponent<TutorialPopupController>();
        tp.m_MrFarmer = Make.Obj("MrFarmer", radio.transform);
        Make.Text("Text", tp.m_MrFarmer.transform);
        tp.m_MsFarmer = Make.Obj("MsFarmer", radio.transform);
        Make.Text("Text", tp.m_MsFarmer.transform);

        // Both lists are filled in the same DigginIds order, so index i in finds and in icons
        // refers to the same find.
        List<Texture> finds = new List<Texture>(), icons = new List<Texture>();
        foreach (string id in Prefabs.DigginIds)
        {
            finds.Add(Make.Tex(id));
            icons.Add(Make.Tex("icon_" + id));
        }
        // The flair is tagged NewDigginController, which is how the scripts find it.
        GameObject flair = Make.Obj("NewDigginFlair", null, 0f, 0f, "NewDigginController");
        flair.AddComponent<ImageContainer>().m_Images = finds;
        NewDigginFlairController nf = flair.AddComponent<NewDigginFlairController>();
        nf.m_Text = Make.Text("Text", flair.transform, "New Find!", 0f, -1f);
        nf.m_Text.gameObject.AddComponent<LocalizeTMPro>();
        nf.m_ParticleSystem = Make.Particles("Sparkles", flair.transform);
        nf.m_DigginSprite = Make.Renderer(Make.Obj("Find", flair.transform));

        GameObject sold = Make.Obj("SoldDigginSpawner", null, 0f, 0f, "SoldDigginSpawner");
        sold.AddComponent<ImageContainer>().m_Images = icons;
        // Each sold find spawns the SoldText effect prefab.
        sold.AddComponent<SoldDigginSpawner>().m_EffectPrefab = Prefabs.SoldText;

        GameObject banner = Make.Anchored("GameOverText", null, 0.5f, 0.6f);
        Make.Text("Text", banner.transform);
        banner.AddComponent<GameOverTextController>();

        GameObject popup = Make.Obj("GameOverPopup");
        GameOverPopupController gop = popup.AddComponent<GameOverPopupController>();
        gop.m_PanelText = Make.UIText("PanelText", popup.transform);
        // The OK button label is localized, while the panel text is left as it is.
        gop.m_ButtonText = Make.UIText("ButtonText", popup.transform, "OK");
        gop.m_ButtonText.gameObject.AddComponent<LocalizeTMPro>();
    }
}

/// <summary>
/// The gas station's trigger (what its PlayMaker graph does): while the digger is inside, the station's FSM
/// (TickGasStation) runs, and once a tick has finished it waits m_TickDelay before the next.
/// </summary>
public class GasStationPump : MonoBehaviour
{
    /// <summary>
    /// The pause between ticks, in seconds of game time.
    /// </summary>
    public float m_TickDelay = 0.5f;
    PlayMakerFSM m_Fsm;
    bool m_Inside;
    float m_Wait;

    void Awake() { m_Fsm = GetComponent<PlayMakerFSM>(); }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged Player count, so any other trigger contact is ignored.
        if (other.tag != "Player") return;
        m_Inside = true;
        m_Wait = 0f;
        // Resetting m_Wait and enabling the FSM makes the first tick start on entry, without a
        // delay.
        m_Fsm.enabled = true;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag != "Player") return;
        m_Inside = false;
        // Leaving disables the FSM, which halts a tick that is still running. Update then stops
        // because m_Inside is false.
        m_Fsm.enabled = false;
    }

    void Update()
    {
        // Time is counted only while the tick's FSM is inactive, meaning after it has finished.
        if (!m_Inside || m_Fsm.Active) return;
        m_Wait += Time.deltaTime;
        // For example, at 60 frames a second with a delay of 0.5, the count reaches the threshold
        // after about 30 frames and the tick restarts.
        if (m_Wait >= m_TickDelay)
        {
            m_Wait = 0f;
            m_Fsm.Restart();
        }
    }
}

/// <summary>
/// Enables this object's FSM once the digger has spawned and run its first frame (its graph waits for the Player).
/// </summary>
public class StartWithPlayer : MonoBehaviour
{
    /// <summary>
    /// The number of frames in which a Player-tagged object was found.
    /// </summary>
    int m_Seen;

    void Update()
    {
        // The count must pass 1, so the FSM is enabled on the second frame that finds the player,
        // after the digger has had its first frame.
        if (GameObject.FindGameObjectWithTag("Player") != null && ++m_Seen > 1)
        {
            GetComponent<PlayMakerFSM>().enabled = true;
            // The behaviour turns itself off so the FSM is enabled only once and the tag search
            // stops.
            enabled = false;
        }
    }
}
