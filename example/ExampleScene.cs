// The example's scene, built in code as a designer would set it in the engine's inspector.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 示例场景：画布、空槽预制体、菜单、文本、声音按钮和游戏管理器的设置。
/// </summary>
public class ExampleScene
{
    /// <summary>
    /// 场景的根对象。
    /// </summary>
    public GameObject Root;

    /// <summary>
    /// 游戏管理器。
    /// </summary>
    public GameManager Manager;

    /// <summary>
    /// 游戏管理器的音源。
    /// </summary>
    public AudioSource Audio;

    /// <summary>
    /// UI 画布。
    /// </summary>
    public GameObject Canvas;

    /// <summary>
    /// 空槽的预制体（不在场景中）。
    /// </summary>
    public GameObject EmptySlot;

    /// <summary>
    /// 菜单面板。
    /// </summary>
    public GameObject MenuPanel;

    /// <summary>
    /// 开始、下一关、音效和音乐按钮。
    /// </summary>
    public GameObject StartButton, NextLevelButton, SoundButton, MusicButton;

    /// <summary>
    /// 关卡信息、开始按钮、分数、倒计时和加分标签的文本。
    /// </summary>
    public Text LevelInfo, StartGameText, ScoreText, CountDownText, JustAddedText;

    /// <summary>
    /// 音效和音乐按钮的图片。
    /// </summary>
    public Image SoundImage, MusicImage;

