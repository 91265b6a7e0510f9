/*
 * Walks the menus from the start screen to a level and back, checking the screen text and the gold
 * saved at start. Tests that need finished levels seed a difficulty's save key with JSON records
 * keyed by level number, each holding DifficultyType, LevelIndex and StarNum, as in Done初级.
 */
using Xunit;

/// <summary>The start, the play button, level select, its pages, back.</summary>
public class ScreenTests
{
    /// <summary>
    /// The first difficulty's three levels with 3, 1 and 0 stars. This counts as having passed that
    /// difficulty.
    /// </summary>
    const string Done初级 = "{\"1\":{\"DifficultyType\":\"初级\",\"LevelIndex\":1,\"StarNum\":3},\"2\":{\"DifficultyType\":\"初级\",\"LevelIndex\":2,\"StarNum\":1},\"3\":{\"DifficultyType\":\"初级\",\"LevelIndex\":3,\"StarNum\":0}}";

    [Fact]
    public void Start_ShowsTheLoginScreen_TheNotice_InitGold_AndMusic()
    {
        using var game = new Game();
        foreach (var text in new[] { "华容道  开始游戏", "关闭音乐", "分享  关于  签到", "公告  欢迎来到华容道！每天签到可领金币。", "音乐: 播放中" })
            Assert.Contains(text, game.Screen);
        Assert.DoesNotContain("加载中", game.Screen);
        // A fresh save starts with 6 gold.
        Assert.Equal(6, game.SavedGold);
    }

    [Fact]
    public void Start_KeepsTheSavedGold_AndKeepsLoadingWithoutTheServer()
    {
        using var game = new Game(("Gold", "42"));
        Assert.Contains("金币  42", game.Do("play"));
        game.Server.Dispose();
        // Without the server, a restart stays on the loading overlay.
        Assert.Contains("加载中...", game.Restart());
    }

    [Fact]
    public void PlayButton_ShowsTheDifficulties_GoldAndBack()
    {
        using var game = new Game();
        var screen = game.Do("play");
        Assert.Contains("初级  中级  高级  专家  大师\n返回\n金币  6", screen);
        Assert.DoesNotContain("开始游戏", screen);
    }

    [Fact]
    public void ChoosingADifficulty_ShowsItsLevels_LevelOneOpenAndTheRestLocked()
    {
        using var game = new Game();
        Assert.Contains("[1] [锁] [锁]\n第 1 页\n<  >", game.OpenDifficulty(1));
    }

    [Fact]
    public void LevelSelect_ShowsSavedStars_AndOpensTheNextDifficultyOnlyWhenThePreviousIsDone()
    {
        using (var fresh = new Game())
        {
            var screen = fresh.OpenDifficulty(2);
            Assert.Contains("提示  请先通关初级难度", screen);
            Assert.Contains("初级  中级  高级  专家  大师", screen);
        }
        using var game = new Game(("初级", Done初级));
        // StarNum 0 shows the level open but without stars.
        Assert.Contains("[1★★★] [2★] [3]", game.OpenDifficulty(1));
        Assert.Contains("[1] [锁] [锁] [锁]", game.Do("back", "difficulty 2", "wait 1"));
    }

    [Fact]
    public void ADifficultyWithNoLevels_SaysSo()
    {
        // A saved record for the fourth difficulty is enough to open the fifth, which then reports
        // no level data.
        using var game = new Game(("专家", "{\"1\":{\"DifficultyType\":\"专家\",\"LevelIndex\":1,\"StarNum\":2}}"));
        Assert.Contains("没有对应关卡数据", game.OpenDifficulty(5));
    }

    [Fact]
    public void LevelPages_TurnWithTheArrowsAndWithASwipe()
    {
        using var game = new Game(("初级", Done初级));
        // Pages hold four rows of four levels. The second difficulty has more than sixteen levels,
        // so a page 2 exists.
        Assert.Contains("[1] [锁] [锁] [锁]\n[锁] [锁] [锁] [锁]\n[锁] [锁] [锁] [锁]\n[锁] [锁] [锁] [锁]\n第 1 页", game.OpenDifficulty(2));
        Assert.Contains("[锁]\n第 2 页", game.Do("next"));
        Assert.Contains("第 1 页", game.Do("prev"));
        // A left swipe turns forward like next, and a right swipe turns back like prev.
        Assert.Contains("[锁]\n第 2 页", game.Do("swipe left"));
        Assert.Contains("[1] [锁] [锁] [锁]\n", game.Do("swipe right"));
        Assert.Contains("第 1 页", game.Screen);
    }

    [Fact]
    public void Back_WalksFromPlayToLevelSelectToDifficultiesToLogin()
    {
        using var game = new Game();
        game.OpenDifficulty(1);
        Assert.Contains("# ###", game.Do("level 1"));
        var screen = game.Do("back");
        Assert.Contains("[1] [锁] [锁]", screen);
        Assert.DoesNotContain("#", screen);
        Assert.Contains("初级  中级  高级  专家  大师", game.Do("back"));
        Assert.Contains("华容道  开始游戏", game.Do("back"));
    }
}
