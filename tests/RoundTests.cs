// Rounds (new round, continue, drive, dig, cargo, sell, gas station, garage, dynamite, fuel can, fuel,
// temperature) played through the example's commands, then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Round tests, each started through Start or a new Play. The static helpers read whatever scene
/// the current Play runs, through Play.Find and Play.Obj. Tests run one at a time, as Play's
/// assembly attribute sets, so there is only ever one live scene. The playfield's private state is
/// read by reflection through F.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// Width of the playfield in cells. A cell's key is row * W + x, so key / W gives the row and
    /// key % W the column. For example, cell (5, 1) is 1 * 32 + 5 = 37. Every key and position
    /// below is computed this way.
    /// </summary>
    public const int W = 32;

    /// <summary>A Level_Farm round (seeded) whose cells x 0..9, rows 0..5 (round the spawn) hold no tunnel.</summary>
    public static Play Start()
    {
        // Tries seeds 2, 3, 4 and so on until one generates a level that fits, with no upper
        // bound. The caller gets that Play still open and owns its disposal.
        for (int seed = 2; ; seed++)
        {
            // The seed is set before Play starts the scene, so the level generated as the scene
            // starts draws from it.
            UnityEngine.Random.InitState(seed);
            Play p = new Play("Level_Farm");
            // Rejects the level if any tunnel key falls in rows 0..5 and columns 0..9. Key 37 (row
            // 1, column 5) rejects the seed; key 170 (row 5, column 10) does not. Tests that dig
            // round the spawn at columns 4..6 rely on those cells being solid.
            if (!Tunnels.Keys.Any(k => k / W <= 5 && k % W <= 9)) return p;
            // A rejected session is disposed so its log handler is unhooked before the next
            // attempt.
            p.Dispose();
        }
    }

    /// <summary>
    /// Reads an instance field, public or not, by exact name. A missing name makes GetField return
    /// null and GetValue then throws. A wrong T throws on the cast.
    /// </summary>
    public static T F<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o); }
    /// <summary>
    /// FindObjectOfType returns a single BlockController. With two layers, Tunnels, Finds and Dug
    /// see only one of them, so the two-layer test collects both layers itself.
    /// </summary>
    public static BlockController Blocks { get { return Play.Find<BlockController>(); } }
    /// <summary>
    /// The live tunnel map: key is the cell key, value is the neighbour bit mask that the mask
    /// tests check. It is not a copy, so it changes as the round digs.
    /// </summary>
    public static SortedDictionary<int, int> Tunnels { get { return F<SortedDictionary<int, int>>(Blocks, "m_tunnels"); } }
    /// <summary>
    /// The live map from cell key to the id of the find buried there. A cell with no entry digs as
    /// dirt, as the dig tests' kd_Dirt counts show.
    /// </summary>
    public static Dictionary<int, string> Finds { get { return F<Dictionary<int, string>>(Blocks, "m_diggins"); } }
    /// <summary>
    /// A null id removes the entry, turning the cell into dirt; removing a missing key does
    /// nothing. Any other id overwrites what generation placed.
    /// </summary>
    public static void Put(int x, int row, string id) { if (id == null) Finds.Remove(row * W + x); else Finds[row * W + x] = id; }
    public static bool Dug(int x, int row) { return Tunnels.ContainsKey(row * W + x); }
    public static GameObject Digger { get { return Play.Obj("Digger(Clone)"); } }
    public static Vector3 Pos { get { return Digger.transform.position; } }
    public static CargoComponent Cargo { get { return Digger.GetComponent<CargoComponent>(); } }
    /// <summary>Texts of the active flair and warning texts (pool objects).</summary>
    public static List<string> Flairs() { return UnityEngine.Object.FindObjectsOfType<FlairTextEffect>().Select(f => f.GetComponent<TextMeshPro>().text).ToList(); }
    /// <summary>
    /// An inactive farmer reads as "", so Contains checks fail and DoesNotContain checks pass while
    /// the message is hidden.
    /// </summary>
    public static string Farmer(string who) { GameObject f = Play.Obj(who); return f.activeInHierarchy ? f.GetComponentInChildren<TextMeshPro>().text : ""; }
    /// <summary>One dig (2 s at drill level 1): press the key until the dig starts, then let it run.</summary>
    public static void Dig(Play p, string key, float press = 0.1f) { p.Hold(key, press); p.Hold("-", 2.1f); }
    /// <summary>
    /// Counts matching log lines rather than just finding one, so tests can assert that an event
    /// happened exactly once.
    /// </summary>
    public static int Count(Play p, string part) { return p.Log.Count(l => l.Contains(part)); }

    // New round: the level is generated and built, the digger spawned, the inventory reset, saves written.
    [Fact]
    public void NewRoundGeneratesLevelSpawnsDiggerResetsInventoryAndSaves()
    {
        // A fresh save folder, so the round below starts with no save.json.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // A stale inventory with non-default values, so the reset is visible: gold 5000 becomes
        // 200, fuel upgrade 3 becomes 1, dynamite 4 becomes 0 and score 77 becomes 0.
        File.WriteAllText(Path.Combine(dir, "inv.json"), "{\"m_table\":{\"digger_gold\":5000,\"digger_score\":77,\"digger_fuel_upgrade\":3,\"digger_dynamite\":4},\"m_max\":{}}");
        UnityEngine.Random.InitState(2);
        using (Play p = new Play("Level_Farm", dir))
        {
            Assert.Equal("Level_Farm", p.Do("scene"));
            Assert.False(p.Logged("Loaded Level Data"));
            Dictionary<int, GameObject> blocks = F<Dictionary<int, GameObject>>(Blocks, "m_blocks");
            // Every cell of the 32 x 200 field is either a block or a tunnel. With the next
            // assert, no cell is both, so the two counts add up to exactly 6400.
            Assert.Equal(W * 200, blocks.Count + Tunnels.Count);
            Assert.Empty(blocks.Keys.Intersect(Tunnels.Keys));
            Assert.InRange(Tunnels.Count, 50, 120);
            Assert.True(Finds.Count > 200);
            // The bottom row runs from key 199 * 32 = 6368 to 6399, and all of it is the blocking
            // find.
            Assert.All(Enumerable.Range(199 * W, W), i => Assert.Equal("kd_Blocking", Finds[i]));
            Assert.Equal("kd_Blocking", blocks[199 * W].name.Replace("(Clone)", ""));
            // A block stands at the centre of its cell, with y going down by row. Key 37, for
            // example, sits at (5.5, -1.5, 0).
            Assert.All(blocks, b => Assert.Equal(new Vector3(b.Key % W + 0.5f, -(b.Key / W) - 0.5f, 0f), b.Value.transform.position));
            // The digger spawns above column 5's centre, slightly below 0.5 while it settles.
            Assert.Equal(5.5f, Pos.x);
            Assert.InRange(Pos.y, 0.45f, 0.5f);
            Assert.Equal(-2f, Pos.z);
            Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
            Assert.Equal("digger_dynamite=0\ndigger_fuel=600\ndigger_fuel_upgrade=1\ndigger_gold=200\ndigger_hull=100\ndigger_score=0",
                p.Do("show digger_dynamite digger_fuel digger_fuel_upgrade digger_gold digger_hull digger_score"));
            string save = File.ReadAllText(Path.Combine(dir, "save.json"));
            Assert.Contains("\"m_LevelName\": \"Level_Farm\"", save);
            Assert.Contains("\"m_DigginSet\": \"Farm\"", save);
            Assert.Contains("\"digger_gold\": 200.0", File.ReadAllText(Path.Combine(dir, "inv.json")));
            p.Hold("-", 0.5f);
            // Half a second later it rests at y 0.3. The other tests wait for this before digging.
            Assert.Equal(0.3f, Pos.y, 2);
        }
    }

    // Continue from save.json and cargo.json through the main menu's Continue.
    [Fact]
    public void ContinueRestoresLevelDiggerCargoAndInventory()
    {
        string dir;
        Dictionary<int, string> finds;
        using (Play p = Start())
        {
            dir = p.SaveDir;
            // Clearing the find under the spawn makes the first dig plain dirt.
            Put(5, 0, null);
            // Lets the digger settle to y 0.3 before the dig, or the dig key would press while it
            // is still dropping.
            p.Hold("-", 0.3f);
            Dig(p, "S");
            p.Do("call Digger(Clone) AddCargo kd_TinSM");
            p.Do("call Digger(Clone) AddCargo kd_TinSM");
            p["digger_gold"] = 777;
            // A copy, because Finds is the live map and the next session replaces it.
            finds = new Dictionary<int, string>(Finds);
            Assert.Equal("bye", p.Do("quit"));
        }
        using (Play p = new Play("MainMenuV2", dir))
        {
            // With a save present, selecting the level opens the continue/new-game choice instead
            // of loading.
            p.Do("call MenuCamera OnSelect Level_Farm");
            p.Do("call MenuCamera OnConfirmContinue");
            // Two seconds covers the fade, the loading screen and the level start.
            p.Hold("-", 2);
            Assert.Equal("Level_Farm", p.Do("scene"));
            Assert.True(p.Logged("Loaded Level Data"));
            Assert.False(p.Logged("Reset Player Data!"));
            Assert.True(Dug(5, 0));
            Assert.Equal(finds, Finds);
            Assert.Equal(5.5f, Pos.x, 2);
            // -0.7 is the resting height one cell below the surface's 0.3, where a dig down leaves
            // the digger.
            Assert.Equal(-0.7f, Pos.y, 1);
            Assert.Equal(2, Cargo.GetCargoUsed());
            Assert.Equal(777, p["digger_gold"]);
            p.Do("call Digger(Clone) SellCargo");
            // The two small tin sell for 10 each: 777 + 20 = 797.
            Assert.Equal(797, p["digger_gold"]);
        }
    }

    // In a playfield of two 50-row layers each layer's bottom row is bedrock, and each layer saves
    // its cells to a file of its own and gets them back on continuing.
    [Fact]
    public void LayersKeepTheirOwnBottomRowAndSaves()
    {
        CommandConsole.Setup();
        // Builds the first level, then shrinks the field to 50 rows and splits it into two layers
        // of 50. The existing BlockController covers rows 0..49 and a second one covers rows
        // 50..99.
        Host.RegisterScene("TwoLayers", () =>
        {
            LevelScene.Build(LevelScene.Levels[0]);
            GameObject field = GameObject.FindGameObjectWithTag("PlayField");
            field.GetComponent<PlayfieldController>().m_size = new Vector2(W, 50);
            BlockController top = field.GetComponentInChildren<BlockController>();
            // A layer's centre: x is half of the 32 columns, and y is -25, half of its 50 rows.
            top.transform.localPosition = new Vector3(W * 0.5f, -25f, 0f);
            GameObject below = new GameObject("Blocks2");
            below.transform.parent = field.transform;
            // -75 is one layer (50) plus half a layer (25) further down.
            below.transform.localPosition = new Vector3(W * 0.5f, -75f, 0f);
            BlockController b = below.AddComponent<BlockController>();
            // The new layer copies the first one's tunnel set and hole count before its own
            // start-up generation uses them.
            b.m_TunnelSet = top.m_TunnelSet;
            b.m_holeCount = top.m_holeCount;
        });
        // Sorting by object name keeps the two layers in the same order in both sessions, and
        // copying freezes each map before the session ends.
        Func<List<Dictionary<int, string>>> layers = () => UnityEngine.Object.FindObjectsOfType<BlockController>().OrderBy(l => l.name)
            .Select(l => new Dictionary<int, string>(F<Dictionary<int, string>>(l, "m_diggins"))).ToList();
        string dir;
        List<Dictionary<int, string>> finds;
        using (Play p = new Play("TwoLayers"))
        {
            dir = p.SaveDir;
            finds = layers();
            Assert.Equal(2, finds.Count);
            // Row 49 is each layer's own bottom row, keys 1568 to 1599, and it is blocking in both
            // layers.
            Assert.All(finds, f => Assert.All(Enumerable.Range(49 * W, W), i => Assert.Equal("kd_Blocking", f[i])));
            // The second layer writes a file named after its object, and its contents differ from
            // the first layer's.
            Assert.NotEqual(File.ReadAllText(Path.Combine(dir, "save.json")), File.ReadAllText(Path.Combine(dir, "save_Blocks2.json")));
        }
        using (Play p = new Play("TwoLayers", dir))
        {
            Assert.True(p.Logged("Loaded Level Data"));
            Assert.Equal(finds, layers());
        }
    }

    // An empty or cut-off inv.json or cargo.json (a save cut short) counts as no save: the inventory
    // starts from its defaults and the level continues with an empty hold.
    [Fact]
    public void EmptyOrCutOffSavesCountAsNone()
    {
        string dir;
        // Only the round's start-up saves are kept; the session ends without quitting.
        using (Play p = Start())
            dir = p.SaveDir;
        // An inventory cut off in the middle of a value.
        File.WriteAllText(Path.Combine(dir, "inv.json"), "{\"m_table\":{\"digger_gold\":");
        File.WriteAllText(Path.Combine(dir, "cargo.json"), "");
        using (Play p = new Play("Level_Farm", dir))
        {
            Assert.True(p.Logged("Loaded Level Data"));
            Assert.False(p.Logged("Exception:"));
            // The inventory fell back to its defaults; the options test shows 0.75 as the default
            // music volume.
            Assert.Equal(0.75, p["options_music_volume"]);
            Assert.Equal(0, Cargo.GetCargoUsed());
        }
    }

    // Drive, turn, thrust and fall with the keyboard profile; the depth follows the digger.
    [Fact]
    public void DriveTurnThrustFallAndDepthFollowsDigger()
    {
        using (Play p = Start())
        {
            PlayerController pc = Digger.GetComponent<PlayerController>();
            Put(5, 0, null);
            p.Hold("-", 0.3f);
            Dig(p, "S");
            // One dig down moves from the surface resting height of 0.3 to -0.7, one cell lower.
            Assert.Equal(-0.7f, Pos.y, 2);
            Assert.Equal(0.7, p["digger_depth"], 3);
            // The displayed depth is the depth times ten, truncated: 0.7 gives 7.
            Assert.Equal((int)(p["digger_depth"] * 10), p["display_depth"]);
            p.Hold("W", 1.3f);
            Assert.Equal("Fly", pc.GetCurrentAnimationClipName());
            Assert.True(Pos.y > 0.3f);
            // Above the surface the depth reads 0 rather than a negative value.
            Assert.Equal(0, p["digger_depth"]);
            p.Hold("W,D", 0.8f);
            p.Hold("-", 0.3f);
            Assert.Equal("Fall", pc.GetCurrentAnimationClipName());
            p.Hold("-", 1.7f);
            Assert.Equal(0.3f, Pos.y, 2);
            Assert.True(pc.OnGround() && pc.m_IsFacingLeft);
            float x = Pos.x;
            p.Hold("D", 1);
            Assert.False(pc.m_IsFacingLeft);
            Assert.True(Digger.GetComponent<SpriteRenderer>().flipX);
            Assert.True(Pos.x > x + 1);
            Assert.Equal("Drive", pc.GetCurrentAnimationClipName());
            // The arrow keys drive as the letter keys do.
            p.Hold("LeftArrow", 1.2f);
            Assert.True(pc.m_IsFacingLeft);
            Assert.True(Digger.GetComponent<Rigidbody2D>().velocity.x < -1);
            // The round's fuel counter matches what left the tank, since the tank started at 600
            // and nothing refilled it.
            Assert.Equal(600 - p["digger_fuel"], p["round_fuel_used"], 0.01);
        }
    }

    // Dig down, left and right: tunnels and their masks, finds into cargo, score and combos, new-find flair, counters.
    [Fact]
    public void DigDownLeftRightCollectsScoresAndLinksTunnels()
    {
        using (Play p = Start())
        {
            // Row 0 at column 5 is dirt, with small tin below it. Medium tin is to the left of the
            // tin and dirt to its right, so each dig's score and combo can be traced.
            Put(5, 0, null); Put(5, 1, "kd_TinSM"); Put(4, 1, "kd_TinMD"); Put(6, 1, null);
            p.Hold("-", 0.3f);
            Dig(p, "S");
            // Dirt scores 10 and sets the combo to 1.
            Assert.Equal("10 1 1", p["digger_score"] + " " + p["bComboDig"] + " " + p["kd_Dirt"]);
            Dig(p, "S");
            // Small tin at row 1 with combo 1 scores 100 x 1 x 1 = 100, so the score is 110 and
            // the combo 2.
            Assert.Equal("110 2 1 1", p["digger_score"] + " " + p["bComboDig"] + " " + p["kd_TinSM"] + " " + p["digger_cargo"]);
            NewDigginFlairController nf = Play.Find<NewDigginFlairController>();
            Assert.Equal("kd_TinSM", nf.m_DigginSprite.sprite.texture.name);
            Assert.True(nf.m_Text.color.a > 0.5f);
            Assert.Contains("+100", Flairs());
            // The longer press lets the digger turn before the dig starts. Medium tin at row 1
            // with combo 2 scores 100 x 1 x 2 = 200, giving 310.
            Dig(p, "A", 0.6f);
            Assert.Equal("310 3 1 2", p["digger_score"] + " " + p["bComboDig"] + " " + p["kd_TinMD"] + " " + p["digger_cargo"]);
            Assert.Equal(4.3f, Pos.x, 2);
            // Driving right passes through the open (5,1) and digs the dirt at (6,1): +10 for 320,
            // and the combo drops back to 1.
            Dig(p, "D", 1.2f);
            Assert.Equal("320 1", p["digger_score"] + " " + p["bComboDig"]);
            Assert.Equal(6.7f, Pos.x, 2);
            // The combo record is 2, not 3, because the medium tin was scored at combo 2 and the
            // combo only rose to 3 afterwards.
            Assert.Equal("4 4 2 2 2 320", string.Join(" ", new[] { "round_blocks_dug", "total_blocks_dug", "round_diggins_dug", "kd_Dirt", "high_dig_combo", "high_score" }.Select(k => p[k])));
            Assert.Equal(new Dictionary<string, int> { { "kd_TinSM", 1 }, { "kd_TinMD", 1 } }, F<Dictionary<string, int>>(Cargo, "m_Cargo"));
            // (5,0) opens to the sky and down, left-down, right-down; (5,1) up, left, right; (4,1) up-right, right; (6,1) up-left, left.
            Dictionary<int, Transform> objs = F<Dictionary<int, Transform>>(Blocks, "m_tunnelObjs");
            // Each row is x, row, expected mask. The bits are up-left 128, up 1, up-right 2, left
            // 64, right 4, down-left 32, down 16, down-right 8. Row 0 adds 131 (the three upward
            // bits) for the sky. So (5,0) is 131 | 16 | 32 | 8 = 187, and (5,1) is 1 | 64 | 4 =
            // 69.
            foreach (int[] c in new[] { new[] { 5, 0, 131 | 16 | 32 | 8 }, new[] { 5, 1, 1 | 64 | 4 }, new[] { 4, 1, 2 | 4 }, new[] { 6, 1, 128 | 64 } })
            {
                int i = c[1] * W + c[0];
                Assert.Equal(c[2], Tunnels[i]);
                // The tunnel piece is chosen by looking the mask up in TunnelTable.
                Assert.Equal("Tunnel_" + Blocks.TunnelTable[c[2]] + "(Clone)", objs[i].name);
                Assert.Equal(new Vector3(c[0] + 0.5f, -c[1] - 0.5f, 0f), objs[i].position);
            }
        }
    }

    // Full cargo: the cargo tutorial one slot before full, "Cargo Full!" on the filling find, later finds lost.
    [Fact]
    public void FullCargoWarnsAndLosesTheFind()
    {
        using (Play p = Start())
        {
            Put(5, 0, "kd_IronSM");
            p.Hold("-", 0.3f);
            // Eight small tin fill 8 of the 10 starting slots.
            for (int i = 0; i < 8; i++) p.Do("call Digger(Clone) AddCargo kd_TinSM");
            Assert.DoesNotContain("Cargo hold", Farmer("MrFarmer"));
            // The ninth, one slot before full, brings the cargo tutorial.
            p.Do("call Digger(Clone) AddCargo kd_TinSM");
            Assert.Contains("Cargo hold", Farmer("MrFarmer"));
            Assert.Equal(1, p["show_cargo_tutorial"]);
            Assert.DoesNotContain("Cargo Full!", Flairs());
            // The tenth fills the hold and shows the full warning.
            p.Do("call Digger(Clone) AddCargo kd_TinSM");
            Assert.Contains("Cargo Full!", Flairs());
            // Digging the buried iron with a full hold opens the cell. The iron still spawns in
            // the world, but it is not counted or stored. The dig scores 10, and the warning is
            // not shown a second time.
            Dig(p, "S");
            Assert.True(Dug(5, 0));
            Assert.Equal(0, p["kd_IronSM"]);
            Assert.Equal(10, p["digger_cargo"]);
            Assert.Equal(10, p["digger_score"]);
            Assert.Equal(1, p["round_diggins_dug"]);
            Assert.Equal(1, Flairs().Count(t => t == "Cargo Full!"));
            Assert.True(p.Logged("*** Cargo Full ***"));
            Assert.NotNull(Play.Obj("kd_IronSM(Clone)"));
        }
    }

    // Sell cargo: SellCargoItem sells one stack, SellCargo the rest; gold, sold flair and coins.
    [Fact]
    public void SellCargoItemAndSellCargoPayGoldWithFlairAndCoins()
    {
        using (Play p = Start())
        {
            foreach (string id in new[] { "kd_GoldSM", "kd_GoldSM", "kd_GoldSM", "kd_TinMD" })
                p.Do("call Digger(Clone) AddCargo " + id);
            // Sells only the first stack: three small gold at 100 each is $300, so gold goes from
            // 200 to 500 and one item is left.
            p.Do("call Digger(Clone) SellCargoItem");
            Assert.Equal("500 1 300", p["digger_gold"] + " " + p["digger_cargo"] + " " + p["round_gold_earned"]);
            Assert.Equal("3 X 100 = $300", Play.Obj("SoldDigginSpawner (kd_GoldSM)").GetComponent<TextMeshPro>().text);
            Assert.Equal("$300", Play.Obj("SellFlair (kd_GoldSM)").GetComponent<TextMeshPro>().text);
            // The sale of $300 drops six coins, which are gone again after 2.5 seconds.
            Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<CoinDropAction>().Length);
            p.Hold("-", 2.5f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<CoinDropAction>());
            p.Do("call Digger(Clone) SellCargo");
            // The medium tin remaining sells for $20, bringing gold to 520 and both earned
            // counters to 320.
            Assert.Equal("520 0 320 320", p["digger_gold"] + " " + p["digger_cargo"] + " " + p["round_gold_earned"] + " " + p["total_gold_earned"]);
            Assert.Equal("$20", Play.Obj("SellFlair (kd_TinMD)").GetComponent<TextMeshPro>().text);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CoinDropAction>());
            Assert.True(p.Logged("Money Earned 20"));
            Assert.Equal(0, Cargo.GetCargoUsed());
        }
    }

    // Refuel at the gas station: 40 fuel for $20 a tick up to the tank, a price flair and the FSM's bound cost
    // variable; short of gold, what it buys.
    [Fact]
    public void GasStationSellsFuelForGoldUpToTheTank()
    {
        using (Play p = Start())
        {
            // Keeps a reference to the gas station FSM's cost variable, so the value it last set
            // can be read after the ticks.
            HutongGames.PlayMaker.FsmInt cost = ((HutongGames.PlayMaker.Actions.TickGasStation)Play.Obj("GasStation").GetComponent<PlayMakerFSM>().m_Actions[0]).CostThisTick;
            p["digger_fuel"] = 300;
            // Seven seconds of driving right reaches the station at x 28..32.
            p.Hold("D", 7);
            Assert.InRange(Pos.x, 28f, 32f);
            p.Hold("-", 1.2f);
            Assert.True(p["digger_fuel"] > 300);
            // Fuel gained is twice the gold spent. After one tick, for example, gold is 180 and
            // fuel 340: 300 - 340 = -40 = 2 x (180 - 200).
            Assert.Equal(300 - p["digger_fuel"], 2 * (p["digger_gold"] - 200));
            Assert.Contains("$20", Flairs());
            Assert.Equal(20, cost.Value);
            Assert.True(p.Logged("event FuelPurchased"));
            // 300 fuel short takes seven full ticks (280 fuel for $140) plus a last tick of 20
            // fuel for $10. That leaves 600 fuel and 200 - 150 = $50.
            p.Hold("-", 11);
            Assert.Equal(600, p["digger_fuel"]);
            Assert.Equal(50, p["digger_gold"]);
            Assert.Contains("$10", Flairs());
            p["digger_fuel"] = 500;
            // With no gold the station sells nothing.
            p["digger_gold"] = 0;
            p.Hold("-", 1.5f);
            Assert.Equal(500, p["digger_fuel"]);
            // Short of gold: $5 buys 10 fuel.
            p["digger_gold"] = 5;
            p.Hold("-", 2f);
            Assert.Equal("digger_fuel=510\ndigger_gold=0", p.Do("show digger_fuel digger_gold"));
        }
    }

    // The barn opens the garage when the digger stops inside; stations, purchases, labels, exit resumes.
    [Fact]
    public void GarageOpensFromBarnBuysAndResumes()
    {
        using (Play p = Start())
        {
            // Ten hull points missing, so the repair has a price: $30, or $3 a point.
            p["digger_hull"] = 90;
            // One second left is not yet far enough to stop inside the barn; the longer hold is.
            p.Hold("A", 1);
            Assert.True(Pos.x < 4.3f);
            Assert.False(p.Logged("Garage Opened"));
            p.Hold("A", 1.5f);
            Assert.True(p.Logged("Garage Opened"));
            p.Hold("-", 1.5f);
            GarageController g = Play.Find<GarageController>();
            Assert.NotNull(g);
            Assert.False(Play.Obj("_Main Camera").activeSelf);
            // The garage pauses the round: the main camera is off and time is stopped.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("$200 $150 $30", g.m_GoldText.text + " " + g.m_HullCostText.text + " " + g.m_RepairCostText.text);
            p.Do("call MainGarageCamera RightPressed");
            p.Hold("-", 1);
            Assert.Equal("210 197 -10", p.Do("pos MainGarageCamera"));
            p.Do("call MainGarageCamera OnBuy repair");
            Assert.Equal("digger_gold=170\ndigger_hull=100", p.Do("show digger_gold digger_hull"));
            // The hull upgrade charges $150, so 170 becomes 20. It raises the level to 2 and
            // leaves the larger hull full at 125.
            p.Do("call MainGarageCamera OnBuy hull");
            p.Hold("-", 0.1f);
            Assert.Equal("digger_gold=20\ndigger_hull=125\ndigger_hull_upgrade=2", p.Do("show digger_gold digger_hull digger_hull_upgrade"));
            Assert.Equal("$20 $600 $0", g.m_GoldText.text + " " + g.m_HullCostText.text + " " + g.m_RepairCostText.text);
            Assert.Equal("Current:\nStandard\nNext:\nImproved", g.m_HullNoteText.text);
            p.Do("call MainGarageCamera ItemsPressed");
            p.Do("call MainGarageCamera OnBuy 1up");
            p.Do("call MainGarageCamera OnBuy tnt");
            // The gold stays at 20 while each of the three item counts rises to 1.
            p.Do("call MainGarageCamera OnBuy refuel");
            p.Hold("-", 1);
            Assert.Equal("200 200 -10", p.Do("pos MainGarageCamera"));
            Assert.Equal("digger_dynamite=1\ndigger_extra_life=1\ndigger_extrafuel=1\ndigger_gold=20",
                p.Do("show digger_dynamite digger_extra_life digger_extrafuel digger_gold"));
            Assert.Equal("x1", g.m_TnTCountText.text);
            p.Do("call MainGarageCamera OnExitPressed 0");
            p.Hold("-", 0.5f);
            Assert.True(Play.Obj("_Main Camera").activeSelf);
            Assert.False(Play.Obj("MainGarageCamera").activeSelf);
            // Leaving the garage restores the main camera and normal time, so driving works again.
            Assert.Equal(1f, Time.timeScale);
            float x = Pos.x;
            p.Hold("D", 1);
            Assert.True(Pos.x > x + 0.5f);
        }
    }

    // Dynamite: Q drops a stick, the fuse blows the cells around it, shakes the camera, hurts and pushes the digger.
    [Fact]
    public void DynamiteBlastsCellsShakesCameraHurtsAndPushesDigger()
    {
        using (Play p = Start())
        {
            p.Hold("-", 0.3f);
            // With no dynamite held, Q drops nothing.
            p.Hold("Q", 0.05f);
            Assert.Null(Play.Obj("Dynamite(Clone)"));
            p["digger_dynamite"] = 1;
            p.Hold("Q", 0.05f);
            GameObject stick = Play.Obj("Dynamite(Clone)");
            Assert.NotNull(stick);
            Assert.Equal("0 1", p["digger_dynamite"] + " " + p["dynamite_used"]);
            Assert.Equal(new Vector3(5.5f, 0.3f, -1f), stick.transform.position);
            // A short press left moves the digger off the stick before the fuse runs out.
            p.Hold("A", 0.05f);
            p.Hold("-", 2.7f);
            Assert.False(Dug(5, 0));
            Rigidbody2D rb = Digger.GetComponent<Rigidbody2D>();
            float shake = 0, vx = 0;
            // Steps one frame at a time, for up to 40 frames, until the blast first takes hull.
            // Along the way it records the largest shake time and the last horizontal speed.
            for (int i = 0; i < 40 && p["digger_hull"] == 100; i++)
            {
                p.Hold("-", 1 / 60f);
                shake = Math.Max(shake, stick.GetComponent<CameraShake>().shakeTime);
                vx = rb.velocity.x;
            }
            Assert.True(shake > 0.3f);
            Assert.InRange(p["digger_hull"], 85, 99);
            Assert.True(vx < -1f);
            // The blast opens the stick's cell and its two neighbours in the row, but not cells
            // two columns away or the one below.
            Assert.True(Dug(4, 0) && Dug(5, 0) && Dug(6, 0));
            Assert.False(Dug(3, 0) || Dug(7, 0) || Dug(5, 1));
            Assert.True(Play.Obj("Explosion(Clone)") != null);
        }
    }

    // The extra fuel can (E) adds 250 up to the tank; a full tank refuses it.
    [Fact]
    public void ExtraFuelCanAdds250UpToTheTank()
    {
        using (Play p = Start())
        {
            p["digger_extrafuel"] = 2;
            p["digger_fuel"] = 100;
            p.Hold("E", 0.05f);
            // 100 + 250 = 350, using one can.
            Assert.Equal("digger_extrafuel=1\ndigger_fuel=350", p.Do("show digger_extrafuel digger_fuel"));
            p["digger_fuel"] = 600;
            p.Hold("E", 0.05f);
            // A full tank refuses the can, and the count stays at 1.
            Assert.Equal("digger_extrafuel=1\ndigger_fuel=600", p.Do("show digger_extrafuel digger_fuel"));
            p["digger_fuel"] = 500;
            p.Hold("E", 0.05f);
            // From 500 the can is used but the tank stops at 600.
            Assert.Equal("digger_extrafuel=0\ndigger_fuel=600", p.Do("show digger_extrafuel digger_fuel"));
            p["digger_fuel"] = 100;
            p.Hold("E", 0.05f);
            // With no cans left, E changes nothing.
            Assert.Equal(100, p["digger_fuel"]);
        }
    }

    // Fuel burns by state (nothing at the surface or idle, 10/s digging, 3.3/s flying); low-fuel warning and tutorial.
    [Fact]
    public void FuelBurnsByStateAndWarnsWhenLow()
    {
        using (Play p = Start())
        {
            // Flying and falling at the surface burns no fuel.
            p.Hold("W", 0.5f);
            p.Hold("-", 2);
            Assert.Equal(600, p["digger_fuel"]);
            Put(5, 0, null);
            Dig(p, "S");
            Assert.InRange(600 - p["digger_fuel"], 12, 16); // 10/s once below the surface (the last 70% of the dig)
            double fuel = p["digger_fuel"];
            p.Hold("-", 1);
            Assert.Equal(fuel, p["digger_fuel"]);
            p.Hold("W", 0.3f);
            // Flying burns about 3.3 a second: 0.3 s x 3.3 is about 1.
            Assert.InRange(fuel - p["digger_fuel"], 0.8, 1.2);
            Assert.Equal(600 - p["digger_fuel"], p["round_fuel_used"], 0.01);
            p.Hold("-", 1);
            // Set just above the warning level. Idling burns nothing, so no warning appears until
            // the W press takes the tank below 150.
            p["digger_fuel"] = 150.5;
            p.Hold("-", 0.5f);
            Assert.DoesNotContain("fuel meter", Farmer("MsFarmer"));
            Assert.DoesNotContain("Fuel Low!", Flairs());
            p.Hold("W", 0.3f);
            Assert.True(p["digger_fuel"] < 150);
            Assert.Contains("Fuel Low!", Flairs());
            Assert.Contains("fuel meter", Farmer("MsFarmer"));
            Assert.Equal(1, p["show_fuel_tutorial"]);
        }
    }

    // Temperature follows depth, drilling heats it, overheating warns (tutorial, smoke) and costs hull.
    [Fact]
    public void TemperatureFollowsDepthDrillingHeatsAndOverheatHurts()
    {
        using (Play p = Start())
        {
            Put(5, 0, null); Put(5, 1, null);
            p.Hold("-", 0.3f);
            Dig(p, "S");
            // Drilling one cell heats the digger to about 2, well above its 0.7 depth.
            Assert.InRange(p["digger_temp"], 1.8, 2.3);
            p.Hold("-", 3);
            // Left idle, the temperature settles to the depth, to one decimal.
            Assert.Equal(p["digger_depth"], p["digger_temp"], 1);
            // 37 is below the warning level and 39 above it. At 39 the warning shows but no hull
            // is lost yet.
            p["digger_temp"] = 37;
            p.Hold("-", 0.1f);
            Assert.DoesNotContain("temp meter", Farmer("MrFarmer"));
            Assert.False(Digger.GetComponent<TempComponent>().SmokeEffect.isPlaying);
            p["digger_temp"] = 39;
            p.Hold("-", 0.1f);
            Assert.Contains("temp meter", Farmer("MrFarmer"));
            Assert.Contains("Temp Warning!", Flairs());
            Assert.True(Digger.GetComponent<TempComponent>().SmokeEffect.isPlaying);
            Assert.Equal(100, p["digger_hull"]);
            // Drilling at 50 costs 20 to 30 hull over the roughly two-second dig.
            p["digger_temp"] = 50;
            Dig(p, "S");
            Assert.InRange(p["digger_hull"], 70, 80);
        }
    }

    // Death by fuel (burnt to 0) and by heat (hull burnt to 0): once, game over, saves deleted.
    [Theory]
    [InlineData("Fuel")]
    [InlineData("Temp")]
    public void FuelAndHeatDeathsEndTheRoundOnce(string reason)
    {
        using (Play p = Start())
        {
            Put(5, 0, null); Put(5, 1, null);
            p.Hold("-", 0.3f);
            Dig(p, "S");
            p.Do("call Digger(Clone) AddCargo kd_TinSM");
            // The focus command leaves the save files written, as the next assert checks.
            p.Do("focus");
            Assert.True(File.Exists(Path.Combine(p.SaveDir, "cargo.json")));
            // Fuel 1 is burnt by half a second of flying. For heat, hull 3 is burnt away by a dig
            // at 50 degrees.
            if (reason == "Fuel") { p["digger_fuel"] = 1; p.Hold("W", 0.5f); }
            else { p["digger_temp"] = 50; p["digger_hull"] = 3; Dig(p, "S"); }
            p.Hold("-", 1);
            // A further second of frames after the death still logs it only once.
            Assert.Equal(1, Count(p, "*** Death by " + reason));
            Assert.Equal(reason == "Temp", p.Logged("!!! OverHeat Death !!!"));
            Assert.Equal(0, p[reason == "Fuel" ? "digger_fuel" : "digger_hull"]);
            Assert.True(Play.Find<GameController>().GetGameOver());
            Assert.True(Digger.GetComponent<Animator>().GetBool("Dead"));
            Assert.False(File.Exists(Path.Combine(p.SaveDir, "save.json")));
            Assert.False(File.Exists(Path.Combine(p.SaveDir, "cargo.json")));
        }
    }

    // Every tunnel's mask names exactly its tunnel neighbours (row 0 also opens to the sky), generated
    // or dug, in the middle, at the side walls and next to earlier tunnels; its piece follows the mask.
    [Fact]
    public void TunnelMasksMatchNeighboursEverywhere()
    {
        using (Play p = Start())
        {
            PlayfieldController field = Play.Find<PlayfieldController>();
            // Opens a cross round (5,3) before its centre, then (0,0) and (1,1) at the left wall
            // and diagonal, and (0,2) on the wall. Each must be solid, so each call returns true.
            int[][] cells = { new[] { 0, 0 }, new[] { 1, 1 }, new[] { 0, 2 }, new[] { 5, 2 }, new[] { 6, 3 }, new[] { 4, 3 }, new[] { 5, 4 }, new[] { 5, 3 } };
            foreach (int[] c in cells)
                Assert.True(field.DestroyTilesAtLocation(new Vector3(c[0] + 0.5f, -c[1] - 0.5f, 0f)));
            // Columns 30 and 31 lie outside the area Start keeps solid and may already be tunnels,
            // so these return values are ignored.
            foreach (int[] c in new[] { new[] { 31, 3 }, new[] { 30, 3 }, new[] { 31, 4 }, new[] { 31, 0 } })
                field.DestroyTilesAtLocation(new Vector3(c[0] + 0.5f, -c[1] - 0.5f, 0f));
            // An open cell, the blocking bottom row and a point above the surface (row -1) all
            // return false.
            Assert.False(field.DestroyTilesAtLocation(new Vector3(5.5f, -3.5f, 0f)));
            Assert.False(field.DestroyTilesAtLocation(new Vector3(5.5f, -199.5f, 0f)));
            Assert.False(field.DestroyTilesAtLocation(new Vector3(5.5f, 0.5f, 0f)));
            // The cross's centre sees up 1, right 4, down 16 and left 64 = 85.
            Assert.Equal(1 | 4 | 16 | 64, Tunnels[3 * W + 5]);
            // The corner cell has the sky bits 131 plus down-right 8 from (1,1): 139.
            Assert.Equal(131 | 8, Tunnels[0]);
            // Lets a frame pass so the tunnel pieces are swapped before they are checked.
            p.Hold("-", 0.05f);
            int[] dx = { -1, 0, 1, -1, 1, -1, 0, 1 }, dy = { -1, -1, -1, 0, 0, 1, 1, 1 }, bit = { 128, 1, 2, 64, 4, 32, 16, 8 };
            Dictionary<int, Transform> objs = F<Dictionary<int, Transform>>(Blocks, "m_tunnelObjs");
            foreach (KeyValuePair<int, int> t in Tunnels)
            {
                int x = t.Key % W, y = t.Key / W, want = y == 0 ? 131 : 0;
                for (int k = 0; k < 8; k++)
                {
                    int nx = x + dx[k], ny = y + dy[k];
                    // Neighbours beyond either wall or above row 0 are skipped; below the last row
                    // the key is simply missing.
                    if (nx >= 0 && nx < W && ny >= 0 && Tunnels.ContainsKey(ny * W + nx)) want |= bit[k];
                }
                Assert.True(want == t.Value, "cell " + x + "," + y + " mask " + t.Value + " want " + want);
                Assert.Equal("Tunnel_" + Blocks.TunnelTable[want] + "(Clone)", objs[t.Key].name);
            }
            // Exactly one Tunnel_ piece exists for each tunnel.
            Assert.Equal(Tunnels.Count, Blocks.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Tunnel_")));
        }
    }

    // Combos: a find scores 100 x depth row (at least 1) x combo and raises the combo; dirt scores 10 and
    // drops it to 1; a find with no combo running scores 10; the record keeps the combo a dig was scored at.
    [Fact]
    public void DigCombosScoreByDepthAndReset()
    {
        using (Play p = Start())
        {
            PlayfieldController field = Play.Find<PlayfieldController>();
            // Each step is x, row, find (1) or dirt (0), points, combo after the dig. With no
            // combo running, the first find scores 10 and starts the combo at 1. Then 100 x 3 x 1
            // = 300, 100 x 4 x 2 = 800 and 100 x 1 x 3 = 300 follow, with row 0 counting as 1. Two
            // dirt digs each score 10 and hold the combo at 1, and the last find scores 100 x 2 x
            // 1 = 200. The total is 1630.
            int[][] steps = { new[] { 20, 3, 1, 10, 1 }, new[] { 21, 3, 1, 300, 2 }, new[] { 22, 4, 1, 800, 3 }, new[] { 23, 0, 1, 300, 4 },
                              new[] { 24, 5, 0, 10, 1 }, new[] { 25, 5, 0, 10, 1 }, new[] { 26, 2, 1, 200, 2 } };
            double score = 0;
            foreach (int[] s in steps)
            {
                Put(s[0], s[1], s[2] == 1 ? "kd_PopCan" : null);
                field.DigBlockAtLocation(new Vector3(s[0] + 0.5f, -s[1] - 0.5f, 0f));
                score += s[3];
                Assert.Equal(score + " " + s[4], p["digger_score"] + " " + p["bComboDig"]);
                Assert.Contains("+" + s[3], Flairs());
            }
            // The combo record is 3, the highest combo any dig was scored at, even though the
            // combo reached 4.
            Assert.Equal("3 3 1630 5 2", string.Join(" ", new[] { "high_dig_combo", "round_high_dig_combo", "round_high_score", "kd_PopCan", "kd_Dirt" }.Select(k => p[k])));
            Assert.Equal(5, Cargo.GetCargoUsed());
        }
    }

    // Cargo limits: the upgrade sets the room (re-read within 0.25 s), a full or over-full hold refuses,
    // selling an empty hold pays nothing.
    [Fact]
    public void CargoLimitsFollowTheUpgrade()
    {
        using (Play p = Start())
        {
            // Waits past the 0.25 s re-read so the hold's room is known.
            p.Hold("-", 1);
            CargoComponent c = Cargo;
            // Twelve tries at the starting upgrade fit ten.
            Assert.Equal(10, Enumerable.Range(0, 12).Count(i => c.AddCargo("kd_TinSM")));
            p["digger_cargo_upgrade"] = 2;
            // 0.3 s passes the re-read. Level 2 gives room for five more, which the display shows
            // as 5.
            p.Hold("-", 0.3f);
            Assert.Equal(5, p["display_cargo"]);
            Assert.Equal(5, Enumerable.Range(0, 7).Count(i => c.AddCargo("kd_TinMD")));
            // One full warning for each time the hold filled.
            Assert.Equal(2, Flairs().Count(t => t == "Cargo Full!"));
            p["digger_cargo_upgrade"] = 1;
            p.Hold("-", 0.3f);
            // Dropping back to level 1 leaves 15 held in a room of 10, so the free space is -5.
            Assert.Equal(-5, c.GetCargoSpaceFree());
            Assert.False(c.AddCargo("kd_TinSM"));
            Assert.Equal(15, p["digger_cargo"]);
            c.SellCargo();
            // 10 small tin at 10 plus 5 medium tin at 20 adds $200 to the starting 200.
            Assert.Equal(200 + 10 * 10 + 5 * 20, p["digger_gold"]);
            c.SellCargo();
            Assert.Equal(400, p["digger_gold"]);
            // The second, empty sale logs no earnings and leaves the gold at 400.
            Assert.Equal(1, Count(p, "Money Earned"));
            Assert.Equal(0, c.SellCargoItem());
        }
    }

    // Garage prices and caps: gold equal to the price buys, less is refused; a bought tank or hull is full;
    // level 7 is the cap ("Max"); coolant buys the temp upgrade; one extra life at most; repair is limited by gold.
    [Fact]
    public void GaragePricesAndCaps()
    {
        using (Play p = Start())
        {
            p.Do("call GameController OnEnterGarage");
            p.Hold("-", 1.5f);
            GarageController g = Play.Find<GarageController>();
            Assert.NotNull(g);
            // At level 1 all six upgrades cost $150.
            Assert.Equal("$150 $150 $150 $150 $150 $150", string.Join(" ", new[] { g.m_FuelCostText, g.m_HullCostText, g.m_CargoCostText, g.m_DrillCostText, g.m_CoolentCostText, g.m_RadarCostText }.Select(t => t.text)));
            p["digger_gold"] = 149;
            p["digger_fuel"] = 100;
            p.Do("call MainGarageCamera OnBuy fuel");
            // $149 is one short: nothing is charged or given.
            Assert.Equal("digger_fuel=100\ndigger_fuel_upgrade=1\ndigger_gold=149", p.Do("show digger_fuel digger_fuel_upgrade digger_gold"));
            p["digger_gold"] = 150;
            p.Do("call MainGarageCamera OnBuy fuel");
            // Exactly $150 buys the upgrade, and the bigger tank comes full at 750.
            Assert.Equal("digger_fuel=750\ndigger_fuel_upgrade=2\ndigger_gold=0", p.Do("show digger_fuel digger_fuel_upgrade digger_gold"));
            p["digger_gold"] = 30000;
            p["digger_cargo_upgrade"] = 6;
            p.Do("call MainGarageCamera OnBuy cargo");
            p.Hold("-", 0.1f);
            // The step from level 6 to level 7 costs $10000.
            Assert.Equal("digger_cargo_upgrade=7\ndigger_gold=20000", p.Do("show digger_cargo_upgrade digger_gold"));
            Assert.Equal("Max", g.m_CargoCostText.text);
            Assert.Equal("Current:\nElite\nNext:\nUltimate", g.m_CargoNoteText.text);
            // At the cap the level stays 7 and nothing is charged.
            p.Do("call MainGarageCamera OnBuy cargo");
            Assert.Equal("digger_cargo_upgrade=7\ndigger_gold=20000", p.Do("show digger_cargo_upgrade digger_gold"));
            p["digger_gold"] = 10000;
            p.Do("call MainGarageCamera OnBuy coolant");
            p.Do("call MainGarageCamera OnBuy 1up");
            p.Do("call MainGarageCamera OnBuy 1up");
            // Coolant costs $150 and raises the temperature upgrade. The second extra life is
            // refused, leaving one.
            Assert.Equal("digger_extra_life=1\ndigger_gold=9850\ndigger_temp_upgrade=2", p.Do("show digger_extra_life digger_gold digger_temp_upgrade"));
            p["digger_hull"] = 50;
            p["digger_gold"] = 20;
            p.Do("call MainGarageCamera OnBuy repair");
            // Repair costs $3 a hull point, and 20 gold buys the 6 whole points it covers: the
            // hull goes to 56 and $2 is left.
            Assert.Equal("digger_gold=2\ndigger_hull=56", p.Do("show digger_gold digger_hull"));
        }
    }
}