    /// <summary>
    /// 搭建名为 Endless 或 Level N 的场景。
    /// </summary>
    public static ExampleScene Build (string name)
    {
        // level stays 0 for Endless; for a name such as "Level 3" it becomes 3, and NextLevel
        // below becomes "Level 4".
        int level = 0;
        bool endless = name == "Endless";
        // Short-circuiting runs Substring(6) only after the "Level " prefix has matched, so
        // shorter names can't throw there; "Level " alone or "Level x" fails TryParse and reaches
        // the exception.
        if (endless == false && (name.StartsWith("Level ") == false || int.TryParse(name.Substring(6), out level) == false))
        {
            throw new System.ArgumentException("No scene named '" + name + "': Endless or Level N");
        }

        ExampleScene scene = new ExampleScene();
        scene.Root = new GameObject(name);
        GameObject managerObject = Add(scene.Root, "GameManager");
        // The source is kept in Audio so Player.Screen can read and then clear the clip names it
        // has started.
        scene.Audio = managerObject.AddComponent<AudioSource>();
        GameManager manager = managerObject.AddComponent<GameManager>();
        scene.Manager = manager;

        //画布位于 800 × 600 屏幕的中央
        scene.Canvas = Add(scene.Root, "Canvas");
        scene.Canvas.transform.localPosition = new Vector3(400, 300, 0);
        manager.UICanvas = scene.Canvas;
        manager.DefaultResolution = new Vector2(800, 600);
        // CreateEmptySlots centres the grid on DefaultResolution and subtracts the canvas
        // position, and Player adds it back for the mouse: with 10 columns at 40 px, column 1 sits
        // at screen x 220, canvas-local x −180.
        manager.SlotSpace = new Vector2(40, 40);

        //空槽：开始时透明的方块图片、按钮和隐藏的道具图标
        scene.EmptySlot = new GameObject("EmptySlot");
        // Alpha 0 is what Player.Screen treats as an empty slot and prints as '.'.
        scene.EmptySlot.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        // Button.CopyTo gives each clone an empty onClick, so listeners added to the prefab would
        // not reach clones; CreateEmptySlots adds one per clone.
        scene.EmptySlot.AddComponent<Button>();
        // The icon must stay child 0: CreateEmptySlots and Player.Screen both read GetChild(0) as
        // the icon, and Screen prints '*' while it is active.
        Add(scene.EmptySlot, "PowerUPIcon").AddComponent<Image>().gameObject.SetActive(false);
        manager.EmptySlot = scene.EmptySlot;

        // Buttons under the menu panel are hidden along with it through activeInHierarchy, and
        // Player.Press ignores a hidden button.
        scene.MenuPanel = Add(scene.Canvas, "MenuPanel");
        scene.LevelInfo = AddText(scene.MenuPanel, "LevelInfo");
        scene.StartButton = AddButton(scene.MenuPanel, "StartButton");
        scene.StartGameText = AddText(scene.StartButton, "StartGameText");
        scene.NextLevelButton = AddButton(scene.MenuPanel, "NextLevelButton");
        AddText(scene.NextLevelButton, "Text").text = "Next Level";
        scene.ScoreText = AddText(scene.Canvas, "ScoreText");
        scene.CountDownText = AddText(scene.Canvas, "CountDownText");
        scene.CountDownText.gameObject.SetActive(false);
        scene.JustAddedText = AddText(scene.Canvas, "JustAddedText");
        scene.JustAddedText.gameObject.SetActive(false);
        scene.SoundButton = AddButton(scene.Canvas, "SoundButton");
        scene.SoundImage = scene.SoundButton.AddComponent<Image>();
        scene.MusicButton = AddButton(scene.Canvas, "MusicButton");
        scene.MusicImage = scene.MusicButton.AddComponent<Image>();
        manager.MenuPanel = scene.MenuPanel;
        manager.LevelInfo = scene.LevelInfo;
        manager.StartGameText = scene.StartGameText;
        manager.NextLevelButton = scene.NextLevelButton;
        manager.ScoreText = scene.ScoreText;
        manager.CountDownText = scene.CountDownText;
        manager.SoundImage = scene.SoundImage;
        manager.MusicImage = scene.MusicImage;
        // The four buttons are bound in the same order in which Player.Command maps start, next,
        // sound and music.
        scene.StartButton.GetComponent<Button>().onClick.AddListener(manager.StartGame);
        scene.NextLevelButton.GetComponent<Button>().onClick.AddListener(manager.LoadNextLevel);
        scene.SoundButton.GetComponent<Button>().onClick.AddListener(manager.ToggleSoundEffects);
        scene.MusicButton.GetComponent<Button>().onClick.AddListener(manager.ToggleMusic);

        // Named objects carry only a name, and that name is what Screen prints for sprites and for
        // started sounds.
        manager.SoundON = Named<Sprite>("SoundON");
        manager.SoundOFF = Named<Sprite>("SoundOFF");
        manager.MusicON = Named<Sprite>("MusicON");
        manager.MusicOFF = Named<Sprite>("MusicOFF");
        manager.Music = Named<AudioClip>("Music");
        manager.CrushSound = Named<AudioClip>("Crush");
        manager.WinningSound = Named<AudioClip>("Winning");
        manager.GameOverSound = Named<AudioClip>("GameOver");
        manager.NewRowSound = Named<AudioClip>("NewRow");
        manager.AlertSound = Named<AudioClip>("Alert");
        manager.CountDownSound = Named<AudioClip>("CountDown");
        manager.NewRecordSound = Named<AudioClip>("NewRecord");
        manager.ClickSound = Named<AudioClip>("Click");

        manager.Block = new BlockVars[4];
        // Screen shows a block by the first letter of its sprite name, so these four stay
        // distinguishable as R, G, B and Y; a colour sharing an initial would look the same.
        string[] colours = { "Red", "Green", "Blue", "Yellow" };
        for (int i = 0; i < colours.Length; i++)
        {
            manager.Block[i] = new BlockVars { Name = colours[i], BlockSprite = Named<Sprite>(colours[i]) };
        }
        manager.PowerUP = new PowerUPVars[]
        {
            PowerUP("Bomb"), PowerUP("Line"), PowerUP("Paint"), PowerUP("Rows"), PowerUP("Shuffle"), PowerUP("Clock")
        };
        // Flags are set by array index, so the initializer's order must match: index 3 is Rows,
        // which also takes AmountToRemove 3.
        manager.PowerUP[0].RemoveAll = true;
        manager.PowerUP[1].RemoveOneRow = true;
        manager.PowerUP[2].RemoveColor = true;
        manager.PowerUP[3].RemoveRows = true;
        manager.PowerUP[3].AmountToRemove = 3;
        manager.PowerUP[4].ChangeColors = true;
        manager.PowerUP[5].SlowTime = true;
        manager.PowerUPEnabled = true;
        manager.RowsToAddPowerUPs = 2;
        manager.PowerUPRange = 20;

        // Player.Command accepts click rows 1 to Rows and columns 1 to BlocksPerRow, and Screen
        // starts a new line after every BlocksPerRow slots.
        manager.Rows = 10;
        manager.BlocksPerRow = 10;
        manager.StartingRows = 3;
        manager.Speed = new SpeedVars { Default = 3, Change = true, ChangeValue = 0.5f, ChangeEvery = 5, Max = 1 };
        manager.Bonus = new EliminationBonus[] { new EliminationBonus { Blocks = 5, Score = 20 }, new EliminationBonus { Blocks = 8, Score = 50 } };
        manager.Score = new ScoreVars { ScorePerBlock = 10, MinBlocks = 3, JustAddedText = scene.JustAddedText };

        //无尽模式争取最高分；关卡模式要在 2 分钟内达到 300 分
        manager.LevelName = name;
        if (endless == false)
        {
            manager.Score.PlayForScore = true;
            manager.Score.PlayForTime = true;
            manager.Score.WinningScore = 300;
            manager.Score.Minutes = 2;
            // The parentheses add before concatenating: "Level 1" gives "Level 2", not "Level 11";
            // the name still has to pass Build's check when it is loaded.
            manager.NextLevel = "Level " + (level + 1);
        }
        return scene;
    }

    /// <summary>
    /// 在父对象下添加一个对象。
    /// </summary>
    private static GameObject Add (GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // SetParent appends to the parent's child list, so the order of Add calls fixes GetChild
        // indices, such as PowerUPIcon at 0.
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// 在父对象下添加一个文本。
    /// </summary>
    private static Text AddText (GameObject parent, string name)
    {
        return Add(parent, name).AddComponent<Text>();
    }

    /// <summary>
    /// 在父对象下添加一个按钮。
    /// </summary>
    private static GameObject AddButton (GameObject parent, string name)
    {
        GameObject button = Add(parent, name);
        button.AddComponent<Button>();
        return button;
    }

    /// <summary>
    /// 创建一个有名称的资源（精灵图或音频片段）。
    /// </summary>
    private static T Named<T> (string name) where T : Object, new()
    {
        // Sprite and AudioClip carry nothing but Object's name, so that name is the asset's whole
        // identity.
        return new T { name = name };
    }

    /// <summary>
    /// 创建一个带图标和声音的道具。
    /// </summary>
    private static PowerUPVars PowerUP (string name)
    {
        // The icon and the clip share the power-up's name, so "Bomb" yields a sprite named Bomb
        // and a clip named Bomb.
        return new PowerUPVars { Name = name, PowerImage = Named<Sprite>(name), Sound = Named<AudioClip>(name) };
    }
}
