/*
 * These tests play the owned-crickets dialog through the host. It lists the crickets, fills the
 * info panel for the selected one, details a skill and sells with a confirm. Before playing, the
 * tests edit the save so the first and third crickets have known IDs, levels, records and skills.
 * They then compare each screen against those values and against Cricket.csv and Skill.csv. Rows,
 * read with the game's own CSVReader, also serves CatchTests as the shared way to read game
 * tables. Expected prices are worked out the way the price helper states, so the panel and the
 * gold after a sale must agree with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Owned crickets: the list, the info panel, skill details and selling.
/// </summary>
public class MyCricketTests
{
    /// <summary>The rows of a game table, read with the game's own CSVReader.</summary>
    internal static List<Dictionary<string, string>> Rows(string table)
    {
        var csv = new CSVReader();
        // The CSV is read from the Resources/CSV folder next to the test binaries, with the table
        // name plus ".csv".
        csv.LoadCSVFile(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "CSV", table + ".csv")));
        return Enumerable.Range(0, csv.GetRowCount()).Select(csv.GetRow).ToList();
    }

    internal static Static_Cricket_t Cricket(Func<Static_Cricket_t, bool> match)
    {
        // Each row becomes a Static_Cricket_t, and the first one matching is returned. First
        // throws if none match.
        return Rows("Cricket").Select(r => new Static_Cricket_t(ref r)).First(match);
    }

    static string Item(int i, string field)
    {
        // The first list item has no suffix; later items are "#1", "#2" and so on, e.g. item 2 is
        // "mScrollRoot/CricketItem(Clone)#2/mNameText".
        return "mScrollRoot/CricketItem(Clone)" + (i > 0 ? "#" + i : "") + "/" + field;
    }

    /// <summary>The names the list shows, in order.</summary>
    static List<string> Listed(string screen)
    {
        // This looks at up to nine items and stops at the first with no name line, so gaps end the
        // list.
        return Enumerable.Range(0, 9).Select(i => HostRun.Value(screen, Item(i, "mNameText"))).TakeWhile(n => n != null).ToList();
    }

    static string Name(JToken owned)
    {
        return Cricket(c => c.ID == (string)owned["ID"]).Name;
    }

    /// <summary>SellPrice x level x 0.2, from Cricket.csv.</summary>
    static int Price(JToken owned)
    {
        // For example, SellPrice 100 at level 4 gives 100 × 4 × 0.2 = 80. The int cast drops any
        // fraction.
        return (int)(Cricket(c => c.ID == (string)owned["ID"]).SellPrice * (int)owned["curLevel"] * 0.2f);
    }

    static JObject Owned(JObject user, int i)
    {
        // This returns the i-th cricket in save order, the same order the list shows.
        return (JObject)user["mCrickets"].Children<JProperty>().ElementAt(i).Value;
    }

    [Fact]
    public void MyCricketsListsSelectsShowsSkillsAndSells()
    {
        var run = new HostRun();
        run.Play();
        run.EditUser(u =>
        {
            var first = Owned(u, 0);
            first["ID"] = "cricket005";
            first["curLevel"] = 4;
            first["experience"] = 30;
            first["winTimes"] = 3;
            first["loseTimes"] = 2;
            first["continuousWinTimes"] = 1;
            first["skillInfos"] = new JArray("skill003", "skill001");
            Owned(u, 2)["ID"] = "cricket001";
            Owned(u, 2)["curLevel"] = 3;
            Owned(u, 2)["skillInfos"] = new JArray();
            u["mGold"] = 1000;
        });
        // This is read after the edit, so it holds the exact stats the panel must show.
        var all = Enumerable.Range(0, 5).Select(i => Owned(run.User, i)).ToList();
        var a = all[0];
        // The screens fall in this order. Screen 0 is the open list. Screen 1 is skill 1's
        // details. Screen 2 comes after hiding and selecting item 2. Screen 3 comes after a
        // cancelled sale. Screen 4 is the confirm prompt. Screen 5 comes after the confirmed sale.
        var s = HostRun.Screens(run.Play("click MainUiDialog.ButtonClick MyCricket", "screen",
            "click MyCricketDialog.ShowSkillInfo 1", "screen",
            "click MyCricketDialog.HideSkillInfo", "click CricketCtrl#2.ButtonClick", "screen",
            "click MyCricketDialog.ButtonSellCricket", "click PopDialog.ButtonClick cancel", "screen",
            "click MyCricketDialog.ButtonSellCricket", "screen", "click PopDialog.ButtonClick ok", "screen"));

        // Every owned cricket is listed in save order, the first selected and shown in the panel.
        Assert.Equal(all.Select(Name), Listed(s[0]));
        Assert.Equal(new[] { 0 }, Enumerable.Range(0, 5).Where(i => HostRun.Value(s[0], Item(i, "mSelectFrame")) != "off"));
        // The skill slots follow skillInfos order: skill003 fills slot 0 and skill001 slot 1, each
        // with its own colour bar. Slot 2 is off.
        var panel = new Dictionary<string, string>
        {
            ["mName"] = "铁弹子", ["mLevel"] = "Lv:4", ["mStars[3]"] = "off", ["mHp"] = (string)a["maxHp"],
            ["mExp"] = "30/400", ["mPower"] = a["curPower"] + "/" + a["maxPower"], ["mAttack"] = (string)a["maxAttck"],
            ["mSpeed"] = (string)a["maxSpeed"], ["mCritRate"] = a["maxCritRate"] + "%", ["mParryRate"] = a["maxParryRate"] + "%",
            ["mWinTimes"] = "3胜/5战", ["mContinuousWinTimes"] = "1连胜", ["mSellPrice"] = Price(a).ToString(),
            ["mSkillBgs[0]/mSkillTexts[0]"] = "亡语", ["mSkillBgs[1]/mSkillTexts[1]"] = "连击", ["mSkillBgs[2]"] = "off",
            ["mSkillBgs[0]"] = "image colour_bar_3 fill 1", ["mSkillBgs[1]"] = "image colour_bar_1 fill 1",
        };
        foreach (var shown in panel)
        {
            Assert.Equal(shown.Value, HostRun.Value(s[0], shown.Key));
        }
        Assert.NotEqual("off", HostRun.Value(s[0], "mStars[2]"));
        Assert.Equal("off", HostRun.Value(s[0], "mSkillInfoRoot"));

        // ShowSkillInfo(1) details the second skill; HideSkillInfo hides it again.
        Assert.Null(HostRun.Value(s[1], "mSkillInfoRoot"));
        Assert.Equal("连击", HostRun.Value(s[1], "mSkiiInfoName"));
        Assert.Equal(Rows("Skill").First(r => r["ID"] == "skill001")["Description"], HostRun.Value(s[1], "mSkiiInfoDes"));
        Assert.Equal("image colour_bar_1 fill 1", HostRun.Value(s[1], "mSkiiInfoBg"));
        Assert.Equal("off", HostRun.Value(s[2], "mSkillInfoRoot"));

        // Clicking the third item selects it; it has no skills, so no skill slot shows.
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 5).Where(i => HostRun.Value(s[2], Item(i, "mSelectFrame")) != "off"));
        Assert.Equal("黄麻头", HostRun.Value(s[2], "mName"));
        Assert.Equal("Lv:3", HostRun.Value(s[2], "mLevel"));
        Assert.Equal("off", HostRun.Value(s[2], "mSkillBgs[0]"));
        Assert.Equal(Price(all[2]).ToString(), HostRun.Value(s[2], "mSellPrice"));

        // Cancelled, nothing changes; confirmed, the selected cricket is sold for its price.
        Assert.Contains("message: 确定要出售该蛐蛐吗？", s[3]);
        Assert.Equal("1000", HostRun.Value(s[3], "mGold"));
        Assert.Equal(all.Select(Name), Listed(s[3]));
        // Screen 4 shows the confirm dialog's message itself, waiting for ok.
        Assert.Equal("确定要出售该蛐蛐吗？", HostRun.Value(s[4], "mMessage"));
        Assert.Equal((1000 + Price(all[2])).ToString(), HostRun.Value(s[5], "mGold"));
        all.RemoveAt(2);
        Assert.Equal(all.Select(Name), Listed(s[5]));
        // After the sale, the selection moves to the first item, and the panel shows that cricket.
        Assert.NotEqual("off", HostRun.Value(s[5], Item(0, "mSelectFrame")));
        Assert.Equal("铁弹子", HostRun.Value(s[5], "mName"));
        // The save keeps the other four in their old order, compared by UID.
        Assert.Equal(all.Select(c => (long)c["UID"]), run.User["mCrickets"].Children<JProperty>().Select(p => (long)p.Value["UID"]));
    }

    [Fact]
    public void SellingTheLastCricketHidesTheInfoPanelAlsoOnReopening()
    {
        var run = new HostRun();
        run.Play();
        // This keeps only the first owned cricket, so selling it empties the list.
        run.EditUser(u => ((JObject)u["mCrickets"]).Properties().Skip(1).ToList().ForEach(p => p.Remove()));
        // The expected gold is the start gold plus that cricket's price, worked out before the
        // sale.
        int gold = (int)run.User["mGold"] + Price(Owned(run.User, 0));
        string output = run.Play("click MainUiDialog.ButtonClick MyCricket", "screen",
            "click MyCricketDialog.ButtonSellCricket", "click PopDialog.ButtonClick ok", "screen",
            "click MyCricketDialog.ButtonClose", "wait 1", "click MainUiDialog.ButtonClick MyCricket", "screen");
        var s = HostRun.Screens(output);
        // Screen 0 is the list with one cricket. Screens 1 and 2 come after the sale and after
        // reopening.
        Assert.Null(HostRun.Value(s[0], "mCricketInfoRoot"));
        Assert.Single(Listed(s[0]));
        // Both after the sale and after reopening, the dialog is open with the panel off and no
        // items listed.
        foreach (var screen in s.Skip(1))
        {
            Assert.Contains("[MyCricketDialog]", screen);
            Assert.Equal("off", HostRun.Value(screen, "mCricketInfoRoot"));
            Assert.Empty(Listed(screen));
        }
        Assert.Equal(gold.ToString(), HostRun.Value(s[1], "mGold"));
        Assert.Empty(run.User["mCrickets"].Children());
    }
}
