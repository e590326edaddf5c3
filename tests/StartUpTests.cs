/*
 * Drives the whole game through HostRun: each Play runs scripted commands ("click", "set", "wait",
 * "screen") and returns text output. HostRun.Screens splits that output into snapshots, and
 * HostRun.Value reads single fields from them. A second Play on the same run starts from what the
 * first saved, and EditUser changes that saved user between starts. This lets the tests check
 * first-start defaults, main-menu actions, offline and per-minute power recovery, renaming and
 * reloading a save. The last test checks that cricket data is read the same way whatever the
 * current culture is.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void FirstStartLoadsTablesAndShowsTheMainMenu()
    {
        var run = new HostRun();
        string output = run.Play("screen");
        var screen = HostRun.Screens(output)[0];
        Assert.Contains("LightGameSdk init success", output);
        // Loading progress must be logged at 0.6 before it reaches 1.
        Assert.True(output.IndexOf("加载进度: 0.6") < output.IndexOf("加载进度: 1"));
        Assert.Contains("scene: MainScene", screen);
        Assert.Equal("1500", HostRun.Value(screen, "mGold"));
        Assert.Equal("促织大师", HostRun.Value(screen, "mUserName"));
        Assert.Equal("0", HostRun.Value(screen, "mWinCount"));
        Assert.Equal("0", HostRun.Value(screen, "mContinueWinCount"));
        Assert.Equal("100", HostRun.Value(screen, "mSceneCostGold"));

        // Five free crickets of star 1 or 2, with stats rolled from their table rows.
        var table = new CSVReader();
        table.LoadCSVFile(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/CSV/Cricket.csv")));
        // Maps each cricket ID to its star level, read from the same Cricket.csv the game loads.
        var stars = Enumerable.Range(0, table.GetRowCount()).ToDictionary(i => table.GetRow(i)["ID"], i => int.Parse(table.GetRow(i)["Star"]));
        var crickets = run.User["mCrickets"].Children<JProperty>().Select(p => p.Value).ToList();
        Assert.Equal(5, crickets.Count);
        Assert.All(crickets, c => Assert.InRange(stars[(string)c["ID"]], 1, 2));
        // Every starting cricket has positive HP and starts at full power.
        Assert.All(crickets, c => Assert.True((int)c["maxHp"] > 0 && (int)c["curPower"] == (int)c["maxPower"]));
    }

    [Fact]
    public void MainMenuMovesTheArenaCollectsGoldAndSetsTheName()
    {
        var run = new HostRun();
        var screens = HostRun.Screens(run.Play(
            "click MainUiDialog.ButtonClick PKSceneLeft", "screen",
            "click MainUiDialog.ButtonClick PkSceneRight", "click MainUiDialog.ButtonClick PkSceneRight",
            "click MainUiDialog.ButtonClick PkSceneRight", "screen",
            "click MainUiDialog.ButtonClick AddGold", "screen", "wait 2", "screen",
            "click MainUiDialog.ButtonClick AddGold", "screen",
            "click MainUiDialog.EndEditEvent 阿福", "screen"));
        // At the leftmost arena the left button is off and the cost is 100. Three moves right
        // reach an arena where the right button is off and the cost is 300.
        Assert.Equal("off", HostRun.Value(screens[0], "mLeftSceneButton"));
        Assert.Equal("100", HostRun.Value(screens[0], "mSceneCostGold"));
        Assert.Null(HostRun.Value(screens[1], "mLeftSceneButton"));
        Assert.Equal("off", HostRun.Value(screens[1], "mRightSceneButton"));
        Assert.Equal("300", HostRun.Value(screens[1], "mSceneCostGold"));
        Assert.Equal("1600", HostRun.Value(screens[2], "mGold"));
        // The gold button adds 100 (1500 to 1600) and starts a 300-second countdown. After waiting
        // 2 seconds it reads 298s. A second click during the countdown adds no gold and shows a
        // message instead.
        Assert.Equal("300s", HostRun.Value(screens[2], "mDownTime"));
        Assert.Equal("298s", HostRun.Value(screens[3], "mDownTime"));
        Assert.Equal("1600", HostRun.Value(screens[4], "mGold"));
        Assert.Contains("message: 铜币正在产出", screens[4]);
        Assert.Equal("阿福", HostRun.Value(screens[5], "mUserName"));
    }

    [Fact]
    public void CricketsRecoverPowerOfflineAndEachMinute()
    {
        var run = new HostRun();
        run.Play();
        // Half a minute away gives no power back at the next start.
        run.EditUser(user =>
        {
            // First.First is the value of the first cricket entry, so only that cricket's power is
            // set to zero.
            user["mCrickets"].First.First["curPower"] = 0;
            // Last refresh time is set to 30 000 ms ago, which is less than one minute, so no
            // power is expected back.
            user["mLastReflashTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 30000;
        });
        var screen = HostRun.Screens(run.Play("click MainUiDialog.ButtonClick MyCricket", "screen"))[0];
        Assert.StartsWith("0/", HostRun.Value(screen, "mPower"));
        // Ten minutes away give ten power, then one more each minute.
        run.EditUser(user =>
        {
            user["mCrickets"].First.First["curPower"] = 0;
            user["mLastReflashTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 600000;
        });
        // 600 000 ms away gives 10 power at start. After 58 seconds there is still 10. After 2
        // more seconds, a full minute, there is 11.
        var screens = HostRun.Screens(run.Play(
            "wait 58", "click MainUiDialog.ButtonClick MyCricket", "screen", "click MyCricketDialog.ButtonClose",
            "wait 2", "click MainUiDialog.ButtonClick MyCricket", "screen"));
        Assert.StartsWith("10/", HostRun.Value(screens[0], "mPower"));
        Assert.StartsWith("11/", HostRun.Value(screens[1], "mPower"));
    }

    [Fact]
    public void RenameChecksTheNameAndUpdatesTheMenu()
    {
        var run = new HostRun();
        var output = run.Play(
            "click MainUiDialog.ButtonClick ChangeName", "screen",
            "set NickNameDialog.InputName", "click NickNameDialog.ButtonClick ok", "screen",
            "set NickNameDialog.InputName 张三", "click NickNameDialog.ButtonClick del", "screen",
            "set NickNameDialog.InputName 阿福", "click NickNameDialog.ButtonClick ok", "screen",
            "click MainUiDialog.ButtonClick ChangeName", "set NickNameDialog.InputName 李四",
            "click NickNameDialog.ButtonClick cancle", "screen");
        var screens = HostRun.Screens(output);
        Assert.Equal("input 促织大师", HostRun.Value(screens[0], "InputName"));
        Assert.Contains("[NickNameDialog]", screens[1]);
        Assert.Contains("message: 名字不能为空", screens[1]);
        // A space is added to the value so the expected text can read "input " while the value
        // itself has no trailing space. In other words, the field is empty after "del".
        Assert.Equal("input ", HostRun.Value(screens[2], "InputName") + " ");
        // An empty name is refused with a message, and the old name stays.
        Assert.Equal("促织大师", HostRun.Value(screens[2], "mUserName"));
        Assert.DoesNotContain("[NickNameDialog]", screens[3]);
        Assert.Equal("阿福", HostRun.Value(screens[3], "mUserName"));
        // "cancle" closes the dialog without applying the typed name, so the earlier rename stays.
        Assert.DoesNotContain("[NickNameDialog]", screens[4]);
        Assert.Equal("阿福", HostRun.Value(screens[4], "mUserName"));
    }

    [Fact]
    public void SaveIsReadBackOnTheNextStart()
    {
        var run = new HostRun();
        run.Play("click MainUiDialog.EndEditEvent 阿福", "click MainUiDialog.ButtonClick AddGold");
        var saved = run.User;
        var screen = HostRun.Screens(run.Play("screen"))[0];
        Assert.Equal("阿福", HostRun.Value(screen, "mUserName"));
        Assert.Equal("1600", HostRun.Value(screen, "mGold"));
        // The crickets must come back unchanged from the save, as well as the name and gold.
        Assert.True(JToken.DeepEquals(saved["mCrickets"], run.User["mCrickets"]));
    }

    [Fact]
    public void CricketGrowthReadsTheSameInEveryLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, so reading "0.5" must not depend on the
        // current culture. The old culture is restored in finally.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(0.5f, MyCricketTests.Cricket(c => c.ID == "cricket001").GrowUpSpeed);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
