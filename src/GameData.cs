/// <summary>
/// 方块类型的变量。
/// </summary>
[System.Serializable]
public class BlockVars
{
    /// <summary>
    /// 方块的名称（颜色）。
    /// </summary>
    public string Name;

    /// <summary>
    /// 方块的精灵图。
    /// </summary>
    public UnityEngine.Sprite BlockSprite;
}

/// <summary>
/// 道具的变量。
/// </summary>
[System.Serializable]
public class PowerUPVars
{
    /// <summary>
    /// 道具的名称。
    /// </summary>
    public string Name;

    /// <summary>
    /// 带着道具的方块的颜色。
    /// </summary>
    [UnityEngine.HideInInspector]
    public string ColorName;

    /// <summary>
    /// 道具的数量。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int Amount;

    /// <summary>
    /// 清除底部多行时的行数。
    /// </summary>
    public int AmountToRemove;

    /// <summary>
    /// 道具的图片。
    /// </summary>
    public UnityEngine.Sprite PowerImage;

    /// <summary>
    /// 道具的声音。
    /// </summary>
    public UnityEngine.AudioClip Sound;

    /// <summary>
    /// 是否清除所有方块。
    /// </summary>
    public bool RemoveAll;

    /// <summary>
    /// 是否清除最底下一行。
    /// </summary>
    public bool RemoveOneRow;

    /// <summary>
    /// 是否清除同一颜色的方块。
    /// </summary>
    public bool RemoveColor;

    /// <summary>
    /// 是否清除底部的多行。
    /// </summary>
    public bool RemoveRows;

    /// <summary>
    /// 是否随机改变所有方块的颜色。
    /// </summary>
    public bool ChangeColors;

    /// <summary>
    /// 是否减慢时间。
    /// </summary>
    public bool SlowTime;
}

/// <summary>
/// 槽的变量。
/// </summary>
[System.Serializable]
public class SlotVars
{
    /// <summary>
    /// 槽中是否有方块。
    /// </summary>
    public bool IsTaken;

    /// <summary>
    /// 左边相邻槽的索引，-2 表示位于边缘。
    /// </summary>
    public int Left;

    /// <summary>
    /// 右边相邻槽的索引，-2 表示位于边缘。
    /// </summary>
    public int Right;

    /// <summary>
    /// 上边相邻槽的索引，-2 表示位于边缘。
    /// </summary>
    public int Top;

    /// <summary>
    /// 下边相邻槽的索引，-2 表示位于边缘。
    /// </summary>
    public int Bottom;

    /// <summary>
    /// 槽中方块的名称。
    /// </summary>
    public string Name = "None";

    /// <summary>
    /// 槽中道具的名称。
    /// </summary>
    public string PowerUPName = "None";

    /// <summary>
    /// 槽的游戏对象，它的图片显示方块。
    /// </summary>
    public UnityEngine.GameObject BlockImage;

    /// <summary>
    /// 道具图标的 UI 图片。
    /// </summary>
    public UnityEngine.UI.Image PowerUPSlot;
}

/// <summary>
/// 速度的变量。
/// </summary>
[System.Serializable]
public class SpeedVars
{
    /// <summary>
    /// 默认的添加新行间隔（秒）。
    /// </summary>
    public float Default;

    /// <summary>
    /// 当前的添加新行间隔。
    /// </summary>
    [UnityEngine.HideInInspector]
    public float CurrentValue;

    /// <summary>
    /// 添加下一行的倒计时。
    /// </summary>
    [UnityEngine.HideInInspector]
    public float CountDown;

    /// <summary>
    /// 是否改变速度。
    /// </summary>
    public bool Change;

    /// <summary>
    /// 每次改变的间隔值。
    /// </summary>
    public float ChangeValue;

    /// <summary>
    /// 每添加多少行改变一次速度。
    /// </summary>
    public int ChangeEvery;

    /// <summary>
    /// 最短的间隔。
    /// </summary>
    public float Max;
}

/// <summary>
/// 消除奖励的变量。
/// </summary>
[System.Serializable]
public class EliminationBonus
{
    /// <summary>
    /// 获得奖励所需的方块数。
    /// </summary>
    public int Blocks;

    /// <summary>
    /// 奖励的分数。
    /// </summary>
    public int Score;
}

/// <summary>
/// 分数的变量。
/// </summary>
[System.Serializable]
public class ScoreVars
{
    /// <summary>
    /// 是否为关卡模式（达到目标分数）。
    /// </summary>
    public bool PlayForScore;

    /// <summary>
    /// 关卡是否限时。
    /// </summary>
    public bool PlayForTime;

    /// <summary>
    /// 关卡的限时分钟数。
    /// </summary>
    public int Minutes;

    /// <summary>
    /// 关卡的目标分数。
    /// </summary>
    public int WinningScore;

    /// <summary>
    /// 最高分。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int HighScore;

    /// <summary>
    /// 当前分数。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int Value;

    /// <summary>
    /// 每个方块的分数。
    /// </summary>
    public int ScorePerBlock;

    /// <summary>
    /// 消除所需的最少方块数。
    /// </summary>
    public int MinBlocks;

    /// <summary>
    /// 上一次消除所加的分数。
    /// </summary>
    [UnityEngine.HideInInspector]
    public int JustAdded;

    /// <summary>
    /// 加分标签的显示时间。
    /// </summary>
    [UnityEngine.HideInInspector]
    public float LabelTimer;

    /// <summary>
    /// 加分标签的 UI 文本。
    /// </summary>
    public UnityEngine.UI.Text JustAddedText;
}
