/*
 * Two suites check battles. BattleTests drives the game as a separate host process through
 * HostRun: it types click, key, wait and screen commands, then reads the printed screens and the
 * saved user JSON. BattleRuleTests runs inside the test process against a game started once by the
 * StartedGame fixture and reads the game's singletons directly. The Crickets helper first plays an
 * empty session so that a save exists. It then rewrites the stats of the first owned crickets in
 * that save so each bout ends one way. Every host test reads screens by index, so the order of the
 * "screen" commands in each script decides which index holds which moment.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test makes its own HostRun, so each gets its own prefs file and save, and tests never see
/// each other's crickets.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// Sets the stats of the first owned crickets, in list order, so that bouts end one way.
    /// </summary>
    static string[] Crickets(HostRun run, params (int hp, int attack, int power, string skill)[] stats)
    {
        // This is assigned inside the EditUser callback. HostRun.EditUser calls the callback
        // before it returns, so uids is set by the time it is returned.
        string[] uids = null;
        // A session with no commands sends only "quit", which lets the game write its start-up
        // save. HostRun.User reads the prefs file without checking that it exists, so EditUser
        // needs this first.
        run.Play();
        run.EditUser(user =>
        {
            // The order is the property order of mCrickets in the save. The i-th entry of stats
            // edits the i-th property, and passing more stats than there are owned crickets throws
            // here.
            var crickets = user["mCrickets"].Children<JProperty>().ToList();
            uids = crickets.Select(c => c.Name).ToArray();
            for (int i = 0; i < stats.Length; i++)
            {
                var c = crickets[i].Value;
                // This gives "cricket001", "cricket002" and so on by position. The names asserted
                // later come from these table IDs.
                c["ID"] = "cricket00" + (i + 1);
                c["curLevel"] = 1;
                c["maxHp"] = stats[i].hp;
                c["maxAttck"] = stats[i].attack;
                c["curPower"] = stats[i].power;
                c["maxPower"] = 60;
                c["curFighting"] = 100;
                // These rates are set to zero so that landed damage stays at the plain sums the
                // tests assert, such as 60 + 5 = 65.
                c["maxCritRate"] = 0;
                c["maxParryRate"] = 0;
                c["curKillRate"] = 0;
                // A null skill gives an empty skillInfos array; otherwise the array holds that one
                // skill ID.
                c["skillInfos"] = new JArray(stats[i].skill == null ? new string[0] : new[] { stats[i].skill });
            }
        });
        // This returns the UIDs of every owned cricket, including ones whose stats were not
        // edited, in save order.
        return uids;
    }

    [Fact]
    public void PracticeBoutRunsToAResultAndLevelsTheWinnerUp()
    {
        var run = new HostRun();
        // Index 0 (500 HP, 60 attack) is placed first and fights as self. Index 1 (150 HP, 10
        // attack, skill003) is the enemy.
        var uids = Crickets(run, (500, 60, 60, null), (150, 10, 60, "skill003"));
        // One step short of the next level: the win levels the winner up.
        run.EditUser(user => user["mCrickets"][uids[0]]["experience"] = 99);
        // The screens fall in this order. Screen 0 comes after a start with nothing placed and a
        // double click on the first cricket. Screen 1 is one second into the bout. Screens 2 to 21
        // are the twenty half-second polls. Screen 22 comes after "wait 10". Screen 23 comes after
        // closing the result.
        var commands = new[]
        {
            "click MainUiDialog.ButtonClick Practice", "click MyCricketDialog.ButtonPracityClick pracity",
            "click CricketCtrl#0.ButtonClick", "click CricketCtrl#0.ButtonClick", "screen",
            "click CricketCtrl#1.ButtonClick", "click MyCricketDialog.ButtonPracityClick pracity", "wait 1", "screen",
        }.Concat(Enumerable.Repeat(new[] { "wait 0.5", "screen" }, 20).SelectMany(c => c))
        .Concat(new[] { "wait 10", "screen", "click GameOverDialog.ButtonClick close", "wait 1", "screen" });
        var output = run.Play(commands.ToArray());
        var screens = HostRun.Screens(output);
        // Screen 0 must hold both refusals: the one for starting with fewer than two placed, and
        // the one for placing the same cricket twice.
        Assert.Contains("mMessage = 请放置2个蛐蛐", screens[0]);
        Assert.Contains("message: 该蛐蛐已经上阵了", screens[0]);
        Assert.Contains("scene: GameScene", screens[1]);
        Assert.Equal("黄麻头", HostRun.Value(screens[1], "mSelfCricketName"));
        Assert.Equal("油葫芦", HostRun.Value(screens[1], "mEnemyCricketName"));
        Assert.Equal("150/150", HostRun.Value(screens[1], "mEnemyHpText"));
        Assert.Equal("60/60", HostRun.Value(screens[1], "mEnemyCricketPower"));
        // The polls are joined, so each fight assertion passes if any one poll showed that value.
        var fight = string.Join("\n", screens.Skip(2).Take(20));
        // 60 attack + 5 skill damage per landed hit, one power drained each.
        Assert.Contains("mEnemyHpText = 85/150", fight);
        Assert.Contains("mEnemyCricketPower = 59/60", fight);
        Assert.Contains("mDamageNormal1(Clone) = -65", fight);
        Assert.Contains("mSkillEffect(Clone) = image skill_wangyu_2", fight);

        // Count is 24, so this is screen 22, the result before close. The last screen comes after
        // close.
        var over = screens[screens.Count - 2];
        // Splitting on the header gives at most two parts only if the result dialog's section
        // appears at most once per screen, so a bout that opens the dialog twice fails here.
        Assert.All(screens, s => Assert.True(s.Split("[GameOverDialog]").Length <= 2));
        Assert.Equal("image mBattleSprites[0] fill 1", HostRun.Value(over, "mBattleCricketCtrl[0]/mBattleResultFlag"));
        Assert.Equal("Lv.2", HostRun.Value(over, "mBattleCricketCtrl[0]/mCricketLv"));
        // Practice fills only two battle slots, so the third slot control is off.
        Assert.Equal("off", HostRun.Value(over, "mBattleCricketCtrl[2]"));
        Assert.Equal("image none fill 1", HostRun.Value(over, "mEnemyCrickets[1]/mPkResultFlags[1]"));
        Assert.Contains("scene: MainScene", screens.Last());
        // With experience 99 set earlier, the win's experience takes the winner past the level
        // step, to level 2 with one win.
        var winner = run.User["mCrickets"][uids[0]];
        Assert.Equal(1, (int)winner["winTimes"]);
        Assert.Equal(2, (int)winner["curLevel"]);
        // The test expects a practice loss to leave the loser's loseTimes at 0.
        Assert.Equal(0, (int)run.User["mCrickets"][uids[1]]["loseTimes"]);
    }

    [Fact]
    public void CounterAttackStrikesBackWhenHit()
    {
        var run = new HostRun();
        var uids = Crickets(run, (500, 10, 60, "skill002"), (500, 20, 60, null));
        // A rate of 100 makes the counter-attack show within the eight polls below.
        run.EditUser(user => user["mCrickets"][uids[0]]["curCounterattackRate"] = 100);
        // This script has no failed attempts and only eight half-second polls, about 4 s of bout,
        // because the first exchanges are all it needs.
        var output = run.Play(new[] { "click MainUiDialog.ButtonClick Practice", "click CricketCtrl#0.ButtonClick",
            "click CricketCtrl#1.ButtonClick", "click MyCricketDialog.ButtonPracityClick pracity" }
            .Concat(Enumerable.Repeat(new[] { "wait 0.5", "screen" }, 8).SelectMany(c => c)).ToArray());
        var fight = string.Join("\n", HostRun.Screens(output));
        // Hit for 20 + 5, self answers with its attack alone (10), shown as its counter-attack.
        Assert.Contains("mDamageNormal2(Clone) = -25", fight);
        Assert.Contains("mSkillEffect(Clone) = image skill_fanji_1", fight);
        // The counter-attack shows as damage on the enemy's side: self's attack of 10 with nothing
        // added.
        Assert.Contains("mDamageNormal1(Clone) = -10", fight);
    }

    [Fact]
    public void LoserWhosePowerRunsOutDiesOnceAndIsRemoved()
    {
        var run = new HostRun();
        // Self starts with 1 power. One landed hit drains one power (as checked in the practice
        // test), so the first hit it takes empties it and it loses.
        var uids = Crickets(run, (500, 10, 1, "skill003"), (500, 10, 60, null));
        var output = run.Play("click MainUiDialog.ButtonClick Practice", "click CricketCtrl#0.ButtonClick",
            "click CricketCtrl#1.ButtonClick", "click MyCricketDialog.ButtonPracityClick pracity", "wait 15", "screen");
        var screen = HostRun.Screens(output)[0];
        // Counting headers rather than using Contains proves the result dialog opened exactly
        // once, even though the loss came from running out of power.
        Assert.Equal(1, screen.Split("[GameOverDialog]").Length - 1);
        Assert.Equal("image none fill 1", HostRun.Value(screen, "mSelfCrickets[1]/mPkResultFlags[3]"));
        Assert.Equal("image none fill 1", HostRun.Value(screen, "mEnemyCrickets[1]/mPkResultFlags[0]"));
        Assert.Equal("image mBattleSprites[2] fill 1", HostRun.Value(screen, "mBattleCricketCtrl[0]/mBattleResultFlag"));
        // The winner's record counts the win, whichever side won.
        Assert.Equal(1, (int)run.User["mCrickets"][uids[1]]["winTimes"]);
        // The loser is removed from the save entirely, so the indexer finds no property and
        // returns null.
        Assert.Null(run.User["mCrickets"][uids[0]]);
    }

    [Fact]
    public void ArenaMatchNeedsGoldAndThreeCricketsThenFightsThreeRounds()
    {
        var run = new HostRun();
        Crickets(run, (5000, 500, 60, null), (5000, 500, 60, null), (5000, 500, 60, null));
        // With 50 gold the pk button must refuse with the not-enough-gold message, even with no
        // crickets placed.
        run.EditUser(user => user["mGold"] = 50);
        var poor = run.Play("click MainUiDialog.ButtonClick pvp", "click MyCricketDialog.ButtonPKClick pk", "screen");
        Assert.Contains("message: 铜币不足", HostRun.Screens(poor)[0]);
        run.EditUser(user => user["mGold"] = 1000);

        // Screen 0 comes after pk with two placed. Screen 1 is one second after pk with all three.
        // Screen 2 is the result after 60 s. Screen 3 is the main screen after close.
        var screens = HostRun.Screens(run.Play(
            "click MainUiDialog.ButtonClick pvp", "click CricketCtrl#0.ButtonClick", "click CricketCtrl#1.ButtonClick",
            "click MyCricketDialog.ButtonPKClick pk", "screen", "click CricketCtrl#2.ButtonClick",
            "click MyCricketDialog.ButtonPKClick pk", "wait 1", "screen", "wait 60", "screen",
            "click GameOverDialog.ButtonClick close", "wait 1", "screen"));
        Assert.Contains("message: 请放置3个蛐蛐", screens[0]);
        // Screen 1 must show the first round's ready image, so the match has started at round one.
        Assert.Equal("image mReadyRoundSprite[0] fill 1", HostRun.Value(screens[1], "mAnimCtrl/mReadyRound"));
        var over = screens[2];
        Assert.Equal("image none fill 1", HostRun.Value(over, "mResultIcon[0]"));
        // The result shows +200, but the main screen then shows 1100 from 1000. So the match nets
        // +100 in all (1000 + 200 − 1100 = 100 taken).
        Assert.Equal("+200", HostRun.Value(over, "mGoldValue/mGoldValue"));
        // One result flag per round: each of the three own crickets must show a flag in slot 0
        // after a won match.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("image none fill 1", HostRun.Value(over, "mSelfCrickets[" + i + "]/mPkResultFlags[0]"));
        }
        Assert.Equal("1100", HostRun.Value(screens[3], "mGold"));
        Assert.Equal("1", HostRun.Value(screens[3], "mWinCount"));
        Assert.Equal("1", HostRun.Value(screens[3], "mContinueWinCount"));
    }

    [Fact]
    public void LostArenaMatchPaysNothingResetsTheStreakAndRemovesSpentCrickets()
    {
        var run = new HostRun();
        // All three start with 1 attack and lose. The second has 5000 HP but only 1 power, so it
        // is spent by power rather than HP.
        var uids = Crickets(run, (1, 1, 60, null), (5000, 1, 1, null), (1, 1, 60, null));
        // A streak of 3 is set so the test can see it reset to 0 after the loss.
        run.EditUser(user => user["mContinuousWinTimes"] = 3);
        var screens = HostRun.Screens(run.Play(
            "click MainUiDialog.ButtonClick pvp", "click CricketCtrl#0.ButtonClick", "click CricketCtrl#1.ButtonClick",
            "click CricketCtrl#2.ButtonClick", "click MyCricketDialog.ButtonPKClick pk", "wait 60", "screen",
            "click GameOverDialog.ButtonClick close", "wait 1", "screen"));
        Assert.Equal("image none fill 1", HostRun.Value(screens[0], "mResultIcon[1]"));
        // A lost match shows no gold reward: the gold value control is off.
        Assert.Equal("off", HostRun.Value(screens[0], "mGoldValue"));
        Assert.Equal("1400", HostRun.Value(screens[1], "mGold"));
        Assert.Equal("0", HostRun.Value(screens[1], "mContinueWinCount"));
        // The loss is counted both on the user (mLoseTimes) and on the first cricket's own record.
        Assert.Equal(1, (int)run.User["mLoseTimes"]);
        Assert.Equal(1, (int)run.User["mCrickets"][uids[0]]["loseTimes"]);
        // The second cricket lost its last power in its round and is gone.
        Assert.Null(run.User["mCrickets"][uids[1]]);
    }

    [Fact]
    public void SpeedButtonAndKeysChangeThePaceAndExitAsks()
    {
        var run = new HostRun();
        Crickets(run, (5000, 20, 60, "skill001"), (5000, 20, 60, null));
        var output = run.Play("click MainUiDialog.ButtonClick Practice", "click CricketCtrl#0.ButtonClick",
            "click CricketCtrl#1.ButtonClick", "click MyCricketDialog.ButtonPracityClick pracity",
            "wait 10", "screen", "click BattleDialog.ButtonTimeScale", "screen", "click BattleDialog.ButtonTimeScale",
            "wait 10", "screen", "click BattleDialog.ButtonTimeScale", "screen", "key F4", "key F2",
            "click BattleDialog.ButtonClick", "screen", "click PopDialog.ButtonClick ok", "wait 1", "screen");
        var screens = HostRun.Screens(output);
        // This parses the current HP from text such as "4800/5000", taking the part before the
        // slash.
        int Hp(string s) => int.Parse(HostRun.Value(s, "mEnemyHpText").Split('/')[0]);
        // Slow is the damage dealt in the first 10 s. Fast is the damage in the 10 s after the
        // second speed click. For example, slow = 400 requires fast > 640.
        int slow = 5000 - Hp(screens[0]);
        int fast = Hp(screens[0]) - Hp(screens[2]);
        Assert.True(fast > slow * 1.6, slow + " at 1x, " + fast + " at 2x");
        // The first click shows the second speed image. The third click brings back the first, so
        // the button cycles.
        Assert.Equal("image mBattleScaleSprites[1] fill 1", HostRun.Value(screens[1], "mBattleScale"));
        Assert.Equal("image mBattleScaleSprites[0] fill 1", HostRun.Value(screens[3], "mBattleScale"));
        // The double attack fires in its place now and then over a long bout.
        Assert.Contains("连击开始", output);
        Assert.Contains("\n0.1\n", output);
        Assert.Contains("\n1.5\n", output);
        // F4 and F2 are sent before the exit click. Screen 4 must then show the exit confirm
        // prompt, and "ok" on it returns to MainScene.
        Assert.Contains("message: 是否退出战斗？", screens[4]);
        Assert.Contains("scene: MainScene", screens[5]);
    }
}

/// <summary>Battle results that no screen shows, in process through the real start-up and scenes.</summary>
[Collection("InProcessGame")]
public class BattleRuleTests : IClassFixture<StartedGame>
{
    [Fact]
    public void LostPracticeBoutIsALoss()
    {
        // The first two keys of the in-memory model are the practice pair, so uids[0] is the self
        // side.
        long[] uids = UserModel.Instance.mCrickets.Keys.Take(2).ToArray();
        UserModel.Instance.UpdatePracityCrickets(uids);
        // A max HP of 1 makes self lose the first hit it takes.
        UserModel.Instance.GetCriketInfo(uids[0]).maxHp = 1;
        SceneManager.LoadScene("GameScene");
        // The loop runs one frame at a time until a GameOverDialog clone exists, for at most 3000
        // frames. If none appears, the assertion still runs with the battle unfinished.
        for (int i = 0; i < 3000 && !Engine.AllObjects.Any(o => o.name == "GameOverDialog(Clone)"); i++)
        {
            Engine.RunFrames(1);
        }
        Assert.False(GameManager.Instance.GetBattleIsWin());
        // The test returns to MainScene and runs two frames, so the shared started game is left as
        // the next test in the collection expects.
        SceneManager.LoadScene("MainScene");
        Engine.RunFrames(2);
    }

    [Fact]
    public void ArenaEnemiesReachTheArenaMaximumLevel()
    {
        Static_PkScene_t scene = StaticDataInterface.PKScene.GetSceneData(0);
        // Level is drawn 100 times from arena scene 0. The test expects every draw to lie inside
        // the scene's MinLevel..MaxLevel range and the top level to come up at least once.
        var levels = Enumerable.Range(0, 100).Select(i => GameFunction.GetEnemyCricket(0).curLevel).ToList();
        Assert.All(levels, level => Assert.InRange(level, scene.MinLevel, scene.MaxLevel));
        Assert.Contains(scene.MaxLevel, levels);
    }
}
