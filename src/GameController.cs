/*
 * Runs the play session and its HUD. Awake caches scene objects and hides the garage camera and
 * pause popup. Update applies the time scale unless paused and keeps looking up the player,
 * inventory and debug text until each is found. It also polls the active InControl device for fuel
 * and dynamite presses, and every 0.1 s copies inventory values into display entries and gauge
 * fills. Pause, garage, revive, death and win are spread by SendMessage to each active GameObject,
 * and death and win end with save deletion and a delayed load of the ScoreCard scene.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using InControl;
using TMPro;

public class GameController : MonoBehaviour {

  /// <summary>
  /// Copied into Time.timeScale on every unpaused frame, so the inspector slider takes effect live.
  /// </summary>
  [Range(0,2)]
  [Header("Game")]
  public float            m_TimeScale = 1;

  /// <summary>
  /// Set by pause, garage, final death and win. While true, Update stops forcing the time scale,
  /// dynamite is refused, and the debug timer runs on unscaled time.
  /// </summary>
  bool                    m_bIsPaused = false;
  TextMeshPro             m_ScreenDebugLog = null;
  Transform               m_Player = null;

  /// <summary>
  /// Accumulates frame time toward the next debug text refresh and is reset to zero by DebugOutput.
  /// </summary>
  float                   m_UpdateDelay = 0;
  public bool             m_ShowDebug = false;
  public bool             m_ShowFPS = true;

  GameObject              m_PausePanel = null;
  GameObject              m_GameHud = null;
  GameObject              m_GameUIText = null;
  SkeletonAnimation       m_MainGaugeCluster = null;
  VELLENOSpineGauge           m_FuelGauge, m_TempGauge, m_HullGauge;
  SkeletonAnimation       m_PauseButton, m_DynamiteButton, m_GasTankButton;
  Inventory               m_Inventory = null;

  GameObject              m_MainCamera = null, m_GarageCamera = null;
  bool                    m_GameOver = false;
  /// <summary>
  /// Last fuel fraction sent to the fuel gauge, worked out in Update.
  /// </summary>
  float                   m_FuelTarget = 0;
  /// <summary>
  /// Loaded from Resources on the first dynamite drop and reused afterwards.
  /// </summary>
  UnityEngine.Object      DynamiteStickPrefab = null;
  /// <summary>
  /// Scaled-time countdown to the next HUD refresh. It starts at one second, then restarts at 0.1
  /// s, and stops counting while the time scale is zero.
  /// </summary>
  float                   updateDelay = 1.0f;

  void Awake() {
    m_PausePanel = SafeFind._GameObject("_PausePopup");
    m_MainCamera = SafeFind._GameObject("_Main Camera");
    m_GarageCamera = SafeFind._GameObject("MainGarageCamera");
    m_FuelGauge = SafeFind._VELLENOSpineGauge("FuelGauge");
    m_TempGauge = SafeFind._VELLENOSpineGauge("TempGauge");
    m_HullGauge = SafeFind._VELLENOSpineGauge("HullGauge");
    // The game starts on the main camera with no popup. OnResumeGame restores the same state after
    // a pause or the garage.
    m_GarageCamera.SetActive(false);
    m_PausePanel.SetActive(false);
  }
	void Start () {
  }

  void Update() {
    // While paused, the 0 set by OnPauseGame or OnEnterGarage must stand, so the override is
    // skipped.
    if (m_bIsPaused == false) {
      Time.timeScale = m_TimeScale;
    }
    float delta = Time.deltaTime;
    // With a time scale of zero, deltaTime is zero and the debug refresh would never fire, so
    // unscaled time is used instead.
    if (m_bIsPaused)
      delta = Time.unscaledDeltaTime;
    // These lookups repeat every frame until they succeed, so objects that spawn later are still
    // picked up.
    if (m_Player == null) {
      GameObject Player = GameObject.FindGameObjectWithTag("Player");
      if (Player != null) {
        m_Player = Player.transform;
      }
    }
    // The Unity Object bool test also treats a destroyed Inventory as missing, which triggers a
    // fresh lookup.
    if (!m_Inventory) {
      GameObject inv = GameObject.FindGameObjectWithTag("Inventory");
      if (inv != null) {
        m_Inventory = inv.GetComponent<Inventory>();
      }
    }
    if (!m_ScreenDebugLog) {
      GameObject dl = GameObject.Find("_DebugTextWindow");
      if (dl != null) {
        m_ScreenDebugLog = dl.GetComponent<TextMeshPro>();
      }
    }
    InputDevice device = InputManager.ActiveDevice;
    if (device != null) {
      if (device.Action2.WasPressed) {
        OnUseExtraFuel();
      }
      if (device.Action3.WasPressed && m_Player != null) {
        PlayerController pc = m_Player.gameObject.GetComponent<PlayerController>();
        // Dynamite cannot be dropped while the player is digging.
        if (!pc.IsDigging()) {
          OnDropDynamite();
        }
      }
    }
    updateDelay -= Time.deltaTime;
    if (updateDelay <= 0 && m_Inventory != null) {
      updateDelay = 0.1f;
      SetMoney((int)m_Inventory["digger_gold"]);
      // Depth is scaled by ten and truncated, so 3.47 becomes 34.
      SetDepth((int)(m_Inventory["digger_depth"] * 10));
      SetScore((int)m_Inventory["digger_score"]);
      // Each gauge value is the current amount over its upgrade maximum. For example, fuel 250
      // with a 1000 upgrade gives 0.25.
      m_FuelTarget = (float)m_Inventory["digger_fuel"] / DiggerUpgrades.GetUpgradeValueByItem("digger_fuel_upgrade");
      SetFuel(m_FuelTarget);
      SetTemp((float)m_Inventory["digger_temp"] / DiggerUpgrades.GetUpgradeValueByItem("digger_temp_upgrade"));
      SetHull((float)m_Inventory["digger_hull"] / DiggerUpgrades.GetUpgradeValueByItem("digger_hull_upgrade"));
      SetCargo((int)m_Inventory["digger_cargo"], (int)DiggerUpgrades.GetUpgradeValueByItem("digger_cargo_upgrade"));
    }
    if (m_ScreenDebugLog != null && (m_ShowDebug || m_ShowFPS)) {
      m_UpdateDelay += delta;
      // The text refreshes at most about eight times a second, on the first frame past 0.125 s.
      if (m_UpdateDelay > 0.125f)
        DebugOutput();
    }
    else if (m_ScreenDebugLog != null) {
      // With both flags off, the text is blanked every frame.
      m_ScreenDebugLog.text = string.Empty;
    }
  }

  void DebugOutput() {
    m_UpdateDelay = 0;
    m_ScreenDebugLog.text = string.Empty;
    m_ScreenDebugLog.color = Color.yellow;
    string text = string.Empty;
    // The detailed view needs both the flag and a found inventory. Otherwise the fixed block of
    // blank lines below is written.
    if (m_ShowDebug && m_Inventory != null) {
      text += "\n";
      text += "Gold " + m_Inventory["digger_gold"];
      text += "\n";
      text += "Fuel " + (int)m_Inventory["digger_fuel"] + "/" + (int)DiggerUpgrades.GetUpgradeValueByItem("digger_fuel_upgrade");
      text += "\n";
      text += "Cargo " + (int)m_Inventory["digger_cargo"] + "/" + (int)DiggerUpgrades.GetUpgradeValueByItem("digger_cargo_upgrade");
      text += "\n";
      text += "Drill " + (int)DiggerUpgrades.GetUpgradeValueByItem("digger_drill_upgrade");
      text += "\n";
      text += "Temp " + (int)m_Inventory["digger_temp"] + "/" + (int)DiggerUpgrades.GetUpgradeValueByItem("digger_temp_upgrade");
      text += "\n";
      text += "Hull " + (int)m_Inventory["digger_hull"] + "/" + (int)DiggerUpgrades.GetUpgradeValueByItem("digger_hull_upgrade");
      text += "\n";
      text += "Depth " + (int)m_Inventory["digger_depth"];
      text += "\n";
      text += "bComboDig " + (int)m_Inventory["bComboDig"];
      text += "\n";
      if (m_Player != null) {
        float x = m_Player.position.x;
        float y = m_Player.position.y;
        Vector2 v = new Vector2(x, y);
        text += "Player " + v.ToString();
        text += "\n";
        // The grid cell is the floored position, so (3.7, -2.2) becomes (3, -3).
        x = Mathf.Floor(v.x);
        y = Mathf.Floor(v.y);
        Vector2 v2 = new Vector2(x, y);
        text += "Grid " + v2.ToString();
        text += "\n";
        PlayerController pc = m_Player.gameObject.GetComponent<PlayerController>();
        if (pc != null) {
          text += "Anim [" + pc.GetCurrentAnimationClipName() + "]";
          text += "\n";
          Vector2 dir = pc.GetDirectionSpeed();
          text += "Speed [" + dir.x + "," + dir.y + "]";
          text += "\n";
          text += "SpeedMag [" + dir.magnitude + "]";
          text += "\n";
        }
      }

      text += "GameTime " + ClockController.GetTimeString();
      text += "\n";
    }
    else {
      text += "\n\n\n\n\n\n\n\n\n\n\n\n\n";
    }
    m_ScreenDebugLog.text = text;
  }

  /// <summary>
  /// Negative amounts are logged but still applied to the lifetime and current totals. Only
  /// positive amounts add to the per-round total.
  /// </summary>
  public void AddGold(int gold) {
    if (gold < 0) {
      Debug.LogError(" AddGold called with Negative Number! ");
    }
    m_Inventory["total_gold_earned"] += gold;
    if (gold > 0) {
      m_Inventory["round_gold_earned"] += gold;
    }
    m_Inventory["digger_gold"] += gold;
  }

  void SetCargo(int cargo, int maxCargo) {
    if (cargo + 1 == maxCargo) {
    }
    else if (cargo == maxCargo) {
    }
    // The display value is the free cargo space, so a capacity of 10 with 7 carried gives 3.
    m_Inventory["display_cargo"] = maxCargo - cargo;
  }

  void SetMoney(int money) {
  }

  /// <summary>
  /// Raises the lifetime and per-round depth records when beaten, then publishes the current depth
  /// for display.
  /// </summary>
  void SetDepth(int depth) {
    var highestDepth = m_Inventory["high_depth"];
    if (depth > highestDepth) {
      m_Inventory["high_depth"] = depth;
    }
    double roundHighDepth = m_Inventory["round_high_depth"];
    if (depth > roundHighDepth) {
      m_Inventory["round_high_depth"] = depth;
    }
    m_Inventory["display_depth"] = depth;
  }

  void SetScore(int score) {
  }

  void SetFuel(float fuel) {
    // The display copy is a percentage (0.25 becomes 25), while the gauge takes the raw fraction.
    m_Inventory["display_fuel"] = 100 * fuel;
    m_FuelGauge.fill = fuel;
  }

  void SetTemp(float temp) {
    m_TempGauge.fill = temp;
  }

  void SetHull(float hull) {
    m_HullGauge.fill = hull;
  }

  public void OnClick(int value) {
    // Value 0 is the pause button, 1 is extra fuel and 2 is dynamite.
    switch (value) {
    case 0: {
        if (!m_bIsPaused) {
          SoundSource2D.PlaySound("Button_Heavy");
          // The broadcast also reaches this object's own OnPauseGame, which is what sets the
          // paused state. A second press while paused does nothing.
          UnityEngine.Object[] objects = GameObject.FindObjectsOfType(typeof(GameObject));
          foreach (GameObject go in objects) {
            go.SendMessage("OnPauseGame", SendMessageOptions.DontRequireReceiver);
          }
        }
        break;
    }
    case 1: {
        OnUseExtraFuel();
        break;
    }      
    case 2: {
        OnDropDynamite();
        break;
    }
    }
  }

  void OnDropDynamite() {
    if (m_bIsPaused)
      return;
    // Needs at least one stick. The usage counters and stock change before the stick is spawned.
    if (m_Inventory["digger_dynamite"] <= 0) {
      return;
    }
    if (DynamiteStickPrefab == null) {
      DynamiteStickPrefab = Resources.Load("Dynamite");
    }
    m_Inventory.Increment("dynamite_used");
    m_Inventory.Increment("round_dynamite_used");
    m_Inventory.Decrement("digger_dynamite");
    // The stick spawns at the player's x and y, with z fixed at -1.
    var position = new Vector3(m_Player.transform.position.x, m_Player.transform.position.y, -1.0f);
    var o = Instantiate(DynamiteStickPrefab, position, Quaternion.identity);
    SoundSource2D.PlaySound("Button_Heavy");
    // Each spawned stick is removed eight seconds after the drop.
    Destroy(o, 8.0f);
  }

  void OnUseExtraFuel() {
    if (m_Inventory["digger_extrafuel"] <= 0) {
      return;
    }
    var fuelUpgrade = DiggerUpgrades.GetUpgradeByItem("digger_fuel_upgrade");
    double maxFuel = fuelUpgrade.m_Value;
    double fuel = m_Inventory["digger_fuel"];
    // A full tank refuses the canister, so none is consumed.
    if (fuel >= maxFuel)
      return;
    SoundSource2D.PlaySound("Button_Heavy");
    m_Inventory.Decrement("digger_extrafuel");
    fuel += 250;
    // Adds 250 and clamps to the maximum. For example, 900 with a 1000 maximum becomes 1000, and
    // the whole canister is still used up.
    fuel = Mathf.Min((float)fuel, (float)maxFuel);
    m_Inventory["digger_fuel"] = fuel;
  }

  /// <summary>
  /// Runs when the pause broadcast from OnClick reaches this object. It freezes time, shows the
  /// popup and disables touch controls.
  /// </summary>
  void OnPauseGame() {
    Debug.Log("Game Paused");
    m_bIsPaused = true;
    Time.timeScale = 0;
    m_PausePanel.SetActive(true);
    TouchManager.ControlsEnabled = false;
  }

  public void OnEnterGarage() {
    Debug.Log("Garage Opened");
    // Paused is set before the fade so Update stops overriding the time scale. Freezing, the
    // camera swap and the OnOpenGarage broadcast wait for the fade-out callback.
    m_bIsPaused = true;
    m_MainCamera.GetComponent<CameraController>().CameraFadeOut(() => {
      Time.timeScale = 0;
      m_MainCamera.SetActive(false);
      m_GarageCamera.SetActive(true);
      UnityEngine.Object[] objects = GameObject.FindObjectsOfType(typeof(GameObject));
      foreach (GameObject go in objects) {
        go.SendMessage("OnOpenGarage", SendMessageOptions.DontRequireReceiver);
      }
    });
  }

  void OnResumeGame() {
    Debug.Log("Game Resumed");
    m_bIsPaused = false;
    // Resets the scale to 1. Since paused is now false, the next Update reapplies m_TimeScale.
    Time.timeScale = 1;
    m_PausePanel.SetActive(false);
    m_GarageCamera.SetActive(false);
    m_MainCamera.SetActive(true);
    m_MainCamera.GetComponent<CameraController>().CameraFadeIn(() => {
    });
    TouchManager.ControlsEnabled = true;
  }

  public bool GetGameOver() {
    return m_GameOver;
  }

  public void TriggerOnDeath(string reasonForDeath) {
    // An extra life revives the player unless the reason is "TimeOver". A revive does not end the
    // game.
    if (m_Inventory["digger_extra_life"] > 0 && !reasonForDeath.Equals("TimeOver")) {
      UnityEngine.Object[] objects = GameObject.FindObjectsOfType(typeof(GameObject));
      foreach (GameObject go in objects) {
        go.SendMessage("OnRevive", SendMessageOptions.DontRequireReceiver);
      }

      GameObject spawner = GameObject.FindGameObjectWithTag("PlayerSpawner");
      PlayerSpawnerScript scr = spawner.GetComponent<PlayerSpawnerScript>();
      m_Player.transform.position = scr.GetReviveLocation();
      // Revival restores half of the upgraded fuel and hull, so a 1000 fuel upgrade gives 500, and
      // resets temperature to zero.
      m_Inventory["digger_fuel"] = DiggerUpgrades.GetUpgradeByItem("digger_fuel_upgrade").m_Value / 2;
      m_Inventory["digger_hull"] = DiggerUpgrades.GetUpgradeByItem("digger_hull_upgrade").m_Value / 2;
      m_Inventory["digger_temp"] = 0;
      m_Inventory.Decrement("digger_extra_life");
    }
    else {
      // Final death sends an analytics event with the reason and level, then broadcasts OnDeath
      // with the reason.
      Analytics.CustomEvent("OnDeath", new Dictionary<string, object>
                           {
        { "Reason", reasonForDeath },
        { "Level", Application.loadedLevelName }
      });

      UnityEngine.Object[] objects = GameObject.FindObjectsOfType(typeof(GameObject));
      foreach (GameObject go in objects) {
        go.SendMessage("OnDeath", reasonForDeath, SendMessageOptions.DontRequireReceiver);
      }
      m_GameOver = true;
      TouchManager.ControlsEnabled = false;
      string path = Application.persistentDataPath;
      string mainFile = path + "/save.json";
      // Both save files in persistent storage are removed. File.Delete does not throw when a file
      // is absent.
      System.IO.File.Delete(mainFile);
      string cargoFile = path + "/cargo.json";
      System.IO.File.Delete(cargoFile);
      Debug.Log("*** Death by " + reasonForDeath);
      m_bIsPaused = true;
      
      // After a five-unit countdown, the main camera fades out and its callback starts loading the
      // ScoreCard scene.
      gameObject.AddComponent<CountDown>().StartCountdown(5, () => {
        m_MainCamera.GetComponent<CameraController>().CameraFadeOut(() => {
          LoadingController.BeginLoad("ScoreCard");
        });
      });
    }
  }

  /// <summary>
  /// Follows the same shutdown as final death. It also stores 1 in the inventory under the current
  /// level's name and sends an OnWin event.
  /// </summary>
  public void OnWinGame() {
    m_GameOver = true;
    TouchManager.ControlsEnabled = false;
    string path = Application.persistentDataPath;
    string mainFile = path + "/save.json";
    System.IO.File.Delete(mainFile);
    string cargoFile = path + "/cargo.json";
    System.IO.File.Delete(cargoFile);
    Debug.Log("You WIN!");
    m_Inventory[Application.loadedLevelName] = 1;
    m_bIsPaused = true;
    Analytics.CustomEvent("OnWin", new Dictionary<string, object>
                         {
      { "Level", Application.loadedLevelName }
    });
    gameObject.AddComponent<CountDown>().StartCountdown(5, () => {
      m_MainCamera.GetComponent<CameraController>().CameraFadeOut(() => {
        LoadingController.BeginLoad("ScoreCard");
      });
    });
  }

  void OnLoadingFinished() {
    // Pauses the menu sound source when this object receives OnLoadingFinished.
    MenuSoundSource.Pause();
  }
}
