/*
 * These tests check catching. CatchTests plays the host per field: it opens the field picker, pays
 * to enter, clicks a cricket or lets the countdown end, continues and closes. It checks prices,
 * gold and the saved cricket list against BirthScene.csv and Cricket.csv, read through
 * MyCricketTests' helpers. Each theory runs once per field, mapping field index 0, 1, 2 to a scene
 * ID and the dialog class that serves it. CatchRuleTests runs inside the test process, against the
 * shared started game. It calls each field dialog's draw and catch through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Catching: the field picker and the three field dialogs, each its own class.
/// </summary>
public class CatchTests
{
    /// <summary>
    /// This returns the CostGold of the BirthScene row whose ID matches. First throws if the scene
    /// has no row.
    /// </summary>
    static int Cost(string scene)
    {
        return int.Parse(MyCricketTests.Rows("BirthScene").First(r => r["ID"] == scene)["CostGold"]);
    }

    /// <summary>The stars a field's crickets may have.</summary>
    static IEnumerable<int> Stars(string scene)
    {
        // The Star column holds semicolon-separated numbers, e.g. "1;2" yields 1 and 2.
        return MyCricketTests.Rows("BirthScene").Where(r => r["ID"] == scene).SelectMany(r => r["Star"].Split(';')).Select(int.Parse);
    }

    /// <summary>
    /// Index 1 maps to BirthSceneDialog, with no number, while 0 and 2 map to the numbered dialogs.
    /// </summary>
    [Theory]
    [InlineData(0, "scene001", "BirthScene1Dialog")]
    [InlineData(1, "scene002", "BirthSceneDialog")]
    [InlineData(2, "scene003", "BirthScene2Dialog")]
    public void CatchingPaysOpensTheFieldCatchesAndContinues(int field, string scene, string dialog)
    {
        var run = new HostRun();
        // The screens fall in this order. Screen 0 is the picker. Screen 1 comes after choosing
        // the field. Screen 2 comes right after entering. Screens 3 to 8 are six one-second polls.
        // Screen 9 comes after the catch. Screen 10 comes after continue. Screen 11 comes after
        // close.
        var commands = new List<string> { "click MainUiDialog.ButtonClick Catch", "screen",
            "click CatchCricketDialog.EnterCatchScene " + field, "screen",
            "click CatchCricketDialog.ButtonClick enter", "screen", "wait 0.5" };
        // Crickets start chirping 1-5 s after the round starts and chirp at least 2 s.
        commands.AddRange(Enumerable.Repeat(new[] { "wait 1", "screen" }, 6).SelectMany(c => c));
        commands.AddRange(new[] { "click " + dialog + ".CatchCricket 0", "screen",
            "click " + dialog + ".ButtonClick continue", "screen", "click " + dialog + ".ButtonClick close", "screen" });
        var s = HostRun.Screens(run.Play(commands.ToArray()));
        int cost = Cost(scene);
        // This is gold before paying, read from the main UI value shown beside the picker.
        int gold = int.Parse(HostRun.Value(s[0], "mGold"));

        Assert.Equal(gold.ToString(), HostRun.Value(s[0], "mUserGold"));
        var scenes = new[] { "scene001", "scene002", "scene003" };
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(Cost(scenes[i]).ToString(), HostRun.Value(s[0], "mGoldScene[" + i + "]"));
            // The picker opens with field 0 flagged, and after EnterCatchScene only the chosen
            // field is flagged.
            Assert.Equal(i == 0, HostRun.Value(s[0], "mSelectFlag[" + i + "]") != "off");
            Assert.Equal(i == field, HostRun.Value(s[1], "mSelectFlag[" + i + "]") != "off");
        }

        // enter takes the cost and opens this field's dialog only; nothing is clickable yet.
        Assert.Equal((gold - cost).ToString(), HostRun.Value(s[2], "mGold"));
        Assert.Equal((gold - cost).ToString(), HostRun.Value(s[2], "mUserGold"));
        // Exactly one line begins "[Birth", so only the chosen field's dialog is open.
        Assert.Single(s[2].Split('\n'), l => l.StartsWith("[Birth"));
        Assert.Contains("[" + dialog + "]", s[2]);
        Assert.DoesNotContain("button on", s[2]);
        Assert.Equal("off", HostRun.Value(s[2], "mCricketInfoRoot"));
        // At least one of the six polls must show a clickable button, since chirping starts within
        // them.
        Assert.Contains(s.Skip(3).Take(6), screen => screen.Contains("button on"));

        // The catch is a cricket of one of the field's stars, shown with its stars, icon and cost.
        var caught = MyCricketTests.Cricket(c => c.Name == HostRun.Value(s[9], "mCricketName"));
        Assert.Contains(caught.Star, Stars(scene));
        // Null means the screen prints no "mCricketInfoRoot = " line. These tests read that as the
        // panel being shown, against "off" before.
        Assert.Null(HostRun.Value(s[9], "mCricketInfoRoot"));
        // The count of star slots out of four that are not off must equal the cricket's star.
        Assert.Equal(caught.Star, Enumerable.Range(0, 4).Count(i => HostRun.Value(s[9], "mCricketStars[" + i + "]") != "off"));
        Assert.Equal("image " + caught.Icon + " fill 1", HostRun.Value(s[9], "mCricketIcon"));
        Assert.Equal(cost.ToString(), HostRun.Value(s[9], "mCostGoldText"));

        // continue pays again and starts a fresh round; close leaves the field picker.
        Assert.Equal((gold - 2 * cost).ToString(), HostRun.Value(s[10], "mGold"));
        Assert.Equal("off", HostRun.Value(s[10], "mCricketInfoRoot"));
        Assert.DoesNotContain("button on", s[10]);
        Assert.DoesNotContain("[" + dialog + "]", s[11]);
        Assert.Equal((gold - 2 * cost).ToString(), HostRun.Value(s[11], "mUserGold"));
        var owned = run.User["mCrickets"].Children<JProperty>().ToList();
        // Five crickets are owned at start, plus this one catch, makes six. The catch is appended
        // last in the save.
        Assert.Equal(6, owned.Count);
        Assert.Equal(caught.ID, (string)owned.Last().Value["ID"]);
    }

    [Theory]
    [InlineData(0, "scene001", "BirthScene1Dialog")]
    [InlineData(1, "scene002", "BirthSceneDialog")]
    [InlineData(2, "scene003", "BirthScene2Dialog")]
    public void EnterAndContinueNeedTheWholeCost(int field, string scene, string dialog)
    {
        var run = new HostRun();
        run.Play();
        int cost = Cost(scene);
        // Enough gold is set for exactly entering and one continue: 2 × cost.
        run.EditUser(u => u["mGold"] = 2 * cost);
        var s = HostRun.Screens(run.Play("click MainUiDialog.ButtonClick Catch",
            "click CatchCricketDialog.EnterCatchScene " + field, "click CatchCricketDialog.ButtonClick enter",
            "click " + dialog + ".CatchCricket 1", "click " + dialog + ".ButtonClick continue", "screen",
            "click " + dialog + ".CatchCricket 2", "click " + dialog + ".ButtonClick continue", "screen",
            "click " + dialog + ".ButtonClick close", "wait 3", "click CatchCricketDialog.ButtonClick enter", "screen"));

        // Exactly the cost left is enough to continue.
        Assert.Equal("0", HostRun.Value(s[0], "mGold"));
        Assert.Equal("off", HostRun.Value(s[0], "mCricketInfoRoot"));
        Assert.DoesNotContain("[TipDialog]", s[0]);
        // With less, continue and enter refuse and take nothing; the catch stays on screen.
        Assert.Equal("铜币不足", HostRun.Value(s[1], "mMessage"));
        Assert.Null(HostRun.Value(s[1], "mCricketInfoRoot"));
        // Screen 2 is re-entering after close, also refused: the field dialog does not open and
        // the gold stays 0.
        Assert.Equal("铜币不足", HostRun.Value(s[2], "mMessage"));
        Assert.DoesNotContain("[" + dialog + "]", s[2]);
        Assert.Equal("0", HostRun.Value(s[2], "mGold"));
        Assert.Equal(0, (long)run.User["mGold"]);
        // Two clicked catches on top of five owned gives seven; the refused attempts add none.
        Assert.Equal(7, run.User["mCrickets"].Children().Count());
    }

    [Theory]
    [InlineData(0, "scene001", "BirthScene1Dialog")]
    [InlineData(1, "scene002", "BirthSceneDialog")]
    [InlineData(2, "scene003", "BirthScene2Dialog")]
    public void TimeOutCatchesOneUnlessCaughtOrClosed(int field, string scene, string dialog)
    {
        var run = new HostRun();
        // Screen 0 is taken 30 s after entering, and screen 1 two seconds later. The rest of the
        // script lets a clicked round and a closed round outlast their countdown before screen 2.
        var s = HostRun.Screens(run.Play("click MainUiDialog.ButtonClick Catch",
            "click CatchCricketDialog.EnterCatchScene " + field, "click CatchCricketDialog.ButtonClick enter",
            "wait 30", "screen", "wait 2", "screen", "wait 35",
            "click " + dialog + ".ButtonClick continue", "wait 3", "click " + dialog + ".CatchCricket 0", "wait 35",
            "click " + dialog + ".ButtonClick continue", "wait 3", "click " + dialog + ".ButtonClick close", "wait 35", "screen"));

        // Adding back one cost gives the gold before entering, since screen 0 comes after the
        // entry fee.
        int gold = int.Parse(HostRun.Value(s[0], "mGold")) + Cost(scene);
        // The 30 s countdown starts a second after entering; at its end one cricket is caught.
        Assert.Equal("off", HostRun.Value(s[0], "mCricketInfoRoot"));
        Assert.Null(HostRun.Value(s[1], "mCricketInfoRoot"));
        Assert.Contains(MyCricketTests.Cricket(c => c.Name == HostRun.Value(s[1], "mCricketName")).Star, Stars(scene));
        // A clicked round and a closed round get nothing from the countdown.
        Assert.DoesNotContain("[" + dialog + "]", s[2]);
        // Three payments were made: entering and two continues.
        Assert.Equal((gold - 3 * Cost(scene)).ToString(), HostRun.Value(s[2], "mGold"));
        // Five plus the timed-out catch plus the clicked catch makes seven. The closed round and
        // the clicked round's countdown add nothing.
        Assert.Equal(7, run.User["mCrickets"].Children().Count());
    }
}

/// <summary>The field dialogs' draw and clean-up, in process through the real start-up.</summary>
[Collection("InProcessGame")]
public class CatchRuleTests : IClassFixture<StartedGame>
{
    [Theory]
    [InlineData(typeof(BirthScene1Dialog))]
    [InlineData(typeof(BirthSceneDialog))]
    [InlineData(typeof(BirthScene2Dialog))]
    public void AZeroWeightStarIsNeverCaught(Type dialog)
    {
        // The object is deactivated before the dialog is added, and the draw is called directly
        // through reflection rather than through the dialog's set-up.
        var go = new GameObject(dialog.Name);
        go.SetActive(false);
        Component field = go.AddComponent(dialog);
        var row = new Dictionary<string, string> { { "ID", "zero" }, { "Quality", "1" }, { "Name", "" },
            { "Description", "" }, { "ResImage", "" }, { "CostGold", "0" }, { "Star", "1;2" }, { "Weight", "0;1" } };
        var scene = new Static_BirthScene_t(ref row);
        for (int i = 0; i < 50; i++)
        {
            var caught = (Static_Cricket_t)dialog.GetMethod("GetRandomCricketID").Invoke(field, new object[] { scene });
            Assert.Equal(2, caught.Star);
        }
        UnityEngine.Object.Destroy(go);
    }

    [Theory]
    [InlineData("UI/BirthScene/BirthScene1Dialog", "scene001")]
    [InlineData("UI/BirthScene/BirthSceneDialog", "scene002")]
    [InlineData("UI/BirthScene/BirthScene2Dialog", "scene003")]
    public void ACatchLeavesOtherTweensRunning(string path, string scene)
    {
        // The dialog is created as the game creates it, with the field's scene ID as its
        // parameter.
        BaseDialog field = DialogManager.Instance.CreateDialog(path, new Dictionary<string, object> { { "SceneID", scene } });
        Image other = new GameObject("Other").AddComponent<Image>();
        Engine.RunFrames(1);
        // An unrelated Image starts a one-second fill tween to 0, five frames before the catch.
        other.DOFillAmount(0, 1);
        Engine.RunFrames(5);
        field.GetType().GetMethod("CatchCricket").Invoke(field, new object[] { 0 });
        Engine.RunFrames(60);
        // The other tween must reach 0 after the catch, so catching must not stop tweens that
        // belong to other objects.
        Assert.Equal(0f, other.fillAmount);
        // Both objects are destroyed and one frame is run, so the shared game carries nothing into
        // the next test.
        UnityEngine.Object.Destroy(field.gameObject);
        UnityEngine.Object.Destroy(other.gameObject);
        Engine.RunFrames(1);
    }
}
