/*
 * Drives the game's side features through Game's text commands and checks the drawn screen text
 * plus the gold saved in PlayerPrefs. Each test gets its own Game, so PlayerPrefs, the server and
 * the scene start fresh. Sign-in tests seed the QianDao key with a week built by Week, dated
 * relative to Today. Gold figures start from the 6 that a fresh start saves.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Sign-in, feedback, music, notice, share, reset gold and the tips dialog.</summary>
public class ExtraTests
{
    /// <summary>
    /// Whole UTC days since the Unix epoch, the same scale as the day fields in the seeded sign-in
    /// saves.
    /// </summary>
    static readonly long Today = (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays;

    /// <summary>
    /// Builds a seven-slot sign-in save as JSON: slot i has index i, day start + i, and isOk true
    /// only for the first signed slots. For example, Week(Today - 6, 6) marks six past days signed
    /// and leaves slot 7, dated today, open.
    /// </summary>
    static string Week(long start, int signed) =>
        "[" + string.Join(",", Enumerable.Range(0, 7).Select(i => $"{{\"index\":{i},\"isOk\":{(i < signed ? "true" : "false")},\"day\":{(i == 0 ? start : start + i)}}}")) + "]";

    [Fact]
    public void SignIn_ShowsTheRules_AndTodaysSlotGivesTheDailyGold()
    {
        using var game = new Game();
        var screen = game.Do("signin");
        Assert.Contains("每天签到可获得2砖石,连续七天签到可额外获得10砖石!", screen);
        Assert.Contains("第1天  <- 今天", screen);
        screen = game.Do("day 1");
        Assert.Contains("第1天  已签到", screen);
        // A fresh start saves 6, so one sign-in adds 2.
        Assert.Equal(8, game.SavedGold);
        // After day-1, a reopened panel marks slot 2 as today; clearsignin then brings back an
        // empty week that starts at slot 1.
        Assert.Contains("第2天  <- 今天", game.Do("day-1", "close signin", "signin"));
        screen = game.Do("clearsignin", "close signin", "signin");
        Assert.Contains("第1天  <- 今天", screen);
        Assert.DoesNotContain("已签到", screen);
    }

    [Fact]
    public void SignIn_RefusesAWrongSlotAndASecondSignIn()
    {
        using var game = new Game();
        Assert.Contains("请点击正确按钮进行签到", game.Do("signin", "day 2"));
        // ok dismisses the wrong-slot message. Of the two sign-ins on slot 1 only the first pays,
        // which the unchanged 8 below confirms.
        Assert.Contains("今天已完成签到", game.Do("ok", "day 1", "day 1"));
        Assert.Equal(8, game.SavedGold);
    }

    [Fact]
    public void SignIn_TheSeventhSlotAddsTheWeeklyBonus()
    {
        using var game = new Game(("QianDao", Week(Today - 6, 6)));
        Assert.Contains("第7天  <- 今天", game.Do("signin"));
        Assert.Contains("第7天  已签到", game.Do("day 7", "wait 1"));
        // 2 for the day plus the weekly 10, on top of the starting 6.
        Assert.Equal(6 + 12, game.SavedGold);
    }

    [Theory]
    [InlineData("week old")]
    [InlineData("[]")]
    public void SignIn_AWeekOldOrUnusableSave_StartsANewWeek(string save)
    {
        // Week(Today - 7, 7) is a full week whose last day was yesterday, and an empty array has
        // no slots at all; both must yield a new week.
        using var game = new Game(("QianDao", save == "week old" ? Week(Today - 7, 7) : save));
        var screen = game.Do("signin");
        Assert.Contains("第1天  <- 今天", screen);
        Assert.DoesNotContain("已签到", screen);
    }

    [Fact]
    public void SignIn_WithoutTheDayFromTheServer_ClosesAndAsksAgainWhenOpened()
    {
        using var game = new Game();
        // With the server gone the panel cannot learn the day, so it closes instead of staying on
        // a loading overlay; a new server lets the next opening fill the week.
        game.Server.Dispose();
        var screen = game.Do("signin");
        Assert.DoesNotContain("加载中", screen);
        Assert.DoesNotContain("第1天", screen);
        game.StartServer();
        Assert.Contains("第1天  <- 今天", game.Do("signin"));
    }

    [Fact]
    public void Feedback_IsSentToTheServer_AndThanked_ButNotWhenTheRequestFails()
    {
        using var game = new Game();
        Assert.Contains("意见反馈  []  提交  关闭", game.Do("about"));
        Assert.Contains("提交成功,感谢您的宝贵意见！", game.Do("type 很好玩", "submit"));
        Assert.Equal(new[] { "很好玩" }, game.Server.Feedback);
        // ok clears the earlier thanks first, so a missing message shows that the failed request
        // gave none.
        game.Server.Dispose();
        Assert.DoesNotContain("提交成功", game.Do("ok", "submit"));
    }

    [Fact]
    public void Music_TurnsOffAndOn_AndTheChoiceIsKeptAcrossStarts()
    {
        using var game = new Game();
        Assert.DoesNotContain("音乐: 播放中", game.Do("music off"));
        // Restart reuses the same PlayerPrefs file, so the music choice has to come from the save.
        var screen = game.Restart();
        Assert.Contains("打开音乐", screen);
        Assert.DoesNotContain("音乐: 播放中", screen);
        Assert.Contains("音乐: 播放中", game.Do("music on"));
    }

    [Fact]
    public void Notice_ShowsAgainEachInterval_UnlessDontShowIsOn()
    {
        using var game = new Game();
        Assert.DoesNotContain("公告", game.Do("close notice"));
        Assert.Contains("公告", game.Do("wait 60"));
        Assert.Contains("[x] 不再显示", game.Do("notice off"));
        // With don't-show ticked, closing and waiting another 60 seconds leaves the notice down.
        Assert.DoesNotContain("公告", game.Do("close notice", "wait 60"));
    }

    [Fact]
    public void Award_OpensTheSharePanel_AndCloseShrinksItAway()
    {
        using var game = new Game();
        Assert.Contains("分享给好友  关闭", game.Do("award"));
        Assert.DoesNotContain("分享给好友", game.Do("close share"));
    }

    [Fact]
    public void ResetGold_SetsTheShownAndSavedGoldTo50_AndTheNextChangeStartsThere()
    {
        using var game = new Game();
        game.Do("signin", "day 1", "close signin", "resetgold");
        Assert.Equal(50, game.SavedGold);
        Assert.Contains("金币  50", game.Do("play"));
        game.Do("difficulty 1", "wait 1", "level 1");
        Assert.Equal(48, game.SavedGold);
    }

    [Fact]
    public void Tips_OkAndCancel_HideTheDialogAndRunTheirCallbacks()
    {
        using var game = new Game();
        int ok = 0, cancel = 0;
        // Shows the dialog twice and presses a different button each time; each press must hide it
        // and fire only its own callback, giving one call apiece.
        foreach (var button in new[] { "ok", "cancel" })
        {
            game.Manager.tips.Show("标题", "内容", "确定", "取消", () => ok++, () => cancel++);
            Assert.Contains("标题  内容  确定  取消", game.Do("wait 1"));
            Assert.DoesNotContain("标题", game.Do(button));
        }
        Assert.Equal((1, 1), (ok, cancel));
    }
}
