// The data files and the loaders and generators that read them, through the levels that use them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    static string Csv(string name) { return Path.Combine(AppContext.BaseDirectory, "Resources", name + ".csv"); }

    // Values come boxed as int, float or string as the loaders cast them (quoted
    // commas kept), so every row loads; a missing file reads as null and leaves the data unloaded.
    [Fact]
    public void CsvValuesTypedForTheLoaders()
    {
        using (Play p = new Play("Warehouse"))
        {
            Assert.Equal(File.ReadLines(Csv("diggins")).Count(l => l.StartsWith("kd_")), DigginData.GetDigginCount());
            Diggin dev = DigginData.GetDigginByName("kd_DevAlpha");
            Assert.Contains(", ", dev.m_Info);
            Assert.Equal(30f, dev.m_Mean);
            Assert.Equal(48, DiggerUpgrades.m_UpgradeData.Count);
            Assert.Equal(2.75f, DiggerUpgrades.m_UpgradeData["digger_drill_upgrade_1"].m_Value);
            Dictionary<string, object> row = CSVReader.Read("upgrades").First(r => (string)r["ID"] == "up_drill_1");
            Assert.IsType<int>(row["cost"]);
            Assert.IsType<float>(row["value"]);
            Assert.IsType<string>(row["name"]);
            Assert.Equal(File.ReadLines(Csv("localizationTable")).Count(l => l.Length > 0) - 1, LocalizationData.m_Data.Count);

            Assert.Null(CSVReader.Read("no_such_file"));
            DigginData.LoadDataFile("no_such_file");
            Assert.False(DigginData.IsLoaded());
            Assert.True(p.Logged("Error loading [no_such_file].csv"));
            DigginData.LoadDataFile("diggins");
        }
    }

    // A random find at a depth is one whose min_depth..max_depth holds it.
    [Fact]
    public void RandomFindAtDepthKeepsToItsDepthRange()
    {
        using (Play p = new Play("Warehouse"))
        {
            Dictionary<string, Dictionary<string, object>> rows = CSVReader.Read("diggins").ToDictionary(r => (string)r["ID"]);
            for (int depth = 0; depth < 199; depth += 15)
            {
                Dictionary<string, object> row = rows[DigginData.GetRandomDigginAtDepth(depth * 32, "Farm").m_ID];
                Assert.InRange(depth, (int)row["min_depth"], (int)row["max_depth"]);
            }
        }
    }

    // The normal CDF is 0.5 at 0 and 0.841 at 1, so a level's finds lie around their Mean depth, about two
    // thirds within one SD and few beyond two (the wrong CDF put three times as many there).
    [Fact]
    public void FindsPlacedByNormalDistribution()
    {
        Assert.Equal(0.5, DigginData.CumNormalDist(0), 3);
        Assert.Equal(0.841, DigginData.CumNormalDist(1), 3);
        Assert.Equal(0.159, DigginData.CumNormalDist(-1), 3);
        Assert.Equal(60, DigginData.InverseCumNormalDist(0.8413, 50, 10), 1);
        UnityEngine.Random.InitState(1);
        using (Play p = new Play("Level_Farm"))
        {
            Dictionary<int, string> placed = (Dictionary<int, string>)typeof(BlockController)
                .GetField("m_diggins", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Play.Find<BlockController>());
            List<double> z = new List<double>();
            foreach (KeyValuePair<int, string> kv in placed)
            {
                Diggin d = DigginData.GetDigginByName(kv.Value);
                if (d.m_Stdv > 0 && d.m_Mean - 2 * d.m_Stdv >= 1 && d.m_Mean + 2 * d.m_Stdv < 199)
                    z.Add((kv.Key / 32 - d.m_Mean) / d.m_Stdv);
            }
            Assert.InRange(z.Average(), -0.15, 0.15);
            Assert.InRange(z.Count(v => Math.Abs(v) <= 1) / (double)z.Count, 0.6, 0.8);
            Assert.InRange(z.Count(v => Math.Abs(v) > 2) / (double)z.Count, 0.0, 0.08);
        }
    }

    // The radar tutorial (vision at its floor, depth 10) and the drill tutorial (slow dig) both show in one round.
    [Fact]
    public void RadarAndDrillTutorialsBothShow()
    {
        using (Play p = new Play("Level_Farm"))
        {
            PlayfieldController field = Play.Find<PlayfieldController>();
            // A shaft down to row 12: the digger falls past depth 10, then digs where a dig takes 3 s or more.
            for (int row = 0; row < 13; row++)
                field.DestroyTilesAtLocation(new Vector3(5.5f, -row - 0.5f, 0f));
            p.Hold("-", 4.5f);
            Assert.Contains("You havin' some trouble seein'", p.Do("text MrFarmer"));
            p.Hold("S", 0.5f);
            Assert.Contains("We got some parts to upgrade your Drill", p.Do("text MrFarmer"));
            Assert.Equal(1, p["show_radar_tutorial"]);
            Assert.Equal(1, p["show_drill_tutorial"]);
        }
    }
}
