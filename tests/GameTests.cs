/*
 * Runs the game through an example scene and a Player that takes text commands such as start,
 * wait, click, esc, next, sound and music, and renders the screen as text. Load, Started, Arrange
 * and Board set up saved settings, the scene and the lowest rows, then read the board back from
 * Player.Screen. Load clears PlayerPrefs first. Tests that build a second scene without Load check
 * what PlayerPrefs kept. Engine state such as GUI.Labels is static and carries over from one test
 * to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

//引擎替身的状态是静态的，测试逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 通过示例的场景和帧循环运行游戏的测试。
/// </summary>
public class GameTests
{
    /// <summary>
    /// 方块颜色的顺序，与示例场景相同。
    /// </summary>
    private const string Colours = "RGBY";

    /// <summary>
    /// 清空设置，加载示例场景；settings 先改场景的设置。
    /// </summary>
    private static Player Load (string level, Action<GameManager> settings = null)
    {
        // Saved best score, level and sound and music choices would otherwise leak between tests,
        // because a newly built scene reads them back.
        PlayerPrefs.DeleteAll();
        ExampleScene scene = ExampleScene.Build(level);
        // Runs after Build and before any frame, so a changed setting such as StartingRows is
        // already in place when the first wait runs the game.
        settings?.Invoke(scene.Manager);
        return new Player(scene);
    }

    /// <summary>
    /// 加载场景，按开始并等到倒计时结束。
    /// </summary>
    private static Player Started (string level, Action<GameManager> settings = null)
    {
        Player player = Load(level, settings);
        player.Command("start");
        // Four seconds covers the whole 3, 2, 1, Go!! countdown seen in the first test.
        player.Command("wait 4");
        return player;
    }

    /// <summary>
    /// 摆放底部的几行方块（R、G、B、Y 为颜色，. 为空），上面的行清空。
    /// </summary>
    private static void Arrange (Player player, params string[] rows)
    {
        GameManager game = player.Scene.Manager;
        // Rows are joined top to bottom and padded on the left, so the given rows fill the last
        // slots. With 100 slots, "RRRGBYGBYG" fills slots 90 to 99 and slots 0 to 89 become empty.
        string board = string.Concat(rows).PadLeft(game.Slot.Length, '.');
        for (int i = 0; i < game.Slot.Length; i++)
        {
            // IndexOf gives -1 for '.' or any other character, which empties the slot. Otherwise
            // the index picks Block in RGBY order.
            int colour = Colours.IndexOf(board[i]);
            game.Slot[i].IsTaken = colour >= 0;
            game.Slot[i].Name = colour >= 0 ? game.Block[colour].Name : "None";
            // Power-ups are cleared on every slot so ones from the starting rows cannot fire
            // during a test.
            game.Slot[i].PowerUPName = "None";
            game.Slot[i].PowerUPSlot.gameObject.SetActive(false);
            Image image = game.Slot[i].BlockImage.GetComponent<Image>();
            image.sprite = colour >= 0 ? game.Block[colour].BlockSprite : null;
            // An alpha of zero hides the image of an empty slot.
            image.color = new Color(1, 1, 1, colour >= 0 ? 1 : 0);
        }
    }

    /// <summary>
    /// 屏幕上显示的棋盘，每行一个字符串。
    /// </summary>
    private static string[] Board (Player player)
    {
        // Skips the screen's first line and takes the next ten as board rows. Each row keeps only
        // the characters at even positions, leaving one character per cell.
        return player.Screen().Split('\n').Skip(1).Take(10).Select(row => new string(row.Where((c, i) => i % 2 == 0).ToArray())).ToArray();
    }

    [Fact]
    public void StartButtonCountsDownThenRunsWithTheStartingRows ()
    {
        Player player = Load("Endless");
        List<string> shown = new List<string>();
        player.Command("start");
        // Polls in 0.02 second steps and records each countdown text once, when it first changes.
        while (player.Scene.CountDownText.gameObject.activeSelf == true)
        {
            if (shown.LastOrDefault() != player.Scene.CountDownText.text)
            {
                shown.Add(player.Scene.CountDownText.text);
            }
            player.Command("wait 0.02");
        }
        // One more frame after the countdown hides, so the checks see the running state.
        player.Command("wait 0.02");

        Assert.Equal(new[] { "3", "2", "1", "Go!!" }, shown);
        Assert.True(player.Scene.Manager.IsRunning);
        Assert.False(player.Scene.MenuPanel.activeSelf);
        string[] board = Board(player);
        // Seven empty rows over three full ones means the example scene starts with three rows.
        Assert.All(board.Take(7), row => Assert.Equal("..........", row));
        Assert.All(board.Skip(7), row => Assert.DoesNotContain(".", row));
        Assert.Equal("Score: 0\nTime: 00:00:00", player.Scene.ScoreText.text);
    }

    [Fact]
    public void ClickClearsAGroupOfThreeOrMoreAndIgnoresALoneBlock ()
    {
        Player player = Started("Endless");
        Arrange(player, "RRRRRGBYGB");

        // Click takes a 1-based row and then a column. Row 10, column 6 is the lone G between R
        // and B, so nothing clears.
        player.Command("click 10 6");
        Assert.Equal(0, player.Scene.Manager.Score.Value);
        Assert.Equal("RRRRRGBYGB", Board(player)[9]);
        Assert.False(player.Scene.JustAddedText.gameObject.activeSelf);

        player.Command("click 10 1");
        // Five reds give 70, against 30 for three reds in the best-score test, so a larger group
        // earns more than 10 per block.
        Assert.Equal(70, player.Scene.Manager.Score.Value);
        Assert.Equal(".....GBYGB", Board(player)[9]);
        Assert.True(player.Scene.JustAddedText.gameObject.activeSelf);
        Assert.Equal("+70", player.Scene.JustAddedText.text);
    }

    [Fact]
    public void BlocksFallIntoGapsAndBottomGapsPullColumnsToTheCentre ()
    {
        Player player = Started("Endless");
        // Clicking row 9, column 1 clears RRR, and the Y above falls one row. The gap in column 7
        // of the bottom row pulls BYG one column to the left.
        Arrange(player, "Y.........", "RRR.......", "GBYGBY.BYG");

        player.Command("click 9 1");
        // Gives the falling and shifting frames time to run before the board is read.
        player.Command("wait 0.1");

        string[] board = Board(player);
        Assert.Equal("..........", board[7]);
        Assert.Equal("Y.........", board[8]);
        Assert.Equal("GBYGBYBYG.", board[9]);
    }

    [Fact]
    public void RowsRiseAfterTheIntervalUntilTheScreenIsFull ()
    {
        Player player = Started("Endless");
        Arrange(player, "RGBYRGBYRG");
        // After the rise interval the arranged row moves up to row 9 and a new full row appears at
        // the bottom.
        player.Command("wait 3");

        string[] board = Board(player);
        Assert.Equal("..........", board[7]);
        Assert.Equal("RGBYRGBYRG", board[8]);
        Assert.DoesNotContain(".", board[9]);

        // Fills column 5 from top to bottom with alternating R and G, so no group of three forms.
        // The next rise has no room and ends the round.
        Arrange(player, Enumerable.Range(0, 10).Select(row => "...." + Colours[row % 2] + ".....").ToArray());
        player.Command("wait 3");
        Assert.False(player.Scene.Manager.IsRunning);
        Assert.Contains("Game Over: \nScreen full!", GUI.Labels);
    }

    [Fact]
    public void EachPowerUPDoesWhatItsFlagSays ()
    {
        // The four arranged rows hold 40 blocks. Clicking the RRR at slots 90 to 92 with a
        // power-up on slot 90 leaves 37 when it removes nothing more, as for Shuffle and Clock.
        // Bomb, Line, Paint and Rows remove more.
        Dictionary<string, int> blocksLeft = new Dictionary<string, int>
        {
            { "Bomb", 0 }, { "Line", 30 }, { "Paint", 36 }, { "Rows", 10 }, { "Shuffle", 37 }, { "Clock", 37 }
        };
        foreach (KeyValuePair<string, int> power in blocksLeft)
        {
            Player player = Started("Endless");
            GameManager game = player.Scene.Manager;
            Arrange(player, "YGBYGBYGBY", "GBYGBYGBYR", "BYGBYGBYGB", "RRRYGBYGBY");
            game.Slot[90].PowerUPName = power.Key;
            game.Slot[95].PowerUPName = "Paint";
            game.Slot[95].PowerUPSlot.gameObject.SetActive(true);
            string[] before = game.Slot.Select(slot => slot.Name).ToArray();

            player.Command("click 10 1");

            Assert.Equal(power.Value, game.Slot.Count(slot => slot.IsTaken == true));
            // No emptied slot may keep a power-up name or a visible power-up icon.
            Assert.DoesNotContain(game.Slot, slot => slot.IsTaken == false && (slot.PowerUPName != "None" || slot.PowerUPSlot.gameObject.activeSelf == true));
            if (power.Key == "Paint")
            {
                Assert.DoesNotContain(game.Slot, slot => slot.IsTaken == true && slot.Name == "Red");
            }
            if (power.Key == "Shuffle")
            {
                // At least one block in columns 4 to 10 must change colour; the cleared group sat
                // in columns 1 to 3.
                Assert.Contains(Enumerable.Range(0, 100), i => i % 10 > 2 && game.Slot[i].IsTaken == true && game.Slot[i].Name != before[i]);
            }
            if (power.Key == "Clock")
            {
                Assert.False(game.Speed.Change);
                // A second Clock pop must play a sound. It must also keep AddedRows at zero
                // through ten seconds, well past the usual rise interval.
                Arrange(player, "RRRYGBYGBY");
                game.Slot[90].PowerUPName = power.Key;
                player.Command("click 10 1");
                Assert.True(player.Scene.Audio.isPlaying);
                player.Command("wait 10");
                Assert.Equal(0, game.AddedRows);
            }
        }
    }

    [Fact]
    public void EscapeStopsTheRoundAndShowsTheMenu ()
    {
        Player player = Started("Endless");
        player.Command("esc");

        Assert.False(player.Scene.Manager.IsRunning);
        Assert.True(player.Scene.MenuPanel.activeSelf);
        Assert.Equal("Start", player.Scene.StartGameText.text);
        Assert.Contains("Game Over: \nYou stopped!", GUI.Labels);
        // Stopping plays a sound while sound is left on.
        Assert.True(player.Scene.Audio.isPlaying);
    }

    [Fact]
    public void EndlessModeKeepsANewBestScore ()
    {
        Player player = Started("Endless");
        Arrange(player, "RRRGBYGBYG");
        player.Command("click 10 1");
        player.Command("esc");

        Assert.Contains("Record: 30", GUI.Labels);
        Assert.Equal("Endless\nBest: 30 points", player.Scene.LevelInfo.text);
        Assert.Equal(30, PlayerPrefs.GetInt("HighScore"));
        // A scene built without Load keeps PlayerPrefs, so it must show the saved best score.
        Assert.Equal("Endless\nBest: 30 points", new Player(ExampleScene.Build("Endless")).Scene.LevelInfo.text);
    }

    /// <summary>
    /// 在第一关里消除一组方块达到目标分数。
    /// </summary>
    private static Player WinLevelOne ()
    {
        Player player = Started("Level 1");
        Arrange(player, "RRRGBYGBYG");
        // Presetting 270 means clearing three reds for 30 reaches the goal of 300 exactly.
        player.Scene.Manager.Score.Value = 270;
        player.Command("click 10 1");
        return player;
    }

    [Fact]
    public void ReachingTheLevelGoalShowsDoneAndTheNextLevelButton ()
    {
        Player player = WinLevelOne();

        Assert.Contains("Congratulations", GUI.Labels);
        Assert.Equal("Level 1 Done!\nGoal: 300 in 2 minutes", player.Scene.LevelInfo.text);
        Assert.Equal("Re-Play", player.Scene.StartGameText.text);
        Assert.True(player.Scene.NextLevelButton.activeInHierarchy);
    }

    [Fact]
    public void RunningOutOfTimeFailsTheLevelWithTheTimerAtZero ()
    {
        // A very large Speed.Default keeps rows from rising, so the round can only end on time.
        Player player = Started("Level 1", game => game.Speed.Default = 1000);
        // 121 seconds is one second past the two-minute limit, so the timer shows zero.
        player.Command("wait 121");

        Assert.False(player.Scene.Manager.IsRunning);
        Assert.Equal("Score: 0/300\nTime Left: 00:00", player.Scene.ScoreText.text);
        Assert.Contains("Game Over: \nTime Over", GUI.Labels);
        Assert.Equal("Level 1 Failed :(\nGoal: 300 in 2 minutes", player.Scene.LevelInfo.text);
        Assert.Equal("Re-Try", player.Scene.StartGameText.text);
        Assert.False(player.Scene.NextLevelButton.activeInHierarchy);
    }

    [Fact]
    public void NextLevelButtonStoresTheLevelAndLoadsTheNextScene ()
    {
        Player player = WinLevelOne();
        player.Command("next");

        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Equal("Level 2", player.Scene.Root.name);
        Assert.Equal("Level 2\nGoal: 300 in 2 minutes", player.Scene.LevelInfo.text);
    }

    [Fact]
    public void SoundAndMusicButtonsMuteAndAreRemembered ()
    {
        Player player = Load("Endless");
        player.Command("sound");
        player.Command("music");
        // Clearing the record leaves only the sounds that start would begin, so an empty list
        // shows that muting worked.
        player.Scene.Audio.Started.Clear();
        player.Command("start");

        Assert.Empty(player.Scene.Audio.Started);
        Assert.False(player.Scene.Audio.isPlaying);
        Assert.Equal("SoundOFF", player.Scene.SoundImage.sprite.name);
        Assert.Equal("MusicOFF", player.Scene.MusicImage.sprite.name);
        // Rebuilt without Load, so the muted state must come back from PlayerPrefs.
        Player again = new Player(ExampleScene.Build("Endless"));
        Assert.Equal("SoundOFF", again.Scene.SoundImage.sprite.name);
        Assert.Equal("MusicOFF", again.Scene.MusicImage.sprite.name);
        Assert.False(again.Scene.Audio.isPlaying);
    }

    [Fact]
    public void ABadSettingLogsItsErrorAndDisablesTheGameManager ()
    {
        StringWriter errors = new StringWriter();
        TextWriter standardError = Console.Error;
        // Captures what the game logs to Console.Error. The finally block restores the real writer
        // even if an assert fails.
        Console.SetError(errors);
        try
        {
            // Eleven starting rows exceed the ten board rows, so validation must fail on the first
            // frames.
            Player player = Load("Endless", game => game.StartingRows = 11);
            player.Command("wait 1");

            Assert.Contains("Starting rows number can't be more than the rows number!", errors.ToString());
            Assert.False(player.Scene.Manager.enabled);
            Assert.False(player.Scene.Manager.AreBlocksReady);
        }
        finally
        {
            Console.SetError(standardError);
        }
    }

    [Fact]
    public void TheResultShowsForThreeSeconds ()
    {
        Player player = Started("Endless");
        player.Command("esc");
        // The result is still shown at 2.9 seconds and gone by 3.1.
        player.Command("wait 2.9");
        Assert.Contains("Game Over: \nYou stopped!", player.Screen());
        player.Command("wait 0.2");
        Assert.Empty(GUI.Labels);
    }

    [Fact]
    public void GroupsNeverJoinAcrossTheEdgeAndTakeOnlyTheLargestBonus ()
    {
        Player player = Started("Endless");
        // Slots 88 and 89 end row 9, and slot 90 starts row 10, so they sit next to each other in
        // slot order. Clicking slot 90 must not join across the row edge, so the score stays 0.
        Arrange(player, "........RR", "RGBYGBYGBY");
        player.Command("click 10 1");
        Assert.Equal(0, player.Scene.Manager.Score.Value);
        Assert.Equal("........RR", Board(player)[8]);

        Arrange(player, "RRRRRRRRGB");
        player.Command("click 10 1");
        // Eight reds give 80 at 10 each plus one bonus of 50.
        Assert.Equal(80 + 50, player.Scene.Manager.Score.Value);
    }

    [Fact]
    public void RowIntervalShortensOnRowChangeEveryPlusOneAndNeverBelowMax ()
    {
        // With ChangeValue 0.75 the interval starts at 3 and drops every five rows: 3 to 2.25,
        // then to 1.5. The next drop would give 0.75, but it is held at 1.
        Player player = Started("Endless", game => game.Speed.ChangeValue = 0.75f);
        GameManager game = player.Scene.Manager;
        List<float> intervals = new List<float>();
        while (game.AddedRows < 16)
        {
            int rows = game.AddedRows;
            player.Command("wait 0.02");
            if (game.AddedRows > rows)
            {
                intervals.Add(game.Speed.CurrentValue);
                // Clearing after each rise keeps the screen from filling, which would end the
                // round before 16 rows.
                game.ClearBlocks();
            }
        }

        Assert.Equal(3, intervals[4]);
        Assert.Equal(2.25f, intervals[5]);
        Assert.Equal(1.5f, intervals[10]);
        Assert.Equal(1, intervals[15]);
    }

    [Fact]
    public void StopFromTheMenuAndStartDuringTheCountdownDoNothing ()
    {
        Player player = Load("Endless");
        GameManager game = player.Scene.Manager;
        player.Scene.Audio.Started.Clear();
        // Stopping before any round starts must show no result and play no sound.
        game.StopGame();
        player.Command("wait 0.02");
        Assert.Empty(GUI.Labels);
        Assert.Empty(player.Scene.Audio.Started);

        player.Command("start");
        player.Command("wait 1");
        float countDown = game.CountDown;
        string[] board = game.Slot.Select(slot => slot.Name).ToArray();
        // Starting again during the countdown must not reset the countdown or redeal the board.
        game.StartGame();
        Assert.Equal(countDown, game.CountDown);
        Assert.Equal(board, game.Slot.Select(slot => slot.Name).ToArray());
    }
}
