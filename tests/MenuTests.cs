// Menu, loading, options, warehouse, localization, level select, game-over, palette and invite, played through the example.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string Scene(Play p) { return p.Do("scene"); }

    static Vector3 Pos(string name) { return Play.Obj(name).transform.position; }

    static bool Active(string name) { return Play.Obj(name).activeInHierarchy; }

    // A level chosen in the menu fades out, loads behind the loading screen, and loading's end reaches the new scene.
    [Fact]
    public void SceneChangeGoesThroughLoadingScreen()
    {
        using (Play p = new Play("MainMenuV2"))
        {
            p.Do("call MenuCamera OnSelect Level_Farm");
            p.Hold("-", 0.1f);
            Assert.Equal("MainMenuV2", Scene(p));
            p.Hold("-", 0.6f);
            Assert.Equal("LoadingScreenV2", Scene(p));
            Assert.Equal("LoadingScreen/Title: Loading...", p.Do("text LoadingScreen"));
            p.Hold("-", 2.5f);
            Assert.Equal("Level_Farm", Scene(p));
            Assert.True(p.Logged("Scene Level_Farm Loaded"));
            // OnLoadingFinished reached MessageToPlayer: the level's radio message.
            Assert.Contains("earn $10000", p.Do("text MrFarmer"));
            // A fade asked for while another runs replaces it: its callback runs once.
            LoadingController lc = UnityEngine.Object.FindObjectOfType<LoadingController>();
            int outs = 0, ins = 0;
            lc.CameraFadeOut(() => outs++);
            p.Hold("-", 0.1f);
            lc.CameraFadeIn(() => ins++);
            p.Hold("-", 3f);
            Assert.Equal(new[] { 0, 1 }, new[] { outs, ins });
        }
    }

    // The camera eases between panels (a missing neighbour does nothing), Controls jumps; Options and back;
    // the score card shows the totals.
    [Fact]
    public void MainMenuPanelsOptionsAndScoreCard()
    {
        using (Play p = new Play("MainMenuV2"))
        {
            Func<Vector3, bool> at = v => Vector3.Distance(Pos("MenuCamera"), v) < 0.1f;
            Assert.True(at(new Vector3(0, 0, -10)));
            p.Do("call MenuCamera UpPressed");
            p.Do("call MenuCamera UpPressed");
            p.Hold("-", 1.5f);
            Assert.True(at(new Vector3(0, 20, -10)));
            p.Do("call MenuCamera DownPressed");
            p.Do("call MenuCamera LeftPressed");
            p.Do("call MenuCamera LeftPressed");
            p.Hold("-", 1.5f);
            Assert.True(at(new Vector3(-40, 0, -10)));
            p.Do("call MenuCamera OnControlsPressed");
            p.Hold("-", 1.5f);
            Assert.True(at(new Vector3(40, 0, -10)));

            p["total_gold_earned"] = 1234; p["total_blocks_dug"] = 12; p["total_fuel_used"] = 3.7; p["total_diggins_dug"] = 7;
            p["high_depth"] = 57; p["high_score"] = 4321; p["dynamite_used"] = 2; p["high_dig_combo"] = 5;
            p.Do("call MenuCamera OnOptionsPressed");
            p.Hold("-", 3f);
            Assert.Equal("Options", Scene(p));
            p.Do("call Options OnBack");
            p.Hold("-", 3f);
            Assert.Equal("MainMenuV2", Scene(p));
            string[] left = Play.Obj("LeftText").GetComponent<TextMeshPro>().text.Split('\n');
            string[] right = Play.Obj("RightText").GetComponent<TextMeshPro>().text.Split('\n');
            Assert.Equal(new[] { "Total Money Earned", "Total Tunnel Length", "Total Fuel Burned", "Total Diggins", "Max Depth", "High Score", "Dynamite Used", "Highest Combo", "" }, left.Skip(1));
            Assert.Equal(new[] { "$1234", "120'", "3gal", "7", "57'", "4321", "2", "x5", "" }, right.Skip(1));
            Assert.Matches(@"^\d\d:\d\d:\d\d$", right[0]);
        }
    }

    // With a saved round a level opens the continue/new-game popup (the warehouse does not); New Game deletes
    // the save and starts afresh (Continue is the continue test's).
    [Fact]
    public void LevelSelectContinueOrNewGame()
    {
        string saves;
        using (Play p = new Play("Level_Farm"))
        {
            p["digger_gold"] = 777;
            p.Do("quit");
            saves = p.SaveDir;
        }
        using (Play p = new Play("MainMenuV2", keepSaves: saves))
        {
            p.Do("call MenuCamera OnSelect Level_Farm");
            Assert.Equal(new Vector2(0, 40), (Vector2)Pos("MenuCamera"));
            p.Do("call MenuCamera OnConfirmNewGame");
            Assert.False(File.Exists(Path.Combine(saves, "save.json")));
            p.Hold("-", 3.5f);
            Assert.Equal("Level_Farm", Scene(p));
            Assert.Equal(200, p["digger_gold"]);
            Assert.False(p.Logged("Loaded Level Data"));
        }
        using (Play p = new Play("MainMenuV2", keepSaves: saves))
        {
            p.Do("call MenuCamera OnSelect Warehouse");
            p.Hold("-", 3.5f);
            Assert.Equal("Warehouse", Scene(p));
        }
    }

    // A lock over each free-play button shows until its level is won: a click shakes it and plays the lock;
    // once won the lock hides and the button's click loads the free-play level through the loading screen.
    [Fact]
    public void FreePlayLocks()
    {
        List<string> sounds = new List<string>();
        Action<AudioSource, AudioClip, float> played = (s, c, v) => sounds.Add(c.name);
        AudioSource.Played += played;
        string saves;
        try
        {
            using (Play p = new Play("MainMenuV2"))
            {
                Assert.True(Active("FarmFreePlayLock") && Active("OasisFreePlayLock"));
                p.Do("call FarmFreePlayButton Click");
                p.Hold("-", 0.1f);
                Assert.Contains("Lock", sounds);
                Assert.NotEqual(Vector3.one, Play.Obj("FarmFreePlayLock").transform.localScale);
                p.Hold("-", 1f);
                Assert.Equal("MainMenuV2", Scene(p));
                p["Level_Farm"] = 1;
                p.Do("quit");
                saves = p.SaveDir;
            }
        }
        finally { AudioSource.Played -= played; }
        using (Play p = new Play("MainMenuV2", keepSaves: saves))
        {
            Assert.False(Active("FarmFreePlayLock"));
            Assert.True(Active("OasisFreePlayLock"));
            p.Do("call FarmFreePlayButton Click");
            p.Hold("-", 0.8f);
            Assert.Equal("LoadingScreenV2", Scene(p));
            p.Hold("-", 2.5f);
            Assert.Equal("Level_FarmFreePlay", Scene(p));
        }
    }

    // The option sliders start at the stored volumes, store what is dragged, the sounds follow, and Back saves.
    [Fact]
    public void OptionsVolumesStoredAndSaved()
    {
        string saves;
        using (Play p = new Play("Options"))
        {
            Assert.Equal(0.75f, Play.Obj("MusicSlider").GetComponent<Slider>().value);
            Assert.Equal(1f, Play.Obj("SFXSlider").GetComponent<Slider>().value);
            p.Do("call MusicSlider Set 0.3");
            p.Do("call SFXSlider Set 0.6");
            Assert.Equal(0.3, p["options_music_volume"], 3);
            Assert.Equal(0.6, p["options_sfx_volume"], 3);
            p.Hold("-", 0.1f);
            Assert.Equal(0.3f, Play.Obj("_MenuSoundSource").GetComponent<AudioSource>().volume, 3);
            Assert.Equal(0.6f, Play.Obj("_SoundSource2D").GetComponent<AudioSource>().volume, 3);
            p.Do("call Options OnBack");
            p.Hold("-", 1f);
            Assert.Equal("MainMenuV2", Scene(p));
            saves = p.SaveDir;
        }
        using (Play p = new Play("Options", keepSaves: saves))
        {
            Assert.Equal(0.3f, Play.Obj("MusicSlider").GetComponent<Slider>().value, 3);
            Assert.Equal(0.6f, Play.Obj("SFXSlider").GetComponent<Slider>().value, 3);
        }
    }

    // Owned finds show in full colour with a "new" badge (white unseen, red seen), missing ones dark; an owned find's
    // button opens its info panel, a missing one's does not; Back closes it; the warehouse's back returns to the menu.
    [Fact]
    public void WarehouseShowsOwnedFinds()
    {
        using (Play p = new Play("MainMenuV2"))
        {
            p["kd_TinSM"] = 3; p["kd_TinMD"] = 1; p["kd_TinMD_seen"] = 1;
            p.Do("call MenuCamera OnSelect Warehouse");
            p.Hold("-", 3f);
            Assert.Equal("Warehouse", Scene(p));
            string t = p.Do("text Content");
            Assert.Contains("Content/kd_TinSM: [image icon_kd_TinSM] color 1,1,1,1\nContent/kd_TinSM/New: [image None] color 1,1,1,1", t);
            Assert.Contains("Content/kd_TinMD: [image icon_kd_TinMD] color 1,1,1,1\nContent/kd_TinMD/New: [image None] color 1,0,0,1", t);
            Assert.Contains("Content/kd_GoldSM: [image icon_kd_GoldSM] color 0.07,0.07,0.07,1\nContent/kd_GoldSM/New: [image None] color 0,0,0,0", t);
            Assert.DoesNotContain("kd_Dirt", t);
            Assert.False(Active("InfoPanel"));
            p.Do("call kd_GoldSM Click");
            Assert.False(Active("InfoPanel"));
            Assert.True(p.Logged("User doesnt have any [kd_GoldSM]"));
            p.Do("call kd_TinSM Click");
            Assert.True(Active("InfoPanel"));
            Assert.Equal("InfoPanel/Title: Small Tin\nInfoPanel/Info: Metal ore. Sell it at the barn.\nInfoPanel/Count: <b>3</b> Found\nInfoPanel/Image: [image ] color 1,1,1,1\nInfoPanel/CloseButton/Label: Back", p.Do("text InfoPanel"));
            Image image = Play.Obj("Image").GetComponent<Image>();
            Assert.Equal("kd_TinSM", image.sprite.texture.name);
            Assert.Equal("kd_TinSM", image.material.name);
            p.Do("call CloseButton Click");
            Assert.False(Active("InfoPanel"));
            p.Do("call Warehouse OnBackPressed 0");
            p.Hold("-", 1f);
            Assert.Equal("MainMenuV2", Scene(p));
        }
    }

    // The system language picks the table's column (German, Russian and Ukrainian;
    // any other English); LocalizeTMPro swaps the keys of world and UI labels; an unknown key stays as it is.
    [Theory]
    [InlineData(SystemLanguage.German, "Punktekarte", "Hauptmenü", "Gespielte Zeit")]
    [InlineData(SystemLanguage.French, "Score Card", "Main Menu", "Elapsed Time")]
    public void LabelsFollowSystemLanguage(SystemLanguage language, string title, string button, string firstLine)
    {
        using (Play p = new Play("ScoreCard", language: language))
        {
            p.Hold("-", 0.05f);
            Assert.Equal(title, Play.Obj("Title").GetComponent<TextMeshPro>().text);
            Assert.Equal(button, Play.Obj("ButtonText").GetComponent<TextMeshProUGUI>().text);
            Assert.StartsWith(firstLine + "\n", Play.Obj("LeftText").GetComponent<TextMeshPro>().text);
            Assert.Equal("no such key", LocalizationData.Localize("no such key"));
        }
    }

    // The level's pause popup labels follow the language too.
    [Fact]
    public void PauseLabelsFollowSystemLanguage()
    {
        using (Play p = new Play("Level_Farm", language: SystemLanguage.German))
        {
            p.Do("call GameController OnClick 0");
            p.Hold("-", 0.05f);
            Assert.Equal("_PausePopup/Title: Pausiert\n_PausePopup/ResumeButton: Fortsetzen\n_PausePopup/ExitButton: Beenden", p.Do("text _PausePopup"));
        }
    }

    // LevelSelectController loads the named scene at once; an empty name loads "Main" (the menu).
    [Theory]
    [InlineData("Level_Underground", "Level_Underground")]
    [InlineData("\"\"", "Main")]
    public void LevelSelectLoadsScene(string arg, string scene)
    {
        using (Play p = new Play("MainMenuV2"))
        {
            p.Do("call LevelSelect StartGame " + arg);
            p.Hold("-", 0.05f);
            Assert.Equal(scene, Scene(p));
        }
    }

    // The popup tells each way the round ended; its button leaves for the score card after a win, else (the score
    // card's own button) for the menu; the banner slides in from the left with "Game Over" or "You Win".
    [Fact]
    public void GameOverPopupAndBanner()
    {
        using (Play p = new Play("Level_Farm"))
        {
            string[] reasons = { "kDeath_Fuel", "kDeath_Temp", "kDeath_Health", "kWin" };
            string[] says = { "DIED</b> from fuel loss!", "DIED</b> from overheating!", "DIED</b> from damage!", ">VICTORY<" };
            for (int i = 0; i < reasons.Length; i++)
            {
                p.Do("call GameOverPopup SetReasonForDeath " + reasons[i]);
                Assert.Contains(says[i], Play.Obj("PanelText").GetComponent<TextMeshProUGUI>().text);
            }
            ContainInsideCamera banner = Play.Obj("GameOverText").GetComponent<ContainInsideCamera>();
            Assert.Equal(-2f, banner.m_Position.x);
            p.Do("call GameOverText OnDeath Fuel");
            p.Hold("-", 0.1f);
            Assert.InRange(banner.m_Position.x, -1.9f, 0f);
            Assert.Equal("GameOverText/Text: Game Over", p.Do("text GameOverText"));
            p.Hold("-", 0.5f);
            Assert.Equal(0.5f, banner.m_Position.x, 3);
            p.Do("call GameOverText OnWinGame");
            p.Hold("-", 0.1f);
            Assert.InRange(banner.m_Position.x, -1.9f, 0f);
            Assert.Equal("GameOverText/Text: You Win", p.Do("text GameOverText"));

            p.Do("call GameOverPopup OnButtonPress ok");
            p.Hold("-", 1f);
            Assert.Equal("ScoreCard", Scene(p));
            p.Do("call BackButton OnButtonPress menu");
            p.Hold("-", 1f);
            Assert.Equal("MainMenuV2", Scene(p));
        }
    }

    // ReadTexture writes the region's palette indices as Source.png and its colours as Pal.png; more than 256
    // colours writes nothing.
    [Fact]
    public void ReadTextureWritesSourceAndPalette()
    {
        using (Play p = new Play("PalTest"))
        {
            string dir = Path.Combine(Application.dataPath, "..", "Assets", "Sprites", "PalTest");
            byte[,][] src = ReadPng(Path.Combine(dir, "Source.png")), pal = ReadPng(Path.Combine(dir, "Pal.png"));
            // Top row first: blue (index 2) then white (3); the bottom row red (0) then green (1); alpha kept.
            Assert.Equal(new byte[] { 2, 2, 2, 255 }, src[0, 0]);
            Assert.Equal(new byte[] { 3, 3, 3, 255 }, src[7, 0]);
            Assert.Equal(new byte[] { 0, 0, 0, 255 }, src[0, 7]);
            Assert.Equal(new byte[] { 1, 1, 1, 255 }, src[7, 7]);
            Assert.Equal(256, pal.GetLength(0));
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, pal[0, 0]);
            Assert.Equal(new byte[] { 0, 255, 0, 255 }, pal[1, 0]);
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, pal[2, 0]);
            Assert.Equal(new byte[] { 255, 255, 255, 255 }, pal[3, 0]);
            Assert.Equal(new byte[] { 0, 0, 0, 0 }, pal[4, 0]);
            Assert.True(p.Logged("Pal Count 4"));
            // Red takes index 0, whose grey is black: a later black still takes its own index 1.
            Texture2D redBlack = new Texture2D(2, 1);
            redBlack.SetPixel(0, 0, Color.red);
            redBlack.SetPixel(1, 0, Color.black);
            ReadTexture rb = new GameObject("RedBlack").AddComponent<ReadTexture>();
            rb.sourceTex = redBlack;
            rb.sourceRect = new Rect(0, 0, 2, 1);
            p.Hold("-", 0.05f);
            src = ReadPng(Path.Combine(dir, "Source.png"));
            Assert.Equal(new byte[] { 0, 0, 0, 255 }, src[0, 0]);
            Assert.Equal(new byte[] { 1, 1, 1, 255 }, src[1, 0]);

            File.Delete(Path.Combine(dir, "Source.png"));
            Texture2D many = new Texture2D(17, 17);
            for (int i = 0; i < 289; i++)
                many.SetPixel(i % 17, i / 17, new Color(i % 17 / 16f, i / 17 / 16f, 0f, 1f));
            ReadTexture rt = new GameObject("Many").AddComponent<ReadTexture>();
            rt.sourceTex = many;
            rt.sourceRect = new Rect(0, 0, 17, 17);
            p.Hold("-", 0.05f);
            Assert.True(p.Logged("** Pal Count to large [257] **"));
            Assert.False(File.Exists(Path.Combine(dir, "Source.png")));
        }
    }

    // Pixels [x, y] (y = 0 the top row) of an 8-bit RGBA PNG whose rows use filter 0, as the engine stand-in writes.
    static byte[,][] ReadPng(string file)
    {
        byte[] b = File.ReadAllBytes(file);
        int w = 0, h = 0;
        MemoryStream idat = new MemoryStream();
        for (int i = 8; i < b.Length; )
        {
            int len = (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
            string type = System.Text.Encoding.ASCII.GetString(b, i + 4, 4);
            if (type == "IHDR") { w = (b[i + 10] << 8) | b[i + 11]; h = (b[i + 14] << 8) | b[i + 15]; }
            if (type == "IDAT") idat.Write(b, i + 8, len);
            i += 12 + len;
        }
        idat.Position = 0;
        MemoryStream raw = new MemoryStream();
        using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
        byte[] r = raw.ToArray();
        byte[,][] px = new byte[w, h][];
        for (int y = 0; y < h; y++)
        {
            Assert.Equal(0, r[y * (w * 4 + 1)]);
            for (int x = 0; x < w; x++)
                px[x, y] = r.Skip(y * (w * 4 + 1) + 1 + x * 4).Take(4).ToArray();
        }
        return px;
    }

    // The invite button hides itself while the social service (signed out here) is unavailable.
    [Fact]
    public void InviteButtonHiddenWithoutSocialService()
    {
        using (Play p = new Play("MainMenuV2"))
        {
            Assert.False(Active("InviteButton"));
        }
    }
}
