/*
 * Plays level 1 of the first difficulty through mouse-style commands and checks board text,
 * counters, sounds, dialogs and the gold kept in PlayerPrefs. AtLevel1 opens the difficulty and
 * starts the level, so a test begins on board Start1 with the level's 2-gold cost already paid: 6
 * becomes 4 on a fresh save. Wins, undo, hints and replays change that gold by fixed amounts,
 * traced in the tests below. The unreadable-level test swaps the server's data through the static
 * Game.DataFile and restores it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GamePlayer;
using UnityEngine;
using Xunit;

/// <summary>Starting a level, dragging, winning, undo, replay and hint.</summary>
public class PlayTests
{
    /// <summary>
    /// Level 1's starting board as the screen draws it: # marks frame and walls, letters are
    /// blocks, dots are free cells, and the gap in the bottom row is the exit.
    /// </summary>
    const string Start1 = "#####\n#BA.#\n#C..#\n#CD.#\n# ###";

    /// <summary>
    /// Optional saved pairs seed PlayerPrefs before the start, for example a chosen amount of Gold.
    /// </summary>
    static Game AtLevel1(params (string, string)[] saved)
    {
        var game = new Game(saved);
        game.OpenDifficulty(1);
        game.Do("level 1");
        return game;
    }

    [Fact]
    public void StartingALevel_TakesItsCost_AndBuildsTheBoardWithItsFrameAndExit()
    {
        using var game = AtLevel1();
        foreach (var text in new[] { "关卡  1  /3", "步数  0", "最少步数  6", "撤销  重玩  提示", "金币  4", Start1 })
            Assert.Contains(text, game.Screen);
        // The 2-gold cost is saved at once, not only shown.
        Assert.Equal(4, game.SavedGold);
    }

    [Fact]
    public void StartingALevel_IsRefusedWhenLockedOrWithoutGold()
    {
        using (var game = new Game())
        {
            game.OpenDifficulty(1);
            Assert.Contains("提示  关卡未解锁", game.Do("level 2"));
        }
        // With 1 gold the level's cost of 2 cannot be paid: no board is drawn and the saved gold
        // stays 1.
        using var poor = new Game(("Gold", "1"));
        poor.OpenDifficulty(1);
        var screen = poor.Do("level 1");
        Assert.Contains("提示  金币不足，可通过观看广告来获得", screen);
        Assert.DoesNotContain("#", screen);
        Assert.Equal(1, poor.SavedGold);
    }

    [Theory]
    [InlineData("invalid")]
    [InlineData("not JSON")]
    [InlineData("no server")]
    public void ALevelThatCannotBeRead_BuildsNoBoard_AndHidesTheLoadingOverlay(string level)
    {
        // Levels holds one array per difficulty; [0][0] is level 1 of the first difficulty, which
        // gets a too-short map or a plain string in place of its object.
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server-data.json")));
        if (level == "invalid") data["Levels"][0][0]["map"] = "BA";
        if (level == "not JSON") data["Levels"][0][0] = "服务器错误";
        // Each Game reads the static DataFile when it starts its server, so the file must be set
        // before new Game() and cleared in finally for later tests. Disabled test parallelization
        // keeps other tests off it in the meantime.
        Game.DataFile = Path.GetTempFileName();
        File.WriteAllText(Game.DataFile, data.ToJsonString());
        try
        {
            using var game = new Game();
            game.OpenDifficulty(1);
            // Disposing the server after the difficulty is open makes only the level request fail.
            if (level == "no server") game.Server.Dispose();
            var screen = game.Do("level 1");
            Assert.DoesNotContain("#", screen);
            Assert.DoesNotContain("加载中", screen);
        }
        finally
        {
            File.Delete(Game.DataFile);
            Game.DataFile = null;
        }
    }

    [Fact]
    public void ADrag_MovesTheBlockOneCell_CountsTheStep_AndPlaysItsSound()
    {
        using var game = AtLevel1();
        var screen = game.Do("drag A down");
        Assert.Contains("#####\n#B..#\n#CA.#\n#CD.#", screen);
        Assert.Contains("步数  1", screen);
        Assert.Contains("声音: 移动", screen);
    }

    [Fact]
    public void Walls_OtherBlocksAndShortDrags_MoveNothing()
    {
        using var game = AtLevel1();
        // B has a wall to its left and above, and C's right side is blocked by D in the bottom
        // row. None of these drags may count a step or play a sound.
        foreach (var drag in new[] { "drag B left", "drag B up", "drag C right" })
        {
            var screen = game.Do(drag);
            Assert.Contains(Start1, screen);
            Assert.Contains("步数  0", screen);
            Assert.DoesNotContain("声音", screen);
        }
        // Screen position of block A, found through the Stage whose charValue is 'A'. The cell
        // below A is free, so only the drag's length can stop it from moving.
        var a = Camera.main.WorldToScreenPoint(game.Manager.StageParent.Cast<Transform>().Select(t => t.GetComponent<Stage>()).First(s => s.charValue == 'A').transform.position);
        // Press, move 40 pixels down, then release, one frame each: the drag is too short to move
        // the block.
        foreach (var (held, y) in new[] { (true, 0), (true, -40), (false, -40) })
        {
            Input.SetMouse(held, a + new Vector3(0, y, 0));
            game.Player.Wait(ScenePlayer.FrameTime);
        }
        Assert.Contains(Start1, game.Do("wait 1"));
    }

    [Fact]
    public void Winning_GivesStarsGoldAndTheNextLevel_UpToTheLastLevelOfTheDifficulty()
    {
        using var game = AtLevel1();
        var screen = game.Solve();
        Assert.Contains("恭喜  过关！  确定  下一关\n★  ★  ★", screen);
        // 4 after the cost, plus 3 for the win.
        Assert.Equal(7, game.SavedGold);
        Assert.Contains("\"2\":", PlayerPrefs.GetString("初级"));
        // cancel on the win dialog goes on to level 2. Winning level 1 has written a level 2 entry
        // into the difficulty's save.
        Assert.Contains("关卡  2  /3", game.Do("cancel"));
        Assert.Contains("恭喜  过关！", game.Solve());
        Assert.Contains("关卡  3  /3", game.Do("cancel"));
        Assert.Contains("恭喜  您已通过所有关卡，请继续下一难度关卡！  确定  关闭", game.Solve());
        // 7, minus 2 for each of levels 2 and 3, plus 3 for each win, makes 9.
        Assert.Equal(9, game.SavedGold);
        Assert.Contains("[1★★★] [2★★★] [3★★★]", game.Do("ok", "back"));
    }

    [Fact]
    public void Stars_FollowTheStepCount_AndAReplayWithFewerStarsShowsFewer()
    {
        using var game = AtLevel1();
        Assert.Contains("★  ★  ★", game.Solve());
        Assert.Contains("[1★★★]", game.Do("ok", "back"));
        // Each wasted pair adds two steps to the shown minimum of 6. Four pairs give 14 steps and
        // two stars, and ten pairs give 26 steps and one star; each lower count replaces the saved
        // one.
        foreach (var (wasted, stars) in new[] { (4, "[1★★]"), (10, "[1★]") })
        {
            game.Do("level 1");
            for (int i = 0; i < wasted; i++) game.Do("drag D right", "drag D left");
            game.Solve();
            Assert.Contains(stars, game.Do("ok", "back"));
        }
    }

    [Fact]
    public void Undo_CostsGoldAndReversesTheLastMove()
    {
        using var game = AtLevel1();
        game.Do("drag A down");
        var screen = game.Do("undo");
        Assert.Contains(Start1, screen);
        // Undo costs 1 gold, so 4 becomes 3.
        Assert.Equal(3, game.SavedGold);
    }

    [Fact]
    public void Undo_IsRefusedWhileHinting_ThenWithoutGold_ThenWithNoMove()
    {
        // 5 gold less the level's 2 leaves 3, and the hint takes those 3.
        using var game = AtLevel1(("Gold", "5"));
        Assert.Contains("已经是最后一步了", game.Do("undo"));
        game.Do("hint");
        Assert.Equal(0, game.SavedGold);
        // Gold is 0 here, yet the hint message shows, so the hint check comes before the gold
        // check. After the replay there is neither a move nor gold, and the gold message shows
        // instead of the no-move one.
        Assert.Contains("提示过程中，不能进行撤销操作", game.Do("undo"));
        game.Do("replay");
        Assert.Contains("金币不足", game.Do("undo"));
        Assert.Contains(Start1, game.Screen);
    }

    [Fact]
    public void Replay_RestartsTheLevel_AndEndsAHint()
    {
        using var game = AtLevel1(("Gold", "20"));
        game.Do("drag A down", "hint");
        var screen = game.Do("replay");
        Assert.Contains(Start1, screen);
        Assert.Contains("步数  0", screen);
        Assert.DoesNotContain("提示手势", screen);
        // 20 minus 2 for the level, 3 for the hint and 2 for the replay leaves 13.
        Assert.Equal(13, game.SavedGold);
    }

    [Fact]
    public void Hint_RestartsTheLevel_AndTheHandShowsEachStep_TakingOnlyThatDrag()
    {
        using var game = AtLevel1(("Gold", "20"));
        game.Do("drag A down");
        var screen = game.Do("hint");
        Assert.Contains(Start1, screen);
        Assert.Contains("提示手势: A 向下", screen);
        // The hint costs 3 (18 to 15) and restarts from Start1 before showing the first solution
        // step.
        Assert.Equal(15, game.SavedGold);
        // A drag other than the hinted one leaves the board unchanged; the hinted drag moves the
        // hand on to the next step.
        Assert.Contains(Start1, game.Do("drag B right"));
        Assert.Contains("提示手势: B 向右", game.Do("drag A down"));
        // The solution steps from the second on finish the level, and the hand is gone once the
        // level is won.
        screen = game.Do(game.Manager.LevelData.stepList.Skip(1).Select(Game.DragFor).Append("wait 3").ToArray());
        Assert.Contains("恭喜  过关！", screen);
        Assert.DoesNotContain("提示手势", screen);
    }

    [Fact]
    public void GoldChanges_StartedBeforeTheLastEnds_AllCount()
    {
        using var game = new Game();
        // The subtraction starts 0.1 s into the addition's change, and both must land: 6 + 3 - 2 =
        // 7.
        game.Manager.gold.AddGoldNum(3);
        game.Player.Wait(0.1f);
        game.Manager.gold.SubGoldNum(2);
        game.Player.Wait(1);
        Assert.Equal(7, game.SavedGold);
    }

    [Fact]
    public void APanelShownAgainWhileItHides_StaysShown()
    {
        using var game = AtLevel1();
        // Clicks back directly and waits 0.35 s, so level 1 is reopened while the board's panel is
        // still hiding.
        Engine.Call(game.Player.scene.buttons["back"].click);
        game.Player.Wait(0.35f);
        Assert.Contains("撤销  重玩  提示", game.Do("level 1"));
        game.Do("back", "back");
        // The same for the gold panel: Show 0.2 s into Hide must leave it showing 2, which is 6
        // less two level costs.
        game.Manager.gold.Hide();
        game.Player.Wait(0.2f);
        game.Manager.gold.Show();
        Assert.Contains("金币  2", game.Player.Wait(1));
    }
}
