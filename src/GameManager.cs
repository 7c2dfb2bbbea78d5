/*
 * Runs a falling-block matching game on a grid of slots stored row by row from the top, so a
 * slot's index is row * BlocksPerRow + column. Awake reads saved sound settings, checks the
 * inspector values and allocates the grid. StartGame fills the bottom rows and starts a 3.5 second
 * countdown, after which Update marks the run as running and, each frame, drops blocks, closes
 * bottom-row gaps toward the centre and calls AddRow when the row timer ends. SearchForBlocks
 * flood-fills same-named neighbours of a given slot into Elimination, and CheckFoundBlocks clears
 * them, fires their power-ups through ApplyPower and adds score plus bonus. StopGame ends a run
 * and sets MenuID for UpdateMenu; settings, records and lifetime totals live in PlayerPrefs.
 */
using System;
using UnityEngine;

[System.Serializable]
public partial class GameManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// 游戏场景的名称。
    /// </summary>
    public string LevelName;

    /// <summary>
    /// 主菜单的名称。
    /// </summary>
    public string MainMenu;

    /// <summary>
    /// 下一个关卡的名称。
    /// </summary>
    public string NextLevel;

    /// <summary>
    /// UI 界面的游戏对象。
    /// </summary>
    public UnityEngine.GameObject UICanvas;

    /// <summary>
    /// 空槽的游戏对象。
    /// </summary>
    public UnityEngine.GameObject EmptySlot;

    /// <summary>
    /// 菜单面板的游戏对象。
    /// </summary>
    public UnityEngine.GameObject MenuPanel;

    /// <summary>
    /// 下一个关卡按钮的游戏对象。
    /// </summary>
    public UnityEngine.GameObject NextLevelButton;

    /// <summary>
    /// 开始游戏文本的 UI 文本。
    /// </summary>
    public UnityEngine.UI.Text StartGameText;

    /// <summary>
    /// 关卡信息的 UI 文本。
    /// </summary>
    public UnityEngine.UI.Text LevelInfo;

    /// <summary>
    /// 分数文本的 UI 文本。
    /// </summary>
    public UnityEngine.UI.Text ScoreText;

    /// <summary>
    /// 倒计时文本的 UI 文本。
    /// </summary>
    public UnityEngine.UI.Text CountDownText;

    /// <summary>
    /// 游戏的行数。
    /// </summary>
    public float Rows = 10.0F;

    /// <summary>
    /// 每行的块数。
    /// </summary>
    public int BlocksPerRow = 10;

    /// <summary>
    /// 游戏的默认分辨率。
    /// </summary>
    public UnityEngine.Vector2 DefaultResolution;

    /// <summary>
    /// 槽之间的空间。
    /// </summary>
    public UnityEngine.Vector2 SlotSpace;

    /// <summary>
    /// 上一个分数。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int LastScore = 0;

    /// <summary>
    /// 初始行数。
    /// </summary>
    public int StartingRows;

    /// <summary>
    /// 已使用的行数。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int UsedRows;

    /// <summary>
    /// 块的变量数组。
    /// </summary>
    public BlockVars[] Block;

    /// <summary>
    /// 是否启用了道具。
    /// </summary>
    public bool PowerUPEnabled;

    /// <summary>
    /// 道具的变量数组。
    /// </summary>
    public PowerUPVars[] PowerUP;

    /// <summary>
    /// 已使用的道具数量。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int UsedPowerUPs = 0;

    /// <summary>
    /// 计时器是否被使用。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool IsTimerUsed;

    /// <summary>
    /// 道具计时器。
    /// </summary>
    [UnityEngine.HideInInspector]
    public float PowerUPTimer;

    /// <summary>
    /// 道具的范围。
    /// </summary>
    public int PowerUPRange = 20;

    /// <summary>
    /// 道具的重新加载时间。
    /// </summary>
    public float PowerUPReload = 3.0F;

    /// <summary>
    /// 添加道具的行数。
    /// </summary>
    public int RowsToAddPowerUPs;

    /// <summary>
    /// 速度计时器。
    /// </summary>
    [UnityEngine.HideInInspector]
    public float SpeedTimer;

    /// <summary>
    /// 是否创造了新的高分。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool NewHighScore;

    /// <summary>
    /// 槽的变量数组。
    /// </summary>
    [UnityEngine.HideInInspector]
    public SlotVars[] Slot;

    /// <summary>
    /// 槽是否准备好。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool AreSlotsReady = false;

    /// <summary>
    /// 块是否准备好。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool AreBlocksReady = false;

    /// <summary>
    /// 消除的块索引。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int[] Elimination;

    /// <summary>
    /// 是否正在搜索。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool IsSearching = false;

    /// <summary>
    /// 搜索是否完成。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool SearchOver = false;

    /// <summary>
    /// 速度的变量。
    /// </summary>
    public SpeedVars Speed;

    /// <summary>
    /// 添加的行数。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int AddedRows = 0;

    /// <summary>
    /// 改变速度的行数。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int RowsToChangeSpeed;

    /// <summary>
    /// 消除奖励的变量数组。
    /// </summary>
    public EliminationBonus[] Bonus;

    /// <summary>
    /// 分数的变量。
    /// </summary>
    public ScoreVars Score;

    /// <summary>
    /// 游戏是否正在运行。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool IsRunning = false;

    /// <summary>
    /// 碰撞声音。
    /// </summary>
    public UnityEngine.AudioClip CrushSound;

    /// <summary>
    /// 胜利声音。
    /// </summary>
    public UnityEngine.AudioClip WinningSound;

    /// <summary>
    /// 游戏结束声音。
    /// </summary>
    public UnityEngine.AudioClip GameOverSound;

    /// <summary>
    /// 新行声音。
    /// </summary>
    public UnityEngine.AudioClip NewRowSound;

    /// <summary>
    /// 警报声音。
    /// </summary>
    public UnityEngine.AudioClip AlertSound;

    /// <summary>
    /// 倒计时声音。
    /// </summary>
    public UnityEngine.AudioClip CountDownSound;

    /// <summary>
    /// 新纪录声音。
    /// </summary>
    public UnityEngine.AudioClip NewRecordSound;

    /// <summary>
    /// 点击声音。
    /// </summary>
    public UnityEngine.AudioClip ClickSound;

    /// <summary>
    /// 背景音乐。
    /// </summary>
    public UnityEngine.AudioClip Music;

    /// <summary>
    /// 音效 UI 图片。
    /// </summary>
    public UnityEngine.UI.Image SoundImage;

    /// <summary>
    /// 音效开启的精灵图。
    /// </summary>
    public UnityEngine.Sprite SoundON;

    /// <summary>
    /// 音效关闭的精灵图。
    /// </summary>
    public UnityEngine.Sprite SoundOFF;

    /// <summary>
    /// 音效是否开启。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool IsSoundON = true;

    /// <summary>
    /// 音乐 UI 图片。
    /// </summary>
    public UnityEngine.UI.Image MusicImage;

    /// <summary>
    /// 音乐开启的精灵图。
    /// </summary>
    public UnityEngine.Sprite MusicON;

    /// <summary>
    /// 音乐关闭的精灵图。
    /// </summary>
    public UnityEngine.Sprite MusicOFF;

    /// <summary>
    /// 音乐是否开启。
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool IsMusicON = true;

    /// <summary>
    /// 秒数。
    /// </summary>
    [UnityEngine.HideInInspector]

    public int Seconds;



    /// <summary>

    /// 分钟数。

    /// </summary>

    [UnityEngine.HideInInspector]

    public int Minutes;



    /// <summary>

    /// 小时数。

    /// </summary>

    [UnityEngine.HideInInspector]

    public int Hours;



    /// <summary>

    /// 秒计时器。

    /// </summary>

    [UnityEngine.HideInInspector]

    public int SecondsTimer;



    /// <summary>

    /// 分钟计时器。

    /// </summary>

    [UnityEngine.HideInInspector]

    public int MinutesTimer;



    /// <summary>

    /// 计时器是否启用。

    /// </summary>

    [UnityEngine.HideInInspector]

    public bool IsTimerON;



    /// <summary>

    /// 倒计时。

    /// </summary>

    [UnityEngine.HideInInspector]

    public float CountDown;



    /// <summary>

    /// 游戏结束计时器。

    /// </summary>

    [UnityEngine.HideInInspector]

    public float GameOverTimer;



    /// <summary>

    /// 游戏结束描述。

    /// </summary>

    [UnityEngine.HideInInspector]

    public string GameOverMsg;



    /// <summary>

    /// 游戏结束的原因。

    /// </summary>

    [UnityEngine.HideInInspector]

    public string Reason;



    /// <summary>

    /// 菜单 ID。

    /// </summary>

    [UnityEngine.HideInInspector]

    public int MenuID = 1;



    /// <summary>

    /// 按下 Esc 键是否退出菜单。

    /// </summary>

    [UnityEngine.HideInInspector]

    public bool EnableExit = true;



    /// <summary>
    /// Resets run state, loads saved settings and checks the inspector values before building the
    /// grid. Each failed check logs its own error and sets enabled to false, which stops Update,
    /// but Awake still goes on to allocate slots and build the menu, so several errors can be
    /// reported in one load.
    /// </summary>
    public virtual void Awake ()

    {

        EnableExit = true;

        LastScore = 0;



        // The same AudioSource carries both the background music and every one-shot effect from
        // PlaySound.
        GetComponent<AudioSource>().volume = 1.0f;

        //默认从菜单开始

        MenuID = 1;

        //initialize powerup index

        UsedPowerUPs = 0;



        //禁用道具

        if (Score.PlayForScore == true)

        {

            // Power-ups start off in score mode; within this class only the PowerUPTimer expiry in
            // Update turns them back on, and that timer is only set in AddRow while they are on.
            PowerUPEnabled = false;

        }



        //初始化音效和音乐的状态

        if (PlayerPrefs.GetInt("SoundON") == 0)

        {

            // PlayerPrefs.GetInt returns 0 for a missing key, and Update writes 0 for on and 1 for
            // off, so a first launch starts with both sound and music on.
            IsSoundON = true;

        }

        else

        {

            IsSoundON = false;

        }



        if (PlayerPrefs.GetInt("MusicON") == 0)

        {

            IsMusicON = true;

            GetComponent<AudioSource>().clip = Music;



            GetComponent<AudioSource>().Play();

        }

        else

        {

            IsMusicON = false;

            GetComponent<AudioSource>().Stop();

        }



        //游戏错误提示

        //行数过少提示

        if (!(Rows >= 5))

        {

            UnityEngine.Debug.LogError("Game Manager Error: The minimum number of rows is 5!");

            enabled = false;

        }



        //每行的方块数过少提示

        if (BlocksPerRow < 5)

        {

            UnityEngine.Debug.LogError("Game Manager Error: The minimum number of blocks per one row is 5!");

            enabled = false;

        }



        //起始行数大于总行数提示

        if (!(StartingRows <= Rows))

        {

            UnityEngine.Debug.LogError("Game Manager Error: Starting rows number can't be more than the rows number!");

            enabled = false;

        }



        //起始行数小于 1 提示

        if (StartingRows < 1)

        {

            UnityEngine.Debug.LogError("Game Manager Error: The minimum number of starting rows is 1!");

            enabled = false;

        }



        //方块数量过少提示

        if (Block.Length < 2)

        {

            UnityEngine.Debug.LogError("Game Manager Error: The minimum number of block types is 2!");

            enabled = false;

        }



        //速度为 0 或为负数提示

        if (Speed.Default <= 0)

        {

            UnityEngine.Debug.LogError("Game Manager Error: The game speed can't be equal to 0 or less than 0 (Check default speed)!");

            enabled = false;

        }



        //最大速度为 0 或为负数提示

        if (Speed.Change == true && Speed.ChangeValue <= 0 || Speed.Change == true && Speed.Max <= 0)

        {

            // && binds tighter than ||, so this reads (Change && ChangeValue <= 0) || (Change &&
            // Max <= 0): the change settings are only checked when speed change is on.
            UnityEngine.Debug.LogError("Game Manager Error: The game speed can't be 0 or less than 0 (Check max speed/ speed change value)!");

            enabled = false;

        }



        // CreateBlocks fills UsedRows rows from the bottom, so it starts at StartingRows, which
        // the checks above keep between 1 and Rows.
        UsedRows = StartingRows;

        AreSlotsReady = false;

        AreBlocksReady = false;



        // Rows is a float, so the product is cast; 10 rows of 10 give 100 slots, index 0 at the
        // top left and the bottom row starting at 90.
        Slot = new SlotVars[(int)(Rows * BlocksPerRow)];



        //遍历槽

        for (var i = 0; i < Slot.Length; i++)

        {

            // Every element is created here so the Slot[i] field writes elsewhere have an object
            // to work on.
            Slot[i] = new SlotVars();

        }



        //原始速度

        Speed.CurrentValue = Speed.Default;

        // Speed.CountDown is the time left before AddRow pushes a new row; adding CurrentValue to
        // its serialized value delays the first row by at least Default seconds.
        Speed.CountDown = Speed.CountDown + Speed.CurrentValue;

        AddedRows = 0;

        RowsToChangeSpeed = 0;

        IsRunning = false;

        Score.HighScore = PlayerPrefs.GetInt("HighScore");

        for (var i = 0; i < PowerUP.Length; i++)

        {

            // Power-up amounts start at zero on each scene load; ApplyPower decrements them and
            // StopGame zeroes them again.
            PowerUP[i].Amount = 0;

        }

        Seconds = 0;

        Minutes = 0;

        Hours = 0;

        IsTimerON = false;



        //InvokeRepeating 方法用于重复调用一个方法

        InvokeRepeating("SecondUpdate", 0, 1);



        CreateEmptySlots();

        // MenuID was set to 1 above, so the panel opens in its start state.
        UpdateMenu();



        if (IsSoundON == false)

        {

            SoundImage.sprite = SoundOFF;

        }

        else

        {

            SoundImage.sprite = SoundON;

        }



        // Music was already started from the saved setting above; this pass also sets the music
        // button sprite to match it.
        if (IsMusicON == true)

        {

            GetComponent<AudioSource>().clip = Music;

            GetComponent<AudioSource>().Play();

            MusicImage.sprite = MusicON;

        }

        else

        {

            GetComponent<AudioSource>().Stop();

            MusicImage.sprite = MusicOFF;

        }

    }



    /// <summary>

    /// 每秒更新时间计数器和游戏计时器。

    /// </summary>

    public virtual void SecondUpdate ()

    {

        //如果游戏正在运行

        if (IsRunning == true && AreBlocksReady == true)

        {

            // Runs once a second through InvokeRepeating from Awake. Seconds climbs to 60 and the
            // check below rolls it into Minutes in the same call: 59 becomes 60, Minutes goes up
            // and Seconds returns to 0, so the shown value stays within 0 to 59.
            if (Seconds < 60)

            {

                Seconds++;

                //如果游戏不是限时模式，更新总游戏时间

                if (Score.PlayForScore == false && IsRunning == true)

                {

                    // In endless mode each counted second also goes into the lifetime totals in
                    // PlayerPrefs, carrying 60 seconds into a minute and 60 minutes into an hour.
                    PlayerPrefs.SetInt("TotalSeconds", 1 + PlayerPrefs.GetInt("TotalSeconds"));

                    if (PlayerPrefs.GetInt("TotalSeconds") >= 60)

                    {

                        PlayerPrefs.SetInt("TotalSeconds", PlayerPrefs.GetInt("TotalSeconds") - 60);

                        PlayerPrefs.SetInt("TotalMinutes", PlayerPrefs.GetInt("TotalMinutes") + 1);

                        if (PlayerPrefs.GetInt("TotalMinutes") >= 60)

                        {

                            PlayerPrefs.SetInt("TotalMinutes", PlayerPrefs.GetInt("TotalMinutes") - 60);

                            PlayerPrefs.SetInt("TotalHours", PlayerPrefs.GetInt("TotalHours") + 1);

                        }

                    }

                }

            }

            if (Seconds == 60)

            {

                Minutes++;

                Seconds = 0;

                if (Minutes == 60)

                {

                    Hours++;

                    Minutes = 0;

                }

            }

        }



        //如果游戏处于限时模式

        if (IsTimerON == true && IsRunning == true && AreBlocksReady == true)

        {

            // The time-limit clock counts MinutesTimer:SecondsTimer down, borrowing a minute at a
            // zero second, e.g. 2:00 becomes 1:59. It only ticks once Update's start countdown has
            // set IsTimerON.
            if (SecondsTimer > 0)

            {

                SecondsTimer -= 1;

            }

            else

            {

                MinutesTimer -= 1;

                SecondsTimer = 59;

            }

        }



        //更新用户玩得最久的记录

        if (Score.PlayForScore == false && IsRunning == true)

        {

            // Keeps the longest endless run: hours are compared first, then minutes, and a tie on
            // both takes the current seconds. The current run's time only grows, so once it passes
            // the stored record it is rewritten every second.
            if (PlayerPrefs.GetInt("ScoreHours") < Hours)

            {

                PlayerPrefs.SetInt("ScoreMinutes", Minutes);

                PlayerPrefs.SetInt("ScoreSeconds", Seconds);

                PlayerPrefs.SetInt("ScoreHours", Hours);

            }

            else if (PlayerPrefs.GetInt("ScoreHours") == Hours)

            {

                if (PlayerPrefs.GetInt("ScoreMinutes") < Minutes)

                {

                    PlayerPrefs.SetInt("ScoreMinutes", Minutes);

                    PlayerPrefs.SetInt("ScoreSeconds", Seconds);

                }

                else if (PlayerPrefs.GetInt("ScoreMinutes") == Minutes)

                {

                    PlayerPrefs.SetInt("ScoreSeconds", Seconds);

                }

            }

        }

    }

    /// <summary>
    /// 每帧更新计时器、方块下落、速度和游戏状态。
    /// </summary>
    public virtual void Update ()
    {
        // Refreshes the score and clock text every frame; UpdateScore does nothing unless a run is
        // in progress.
        UpdateScore();

        //游戏运行时按 Esc 键停止游戏
        if (IsRunning == true)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // StopGame reads Reason to build the game-over message, so it must be set before
                // the call.
                Reason = "You stopped!";
                StopGame();
            }
        }

        //道具冷却计时
        if (PowerUPTimer > 0)
        {
            PowerUPTimer -= Time.deltaTime;
        }
        // The reset fires only when the subtraction overshoots below zero; it re-enables power-up
        // placement in AddRow.
        if (PowerUPTimer < 0)
        {
            PowerUPTimer = 0;
            PowerUPEnabled = true;
        }

        // A negative score is flipped to positive, e.g. -30 becomes 30.
        if (Score.Value < 0)
        {
            Score.Value = -Score.Value;
        }

        //保存音效和音乐的状态
        if (IsSoundON == true)
        {
            // The settings are written every frame rather than on toggle, with 0 meaning on to
            // match the reads in Awake.
            PlayerPrefs.SetInt("SoundON", 0);
        }
        else
        {
            PlayerPrefs.SetInt("SoundON", 1);
        }

        if (IsMusicON == true)
        {
            PlayerPrefs.SetInt("MusicON", 0);
        }
        else
        {
            PlayerPrefs.SetInt("MusicON", 1);
        }

        //减速道具计时
        if (SpeedTimer > 0)
        {
            SpeedTimer -= Time.deltaTime;
        }
        // SpeedTimer is the slow-time length set by ApplyPower; when it runs out, speed changes
        // resume and the slow-time power-up can start a fresh slow-down.
        if (SpeedTimer < 0)
        {
            SpeedTimer = 0;
            Speed.Change = true;
            IsTimerUsed = false;
        }

        //更新最高分
        if (Score.PlayForScore == false && Score.Value > PlayerPrefs.GetInt("HighScore"))
        {
            // Only endless mode records a high score; NewHighScore makes StopGame show the record
            // message instead of the game-over reason.
            Score.HighScore = Score.Value;
            PlayerPrefs.SetInt("HighScore", Score.HighScore);
            NewHighScore = true;
        }

        // slotCount is a float because Rows is, so the index comparisons below mix int and float.
        float slotCount = Rows * BlocksPerRow;

        //方块向下掉落
        for (int i = 0; i < Slot.Length; i++)
        {
            // Gravity pass: each taken slot above the bottom row looks for the lowest empty slot
            // below it in its column. target starts one row down and the inner loop advances it
            // while the next slot down exists and is empty. With 10 per row, a block at 23 with 33
            // and 43 empty and 53 taken gets target 43.
            if (Slot[i].IsTaken == true && i < slotCount - BlocksPerRow && IsSearching == false)
            {
                int target = i + BlocksPerRow;
                bool stopped = false;
                for (int row = 0; row < Rows; row++)
                {
                    if (target + BlocksPerRow < slotCount && Slot[target + BlocksPerRow].IsTaken == false && stopped == false)
                    {
                        target += BlocksPerRow;
                    }
                    else
                    {
                        stopped = true;
                    }
                }

                // target itself was never tested, only the slots under it, so this check on the
                // slot directly below guards the move and leaves a resting block in place.
                if (Slot[i + BlocksPerRow].IsTaken == false)
                {
                    MoveBlock(i, target);
                }
            }
        }

        //右半部分的方块列向左移动
        for (int i = 0; i < Slot.Length; i++)
        {
            // Closes gaps in the right half of the bottom row: i must be an empty bottom-row slot
            // at or past slotCount - BlocksPerRow / 2 (integer division) with a taken slot to its
            // right, which for 10x10 means 95 to 98. column starts one row below i + 1, so each
            // step climbs a row and moves that block one slot left, shifting the whole stack, e.g.
            // 97 to 96, then 87 to 86.
            if (i > slotCount - BlocksPerRow && i >= slotCount - BlocksPerRow / 2 && i != slotCount - 1 && Slot[i].IsTaken == false && Slot[i + 1].IsTaken == true)
            {
                int column = i + BlocksPerRow + 1;
                bool stopped = false;
                for (int row = 0; row < Rows; row++)
                {
                    // The column - BlocksPerRow >= BlocksPerRow test stops the climb before the
                    // top row, and an empty slot ends it.
                    if (Slot[column - BlocksPerRow].IsTaken == true && stopped == false && column - BlocksPerRow >= BlocksPerRow)
                    {
                        column -= BlocksPerRow;
                        MoveBlock(column, column - 1);
                    }
                    else
                    {
                        stopped = true;
                    }
                }
            }
        }

        //左半部分的方块列向右移动
        for (int i = (int)(slotCount - 1); i > slotCount - BlocksPerRow; i--)
        {
            // Mirror of the pass above for the left half: i runs down the bottom row, and for an
            // empty slot left of slotCount - BlocksPerRow / 2 with a taken slot to its left, the
            // stack above i - 1 shifts one slot right. For 10x10 that covers 91 to 94, e.g. 92 to
            // 93, then 82 to 83.
            if (i < slotCount - BlocksPerRow / 2 && Slot[i].IsTaken == false && Slot[i - 1].IsTaken == true)
            {
                int column = i + BlocksPerRow - 1;
                bool stopped = false;
                for (int row = 0; row < Rows; row++)
                {
                    if (Slot[column - BlocksPerRow].IsTaken == true && stopped == false && column - BlocksPerRow >= BlocksPerRow)
                    {
                        column -= BlocksPerRow;
                        MoveBlock(column, column + 1);
                    }
                    else
                    {
                        stopped = true;
                    }
                }
            }
        }

        //添加新行的倒计时
        if (Speed.CountDown > 0 && IsRunning == true)
        {
            // The row timer only runs during a run, so it holds still through the menu and the
            // start countdown.
            Speed.CountDown = Speed.CountDown - Time.deltaTime;
        }
        if (Speed.CountDown <= 0)
        {
            Speed.CountDown = 0;
            // Speed.CurrentValue is seconds between new rows, so lower is faster and Speed.Max is
            // the shortest interval allowed. With speed change on, this branch adds rows only
            // while CurrentValue is at least Max, which the clamp below keeps true once reached.
            if (Speed.Change == true)
            {
                if (Speed.Max <= Speed.CurrentValue)
                {
                    // RowsToChangeSpeed is compared before it is incremented, so with ChangeEvery
                    // 5 the interval first shrinks on the 6th row and then every 5th row after.
                    // Example: Default 3, ChangeValue 0.5, Max 1 gives 3, 2.5, 2, 1.5, 1, and
                    // later steps clamp to 1.
                    if (RowsToChangeSpeed == Speed.ChangeEvery)
                    {
                        Speed.CurrentValue = Speed.CurrentValue - Speed.ChangeValue;
                        RowsToChangeSpeed = 0;
                        if (Speed.CurrentValue < Speed.Max)
                        {
                            Speed.CurrentValue = Speed.Max;
                        }
                    }
                    // CountDown was zeroed just above, so this restarts it at exactly the current
                    // interval.
                    Speed.CountDown = Speed.CountDown + Speed.CurrentValue;
                    RowsToChangeSpeed++;
                    AddedRows++;
                    AddRow();
                }
            }
            else
            {
                // With speed change off, as during slow time, rows keep coming at the current
                // interval and the change counter stays at zero.
                RowsToChangeSpeed = 0;
                Speed.CountDown = Speed.CountDown + Speed.CurrentValue;
                AddedRows++;
                AddRow();
            }
        }

        //关卡目标
        if (Score.PlayForScore == true)
        {
            // Score mode ends when the elapsed Minutes counter reaches the limit or the score
            // reaches WinningScore; StopGame returns at once if the run has already ended.
            if (Score.PlayForTime == true && Minutes >= Score.Minutes)
            {
                Reason = "Time Over";
                StopGame();
            }
            if (Score.Value >= Score.WinningScore)
            {
                StopGame();
            }
        }

        //加分标签的显示时间
        if (Score.LabelTimer > 0)
        {
            // The "+N" label from CheckFoundBlocks stays up for its 0.5 second timer and is hidden
            // when that runs out.
            Score.LabelTimer = Score.LabelTimer - Time.deltaTime;
        }
        if (Score.LabelTimer < 0)
        {
            Score.LabelTimer = 0;
            Score.JustAddedText.gameObject.SetActive(false);
        }

        //开始游戏前的倒计时
        if (CountDown > 0)
        {
            CountDown -= Time.deltaTime;
        }
        // The start countdown ends here and only now does the run begin; the time limit loads from
        // Score.Minutes with SecondsTimer at 0, so 2 minutes shows as 02:00.
        if (CountDown < 0)
        {
            CountDown = 0;
            CountDownText.gameObject.SetActive(false);
            IsRunning = true;
            MinutesTimer = Score.Minutes;
            SecondsTimer = 0;
            IsTimerON = true;
        }

        // The countdown starts from 3.5, and a frame's time is taken off before it rounds, so it
        // shows 3, 2, 1. It shows "Go!!" once the value rounds to 0.
        if (CountDown > 0)
        {
            if (Mathf.Round(CountDown).ToString() == "0")
            {
                CountDownText.text = "Go!!";
            }
            else
            {
                CountDownText.text = Mathf.Round(CountDown).ToString();
            }
        }

        if (IsRunning == false && CountDown == 0)
        {
            // AreBlocksReady gates the clocks in SecondUpdate together with IsRunning; StartGame
            // clears it and CreateBlocks sets it again.
            AreBlocksReady = true;
        }

        // GameOverTimer is set to 3 by StopGame and counts down to 0 here.
        if (GameOverTimer > 0)
        {
            GameOverTimer -= Time.deltaTime;
        }
        if (GameOverTimer < 0)
        {
            GameOverTimer = 0;
        }
    }

    /// <summary>
    /// 设置每个槽的上下左右相邻槽。
    /// </summary>
    public virtual void SetSlotsPositions ()
    {
        // Walks the grid in index order with 1-based row and column counters, clears each slot and
        // fills Top, Bottom, Left and Right with neighbour indices, using -2 where the neighbour
        // would be off the grid. With 10 per row, slot 0 gets Top -2, Left -2, Right 1, Bottom 10,
        // and slot 15 gets Top 5, Bottom 25, Left 14, Right 16. SearchForBlocks relies on these
        // links.
        int row = 1;
        int column = 1;

        for (int i = 0; i < Slot.Length; i++)
        {
            Slot[i].IsTaken = false;
            Slot[i].Left = -1;
            Slot[i].Bottom = -1;
            Slot[i].Right = -1;
            Slot[i].Top = -1;
            Slot[i].Name = "None";

            //-2 表示位于边缘
            if (row == 1)
            {
                Slot[i].Top = -2;
            }
            if (column == 1)
            {
                Slot[i].Left = -2;
            }
            if (column == BlocksPerRow)
            {
                Slot[i].Right = -2;
            }
            if (row == Rows)
            {
                Slot[i].Bottom = -2;
            }

            // The counters advance before the -1 placeholders are filled, but the edge markers
            // were already set from the old values, so they still describe the current slot.
            if (column < BlocksPerRow)
            {
                column++;
            }
            else if (column == BlocksPerRow)
            {
                column = 1;
                row++;
            }

            if (Slot[i].Top == -1)
            {
                Slot[i].Top = i - BlocksPerRow;
            }
            if (Slot[i].Bottom == -1)
            {
                Slot[i].Bottom = i + BlocksPerRow;
            }
            if (Slot[i].Left == -1)
            {
                Slot[i].Left = i - 1;
            }
            if (Slot[i].Right == -1)
            {
                Slot[i].Right = i + 1;
            }
        }

        // Marks the neighbour links as built.
        AreSlotsReady = true;
    }

    /// <summary>
    /// 开关音效。
    /// </summary>
    public virtual void ToggleSoundEffects ()
    {
        // Only the flag and icon change here; Update writes the setting to PlayerPrefs on the next
        // frame.
        IsSoundON = !IsSoundON;
        if (IsSoundON == false)
        {
            SoundImage.sprite = SoundOFF;
        }
        else
        {
            SoundImage.sprite = SoundON;
        }
    }

    /// <summary>
    /// 开关背景音乐。
    /// </summary>
    public virtual void ToggleMusic ()
    {
        IsMusicON = !IsMusicON;
        if (IsMusicON == true)
        {
            // Turning music on reassigns the clip and restarts it from the beginning.
            GetComponent<AudioSource>().clip = Music;
            GetComponent<AudioSource>().Play();
            MusicImage.sprite = MusicON;
        }
        else
        {
            GetComponent<AudioSource>().Stop();
            MusicImage.sprite = MusicOFF;
        }
    }

    /// <summary>
    /// 根据菜单 ID 更新菜单面板。
    /// </summary>
    public virtual void UpdateMenu ()
    {
        // MenuID picks the panel text: 1 is the start screen, 2 a won level with the next-level
        // button shown, 3 a failed level. In endless mode only ID 1 changes the buttons, and the
        // level line always shows the stored best score.
        MenuPanel.SetActive(true);

        if (Score.PlayForScore == true)
        {
            if (MenuID == 1)
            {
                LevelInfo.text = LevelName + "\n";
                LevelInfo.text = LevelInfo.text + GoalText();
                NextLevelButton.SetActive(false);
                StartGameText.text = "Start";
            }

            // A separate if rather than an else-if of the ID 1 check, but the IDs are distinct so
            // at most one of these branches runs.
            if (MenuID == 3)
            {
                LevelInfo.text = LevelName + " Failed :(\n";
                LevelInfo.text = LevelInfo.text + GoalText();
                NextLevelButton.SetActive(false);
                StartGameText.text = "Re-Try";
            }
            else if (MenuID == 2)
            {
                LevelInfo.text = LevelName + " Done!\n";
                LevelInfo.text = LevelInfo.text + GoalText();
                NextLevelButton.SetActive(true);
                StartGameText.text = "Re-Play";
            }
        }
        else
        {
            LevelInfo.text = LevelName + "\n";
            LevelInfo.text = LevelInfo.text + "Best: " + Score.HighScore.ToString() + " points";
            if (MenuID == 1)
            {
                NextLevelButton.SetActive(false);
                StartGameText.text = "Start";
            }
        }
    }

    /// <summary>
    /// 关卡目标的描述。
    /// </summary>
    private string GoalText ()
    {
        // Example: WinningScore 500 and Minutes 2 give "Goal: 500 in 2 minutes" with a time limit,
        // otherwise "Goal: 500".
        if (Score.PlayForTime == false)
        {
            return "Goal: " + Score.WinningScore;
        }
        return "Goal: " + Score.WinningScore + " in " + Score.Minutes + " minutes";
    }

    /// <summary>
    /// 更新分数和时间文本。
    /// </summary>
    public virtual void UpdateScore ()
    {
        if (IsRunning == true)
        {
            if (Score.PlayForScore == true)
            {
                // Score mode shows progress toward WinningScore and, with a time limit, the time
                // left padded to two digits, e.g. 1 minute 5 seconds shows 01:05.
                ScoreText.text = "Score: " + Score.Value + "/" + Score.WinningScore;
                if (Score.PlayForTime == true)
                {
                    string secondsText = SecondsTimer.ToString();
                    string minutesText = MinutesTimer.ToString();
                    if (SecondsTimer < 10)
                    {
                        secondsText = "0" + SecondsTimer.ToString();
                    }
                    if (MinutesTimer < 10)
                    {
                        minutesText = "0" + MinutesTimer.ToString();
                    }
                    ScoreText.text = ScoreText.text + "\nTime Left: " + minutesText + ":" + secondsText;
                }
            }
            else
            {
                // Endless mode shows elapsed run time as hh:mm:ss; hours above 99 simply print
                // more digits.
                ScoreText.text = "Score: " + Score.Value;
                string secondsText = Seconds.ToString();
                string minutesText = Minutes.ToString();
                string hoursText = Hours.ToString();
                if (Seconds < 10)
                {
                    secondsText = "0" + Seconds.ToString();
                }
                if (Minutes < 10)
                {
                    minutesText = "0" + Minutes.ToString();
                }
                if (Hours < 10)
                {
                    hoursText = "0" + Hours.ToString();
                }
                ScoreText.text = ScoreText.text + "\nTime: " + hoursText + ":" + minutesText + ":" + secondsText;
            }
        }
    }

    /// <summary>
    /// 清空所有方块。
    /// </summary>
    public virtual void ClearBlocks ()
    {
        // Empties every slot and hides its block image with alpha 0; power-up fields are not
        // touched here.
        for (int i = 0; i < Slot.Length; i++)
        {
            Slot[i].IsTaken = false;
            Slot[i].Name = "None";
            SetBlockAlpha(i, 0);
        }
    }

    /// <summary>
    /// 在底部的起始行中随机生成方块。
    /// </summary>
    public virtual void CreateBlocks ()
    {
        bool fill = false;

        for (int i = 0; i < Slot.Length; i++)
        {
            // Filling starts at the first slot of the bottom UsedRows rows: with 10x10 and
            // UsedRows 3 that is index 70, so slots 70 to 99 get blocks. Each type is drawn
            // independently, so matching groups can exist from the start.
            if (i == BlocksPerRow * Rows - BlocksPerRow * UsedRows)
            {
                fill = true;
            }

            if (fill == true)
            {
                Slot[i].IsTaken = true;
                int blockIndex = UnityEngine.Random.Range(0, Block.Length);
                Slot[i].Name = Block[blockIndex].Name;
                Slot[i].PowerUPName = "None";
                // The power-up icon is hidden on each filled slot so none shows from the previous
                // run.
                Slot[i].PowerUPSlot.gameObject.SetActive(false);
                SetBlockAlpha(i, 1f);
                BlockImageOf(i).sprite = Block[blockIndex].BlockSprite;
            }

            if (fill == false)
            {
                Slot[i].IsTaken = false;
                Slot[i].Name = "None";
            }
        }

        // Set again here after StartGame cleared it.
        AreBlocksReady = true;
    }

    /// <summary>
    /// 查找与给定槽相连的同色方块。
    /// </summary>
    public virtual void SearchForBlocks (int SlotID)
    {
        // Flood fill from SlotID. The first call seeds Elimination with it and sets IsSearching,
        // so the recursive calls below do not add it again; Elimination is expected to be empty or
        // null, as CheckFoundBlocks leaves it.
        if (IsSearching == false)
        {
            AddToElimination(SlotID);
            IsSearching = true;
        }

        SearchOver = true;

        // Each pass scans every slot for a taken block with the same Name that is a direct
        // neighbour of a listed slot and not yet listed. Elimination.Length is read on each
        // iteration, so slots added during a pass are expanded in that same pass.
        for (int i = 0; i < Elimination.Length; i++)
        {
            for (int slotIndex = 0; slotIndex < Slot.Length; slotIndex++)
            {
                if (Slot[slotIndex].IsTaken == true && Slot[slotIndex].Name == Slot[Elimination[i]].Name && slotIndex != Elimination[i])
                {
                    // Adjacency is tested from the candidate's side: its Top, Bottom, Left or
                    // Right index must equal the listed slot, and the -2 edge markers never match
                    // an index.
                    if (Slot[slotIndex].Bottom == Elimination[i] || Slot[slotIndex].Top == Elimination[i] || Slot[slotIndex].Left == Elimination[i] || Slot[slotIndex].Right == Elimination[i])
                    {
                        bool alreadyFound = System.Array.IndexOf(Elimination, slotIndex) >= 0;
                        if (alreadyFound == false)
                        {
                            AddToElimination(slotIndex);
                            SearchOver = false;
                        }
                    }
                }
            }
        }

        // Any addition sets SearchOver false and triggers another full pass; a pass that adds
        // nothing hands the list to CheckFoundBlocks. An empty SlotID has Name "None", no taken
        // slot matches it, and the list stays at one entry.
        if (SearchOver == false)
        {
            SearchForBlocks(SlotID);
        }
        else
        {
            CheckFoundBlocks();
        }
    }

    /// <summary>
    /// 消除找到的方块并计算分数。
    /// </summary>
    public virtual void CheckFoundBlocks ()
    {
        if (SearchOver == true)
        {
            // Groups smaller than Score.MinBlocks stay on the grid, but the list and IsSearching
            // are still reset at the end so the next search starts fresh.
            if (Elimination.Length >= Score.MinBlocks)
            {
                Score.JustAdded = 0;
                bool powerUsed = false;

                for (int i = 0; i < Elimination.Length; i++)
                {
                    for (int powerIndex = 0; powerIndex < PowerUP.Length; powerIndex++)
                    {
                        // A block carrying a power-up fires it; the block's Name is stored as
                        // ColorName first so a remove-colour power-up knows which colour to clear.
                        if (Slot[Elimination[i]].PowerUPName == PowerUP[powerIndex].Name)
                        {
                            PowerUP[powerIndex].ColorName = Slot[Elimination[i]].Name;
                            ApplyPower(powerIndex);
                            powerUsed = true;
                            UsedPowerUPs++;
                        }
                    }

                    Slot[Elimination[i]].PowerUPName = "None";
                    Slot[Elimination[i]].PowerUPSlot.gameObject.SetActive(false);
                    Slot[Elimination[i]].IsTaken = false;
                    Slot[Elimination[i]].Name = "None";
                    SetBlockAlpha(Elimination[i], 0);

                    // Each cleared block adds ScorePerBlock to both the run total and the amount
                    // shown on the label.
                    Score.Value = Score.Value + Score.ScorePerBlock;
                    Score.JustAdded = Score.JustAdded + Score.ScorePerBlock;
                    if (Score.JustAdded < 0)
                    {
                        Score.JustAdded = -Score.JustAdded;
                    }
                }

                //消除奖励
                int bonusScore = 0;
                if (Bonus != null)
                {
                    for (int i = 0; i < Bonus.Length; i++)
                    {
                        // The bonus is the largest Score among entries whose Blocks threshold is
                        // met, not a sum. Example: entries (5 blocks, 50) and (10 blocks, 150)
                        // with ScorePerBlock 10 make a group of 7 earn 70 + 50 = 120.
                        if (Elimination.Length >= Bonus[i].Blocks && bonusScore < Bonus[i].Score)
                        {
                            bonusScore = Bonus[i].Score;
                        }
                    }
                }
                Score.Value = Score.Value + bonusScore;
                Score.JustAdded = Score.JustAdded + bonusScore;

                if (Score.PlayForScore == false)
                {
                    // Lifetime TotalScore grows here only in endless mode.
                    PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("TotalScore") + Score.JustAdded);
                }

                //在鼠标位置显示加分标签
                Score.LabelTimer = 0.5f;
                // The label goes to the mouse position offset by the canvas's local position, with
                // z set to 0, and Update hides it after the 0.5 second timer.
                Vector3 labelPosition = Input.mousePosition - UICanvas.GetComponent<RectTransform>().localPosition;
                Score.JustAddedText.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(labelPosition.x, labelPosition.y, 0);
                Score.JustAddedText.text = "+" + Score.JustAdded.ToString();
                Score.JustAddedText.gameObject.SetActive(true);

                // Power-ups play their own sounds, so the crush sound is skipped when one fired.
                if (powerUsed == false && CrushSound != null)
                {
                    PlaySound(CrushSound);
                }
            }

            // With the list emptied and IsSearching false, the next SearchForBlocks call seeds a
            // new list.
            Elimination = new int[0];
            IsSearching = false;
        }
    }

    /// <summary>
    /// 所有方块上移一行，并在底部添加新的一行。
    /// </summary>
    public virtual void AddRow ()
    {
        // Pushes everything up one row, then fills the bottom row. The scan ascends, so a block in
        // the top row (indices 0 to BlocksPerRow - 1) is found before anything moves, and the run
        // ends with no row added.
        bool foundBlocks = false;
        bool nearTop = false;

        for (int i = 0; i < Slot.Length; i++)
        {
            //方块到达顶部，游戏结束
            if (i <= BlocksPerRow - 1 && Slot[i].IsTaken == true)
            {
                Reason = "Screen full!";
                StopGame();
                return;
            }

            if (Slot[i].IsTaken == true && foundBlocks == false)
            {
                foundBlocks = true;
                // nearTop depends on the first taken slot before the shift: if its index is at
                // most 3 * BlocksPerRow, e.g. 30 with 10 per row, the alert sound plays after the
                // new row.
                if (i >= 0 && i <= BlocksPerRow * 3)
                {
                    nearTop = true;
                }
            }

            // Ascending order means the slot one row up has already been handled or emptied before
            // a block moves into it, so nothing is overwritten. After this loop the bottom row is
            // empty.
            if (foundBlocks == true && Slot[i].IsTaken == true)
            {
                // The power-up sprite is copied before the move; MoveBlock copies it again only
                // when the block carries a power-up.
                Slot[i - BlocksPerRow].PowerUPSlot.sprite = Slot[i].PowerUPSlot.sprite;
                MoveBlock(i, i - BlocksPerRow);
            }
        }

        bool newRow = false;
        int lastBlock = 0;

        for (int i = 0; i < Slot.Length; i++)
        {
            // The bottom row starts at slotCount - BlocksPerRow, e.g. 90 for 10x10.
            if (i == BlocksPerRow * Rows - BlocksPerRow)
            {
                newRow = true;
            }

            if (newRow == true)
            {
                Slot[i].IsTaken = true;
                int blockIndex = UnityEngine.Random.Range(0, Block.Length);

                //低速时更容易出现相同的方块
                if (Score.PlayForScore == true && Speed.CurrentValue < 2)
                {
                    // In score mode with rows less than 2 seconds apart, repeats of lastBlock,
                    // which starts at 0, are made likelier. With 4 or fewer types a second roll
                    // landing on lastBlock forces a repeat, e.g. a 1 in 3 extra chance with 3
                    // types; with more types the chance is 1 in 4. A forced repeat leaves
                    // lastBlock unchanged.
                    int chance;
                    if (Block.Length <= 4)
                    {
                        chance = UnityEngine.Random.Range(0, Block.Length);
                        if (chance == lastBlock)
                        {
                            blockIndex = lastBlock;
                        }
                        else
                        {
                            lastBlock = blockIndex;
                        }
                    }
                    else
                    {
                        chance = UnityEngine.Random.Range(0, 4);
                        if (chance == 0)
                        {
                            blockIndex = lastBlock;
                        }
                        else
                        {
                            lastBlock = blockIndex;
                        }
                    }
                }

                Slot[i].Name = Block[blockIndex].Name;
                SetBlockAlpha(i, 1f);
                BlockImageOf(i).sprite = Block[blockIndex].BlockSprite;

                //随机添加道具
                if (PowerUPEnabled == true && AddedRows >= RowsToAddPowerUPs)
                {
                    // Power-ups roll only when enabled and after RowsToAddPowerUPs rows. The roll
                    // runs from 0 to PowerUPRange - 1 and picks the power-up with that index, so
                    // range 20 with 4 power-ups gives each cell a 4 in 20 chance. A hit disables
                    // power-ups for the rest of the row and sets the cooldown Update counts down.
                    int powerRoll = UnityEngine.Random.Range(0, PowerUPRange);
                    for (int powerIndex = 0; powerIndex < PowerUP.Length; powerIndex++)
                    {
                        if (powerRoll == powerIndex)
                        {
                            Slot[i].PowerUPName = PowerUP[powerIndex].Name;
                            Slot[i].PowerUPSlot.gameObject.SetActive(true);
                            Slot[i].PowerUPSlot.sprite = PowerUP[powerIndex].PowerImage;
                            PowerUPEnabled = false;
                            if (Speed.CurrentValue <= 1.5f)
                            {
                                // Integer Random.Range excludes its upper bound, so the cooldown
                                // is 3 to 5 seconds at intervals of 1.5 or less, otherwise 5 to
                                // 14.
                                PowerUPTimer = UnityEngine.Random.Range(3, 6);
                            }
                            else
                            {
                                PowerUPTimer = UnityEngine.Random.Range(5, 15);
                            }
                        }
                    }
                }
            }
        }

        if (NewRowSound != null)
        {
            PlaySound(NewRowSound);
        }
        if (nearTop == true && AlertSound != null)
        {
            PlaySound(AlertSound);
        }
    }

    /// <summary>
    /// 加载下一个关卡。
    /// </summary>
    public virtual void LoadNextLevel ()
    {
        if (ClickSound != null)
        {
            PlaySound(ClickSound);
        }
        // The stored level counter defaults to 1 when missing, so the first advance writes 2.
        PlayerPrefs.SetInt("level", PlayerPrefs.GetInt("level", 1) + 1);
        Application.LoadLevel(NextLevel);
    }

    /// <summary>
    /// 开始倒计时并生成方块。
    /// </summary>
    public virtual void StartGame ()
    {
        if (ClickSound != null)
        {
            PlaySound(ClickSound);
        }

        // Ignored while a start countdown is running, though the click sound has already played.
        if (CountDown != 0)
        {
            return;
        }

        // IsRunning stays false until Update finishes the 3.5 second countdown; the grid is
        // rebuilt now so it is visible during the countdown.
        AreBlocksReady = false;
        CountDown = 3.5f;
        CountDownText.gameObject.SetActive(true);
        if (CountDownSound != null)
        {
            PlaySound(CountDownSound);
        }

        Score.Value = 0;
        Seconds = 0;
        Minutes = 0;
        Hours = 0;
        UsedPowerUPs = 0;

        // ClearBlocks empties the whole grid before CreateBlocks refills the bottom UsedRows rows.
        ClearBlocks();
        CreateBlocks();
        MenuPanel.SetActive(false);
    }

    /// <summary>
    /// 结束游戏并显示结果。
    /// </summary>
    public virtual void StopGame ()
    {
        // Returns at once when there is neither a countdown nor a run, so a call after the run has
        // ended does not replay the result.
        if (CountDown == 0 && IsRunning == false)
        {
            return;
        }

        CountDown = 0;
        CountDownText.gameObject.SetActive(false);

        // Score mode resets both clocks and the power-up count here; endless mode keeps its time
        // until StartGame.
        if (Score.PlayForScore == true)
        {
            SecondsTimer = 0;
            MinutesTimer = 0;
            Seconds = 0;
            Minutes = 0;
            Hours = 0;
            UsedPowerUPs = 0;
        }

        // Stops any one-shot sounds, and the background music with them, which starts again when
        // music is on. The game-over sounds below still play as new one-shots.
        GetComponent<AudioSource>().Stop();
        if (IsMusicON == true)
        {
            GetComponent<AudioSource>().Play();
        }
        // UpdateMenu runs twice: here with the start state, and at the end after MenuID is set
        // from the result.
        MenuID = 1;
        UpdateMenu();
        IsRunning = false;

        Speed.CurrentValue = Speed.Default;
        AddedRows = 0;
        RowsToChangeSpeed = 0;

        GameOverMsg = "Score: " + Score.Value;
        GameOverTimer = 3;

        if (Score.PlayForScore == true)
        {
            // Winning is judged on Score.Value, so Reason appears only on a loss. LastScore keeps
            // the final score before it is zeroed.
            if (Score.Value >= Score.WinningScore)
            {
                if (WinningSound != null)
                {
                    PlaySound(WinningSound);
                }
                GameOverMsg = "Congratulations";
                MenuID = 2;
            }
            else
            {
                GameOverMsg = "Game Over: \n" + Reason;
                if (GameOverSound != null)
                {
                    PlaySound(GameOverSound);
                }
                MenuID = 3;
            }
            LastScore = Score.Value;
            Score.Value = 0;
        }
        else if (NewHighScore == true)
        {
            // In endless mode a new high score replaces the reason with the record, and MenuID
            // stays 1 on every path.
            GameOverMsg = "Record: " + Score.HighScore;
            if (NewRecordSound != null)
            {
                PlaySound(NewRecordSound);
            }
        }
        else
        {
            GameOverMsg = "Game Over: \n" + Reason;
            if (GameOverSound != null)
            {
                PlaySound(GameOverSound);
            }
            MenuID = 1;
        }

        for (int i = 0; i < PowerUP.Length; i++)
        {
            PowerUP[i].Amount = 0;
        }

        // Slow time is cancelled; speed change is restored only in endless mode.
        SpeedTimer = 0;
        IsTimerUsed = false;
        if (Score.PlayForScore == false)
        {
            Speed.Change = true;
        }

        Speed.CurrentValue = Speed.Default;
        // The row timer restarts at the default interval, ready for the next run.
        Speed.CountDown = Speed.CurrentValue;
        AddedRows = 0;
        RowsToChangeSpeed = 0;
        NewHighScore = false;
        UpdateMenu();
    }

    /// <summary>
    /// 使用道具。
    /// </summary>
    public virtual void ApplyPower (int powerUpIndex)
    {
        // Each effect flag is checked on its own, so a power-up with several flags applies all of
        // them in this order. Every use lowers Amount and raises the lifetime TotalPowerUPs count.
        // PlaySound skips a null clip, so the repeated calls below need no check.
        PowerUP[powerUpIndex].Amount = PowerUP[powerUpIndex].Amount - 1;
        PlayerPrefs.SetInt("TotalPowerUPs", PlayerPrefs.GetInt("TotalPowerUPs") + 1);
        if (PowerUP[powerUpIndex].Sound != null)
        {
            PlaySound(PowerUP[powerUpIndex].Sound);
        }

        //清除所有方块
        if (PowerUP[powerUpIndex].RemoveAll == true)
        {
            PlaySound(PowerUP[powerUpIndex].Sound);
            // Every taken slot is cleared and scored through RemoveBlockWithScore, which adds to
            // TotalScore in both modes.
            for (int i = 0; i < Slot.Length; i++)
            {
                if (Slot[i].IsTaken == true)
                {
                    RemoveBlockWithScore(i);
                }
            }
        }

        //清除最底下一行
        if (PowerUP[powerUpIndex].RemoveOneRow == true)
        {
            PlaySound(PowerUP[powerUpIndex].Sound);
            for (int i = 0; i < Slot.Length; i++)
            {
                // Bottom row only: index at least slotCount - BlocksPerRow.
                if (Slot[i].IsTaken == true && i >= BlocksPerRow * Rows - BlocksPerRow)
                {
                    RemoveBlockWithScore(i);
                }
            }
        }

        //清除同一颜色的方块
        if (PowerUP[powerUpIndex].RemoveColor == true)
        {
            PlaySound(PowerUP[powerUpIndex].Sound);
            for (int i = 0; i < Slot.Length; i++)
            {
                // ColorName was set by CheckFoundBlocks to the colour of the block that carried
                // this power-up.
                if (Slot[i].IsTaken == true && Slot[i].Name == PowerUP[powerUpIndex].ColorName)
                {
                    RemoveBlockWithScore(i);
                }
            }
        }

        //清除底部的多行
        if (PowerUP[powerUpIndex].RemoveRows == true)
        {
            PlaySound(PowerUP[powerUpIndex].Sound);
            for (int i = 0; i < Slot.Length; i++)
            {
                // Clears the bottom AmountToRemove rows; with 10x10 and 2 rows that is index 80
                // and up.
                if (Slot[i].IsTaken == true && i >= BlocksPerRow * Rows - BlocksPerRow * PowerUP[powerUpIndex].AmountToRemove)
                {
                    RemoveBlockWithScore(i);
                }
            }
        }

        //随机改变所有方块的颜色
        if (PowerUP[powerUpIndex].ChangeColors == true)
        {
            PlaySound(PowerUP[powerUpIndex].Sound);
            // Every slot gets a random type and sprite, empty ones included; those stay hidden and
            // search skips them because it checks IsTaken.
            for (int i = 0; i < Slot.Length; i++)
            {
                int blockIndex = UnityEngine.Random.Range(0, Block.Length);
                Slot[i].Name = Block[blockIndex].Name;
                BlockImageOf(i).sprite = Block[blockIndex].BlockSprite;
            }
        }

        //减慢时间
        if (PowerUP[powerUpIndex].SlowTime == true)
        {
            // Slow time turns off speed changes and holds the next row for 11 seconds; Update
            // restores speed changes when SpeedTimer's 10 seconds run out. A second use while
            // active only restarts both timers.
            if (IsTimerUsed == false)
            {
                Speed.Change = false;
                SpeedTimer = 10;
                Speed.CountDown = 11;
                IsTimerUsed = true;
                PlaySound(PowerUP[powerUpIndex].Sound);
            }
            else
            {
                SpeedTimer = 10;
                Speed.CountDown = 11;
                // Stopping the AudioSource also stops the background music, so it starts again
                // when music is on.
                GetComponent<AudioSource>().Stop();
                if (IsMusicON == true)
                {
                    GetComponent<AudioSource>().Play();
                }
                PlaySound(PowerUP[powerUpIndex].Sound);
            }
        }
    }

    /// <summary>
    /// 在音效开启时播放声音。
    /// </summary>
    public virtual void PlaySound (UnityEngine.AudioClip Sound)
    {
        // Effects play as one-shots on the music's AudioSource, so they follow IsSoundON and are
        // cut by any Stop on that source.
        if (IsSoundON == true && Sound != null)
        {
            GetComponent<AudioSource>().PlayOneShot(Sound);
        }
    }

    /// <summary>
    /// 槽中方块的图片组件。
    /// </summary>
    private UnityEngine.UI.Image BlockImageOf (int slotIndex)
    {
        return Slot[slotIndex].BlockImage.GetComponent<UnityEngine.UI.Image>();
    }

    /// <summary>
    /// 设置槽中方块图片的透明度。
    /// </summary>
    private void SetBlockAlpha (int slotIndex, float alpha)
    {
        UnityEngine.UI.Image image = BlockImageOf(slotIndex);
        // Color is a struct, so it is copied, changed and assigned back; alpha 0 hides a slot's
        // block and 1 shows it.
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    /// <summary>
    /// 把方块从一个槽移动到另一个槽。
    /// </summary>
    private void MoveBlock (int from, int to)
    {
        // Copies sprite, type and power-up to the target and marks it taken, then empties the
        // source and hides its block and icon; the target's old contents are overwritten.
        SetBlockAlpha(to, 1f);
        BlockImageOf(to).sprite = BlockImageOf(from).sprite;
        Slot[to].IsTaken = true;
        Slot[to].Name = Slot[from].Name;
        Slot[to].PowerUPName = Slot[from].PowerUPName;
        if (Slot[from].PowerUPName != "None")
        {
            Slot[to].PowerUPSlot.gameObject.SetActive(true);
            Slot[to].PowerUPSlot.sprite = Slot[from].PowerUPSlot.sprite;
        }

        Slot[from].IsTaken = false;
        Slot[from].Name = "None";
        Slot[from].PowerUPName = "None";
        Slot[from].PowerUPSlot.gameObject.SetActive(false);
        SetBlockAlpha(from, 0);
    }

    /// <summary>
    /// 清除一个方块并加分。
    /// </summary>
    private void RemoveBlockWithScore (int slotIndex)
    {
        // Clears one block and scores it outside the match path, adding to both the run score and
        // the stored TotalScore.
        Slot[slotIndex].IsTaken = false;
        Slot[slotIndex].Name = "None";
        Slot[slotIndex].PowerUPName = "None";
        Slot[slotIndex].PowerUPSlot.gameObject.SetActive(false);
        Score.Value = Score.Value + Score.ScorePerBlock;
        PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("TotalScore") + Score.ScorePerBlock);
        SetBlockAlpha(slotIndex, 0);
    }

    /// <summary>
    /// 把槽索引加入消除列表。
    /// </summary>
    private void AddToElimination (int slotIndex)
    {
        int[] list = Elimination;
        // Array.Resize on a null list creates a one-element array, otherwise it copies into an
        // array one longer, so each add copies the whole list.
        System.Array.Resize(ref list, list == null ? 1 : list.Length + 1);
        list[list.Length - 1] = slotIndex;
        Elimination = list;
    }
}
