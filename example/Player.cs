// The example's stand-in for the engine's part: it loads scenes, runs the frames, passes on the
// player's input and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 代替引擎：加载场景、运行帧、传递输入，并以文本显示屏幕。
/// </summary>
public class Player
{
    /// <summary>
    /// 一帧的秒数。
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// 当前加载的场景。
    /// </summary>
    public ExampleScene Scene { get; private set; }

    /// <summary>
    /// 加载场景；之后 Application.LoadLevel 加载的场景也由它搭建。
    /// </summary>
    public Player (ExampleScene scene)
    {
        // The static loader is set before the first Load, so Application.LoadLevel, even from a
        // first Awake, rebuilds through ExampleScene.Build and swaps Scene.
        Application.LevelLoader = delegate (string name)
        {
            Load(ExampleScene.Build(name));
        };
        Load(scene);
    }

    /// <summary>
    /// 加载场景，替换原来的场景。
    /// </summary>
    private void Load (ExampleScene scene)
    {
        // Scene is replaced before Awake runs, so later commands and Screen follow the new scene.
        Scene = scene;
        FrameLoop.Load(scene.Root);
    }

    /// <summary>
    /// 执行一条命令；quit 时返回 false。
    /// </summary>
    public bool Command (string line)
    {
        // RemoveEmptyEntries tolerates repeated spaces; an empty line yields the command "" and
        // falls through to the help text.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        int columns = Scene.Manager.BlocksPerRow;
        if (command == "quit")
        {
            return false;
        }
        if (command == "start" || command == "next" || command == "sound" || command == "music")
        {
            GameObject[] buttons = { Scene.StartButton, Scene.NextLevelButton, Scene.SoundButton, Scene.MusicButton };
            Press(buttons[Array.IndexOf(new[] { "start", "next", "sound", "music" }, command)]);
        }
        else if (command == "esc")
        {
            // The key is pressed, then one frame runs and EndFrame clears it, so Escape is seen
            // for exactly that frame.
            Input.PressKey(KeyCode.Escape);
            FrameLoop.Frame(FrameTime);
        }
        else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) == true)
        {
            // The frame count is round(seconds / 0.02): "wait 1" runs 50 frames, while "wait 0.01"
            // rounds 0.5 to even, giving 0, and runs none.
            for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
            {
                FrameLoop.Frame(FrameTime);
            }
        }
        else if (command == "click" && words.Length == 3 && int.TryParse(words[1], out int row) == true && int.TryParse(words[2], out int column) == true
            && row >= 1 && row <= Scene.Manager.Rows && column >= 1 && column <= columns)
        {
            // Row 2, column 3 with 10 columns gives index 12, matching CreateEmptySlots' row = i /
            // BlocksPerRow and column = i % BlocksPerRow.
            GameObject slot = Slots()[(row - 1) * columns + column - 1];
            // Adding back the canvas position undoes CreateEmptySlots' subtraction: row 1, column
            // 1 gives (220, 480).
            Input.mousePosition = Scene.Canvas.transform.localPosition + slot.transform.localPosition;
            Press(slot);
        }
        else
        {
            Console.WriteLine("Commands: start, click ROW COLUMN, wait SECONDS, esc, next, sound, music, quit");
        }
        return true;
    }

    /// <summary>
    /// 在一帧开始时点击按钮（只在按钮显示时有效），然后运行这一帧。
    /// </summary>
    private void Press (GameObject button)
    {
        // A press on a hidden button is dropped, but the frame still runs.
        if (button.activeInHierarchy == true)
        {
            button.GetComponent<Button>().onClick.Invoke();
        }
        FrameLoop.Frame(FrameTime);
    }

    /// <summary>
    /// 画布上的槽对象，按游戏的顺序（从左上角按行）。
    /// </summary>
    private List<GameObject> Slots ()
    {
        Transform canvas = Scene.Canvas.transform;
        // Instantiate appends "(Clone)" and children keep their creation order, so the list index
        // equals the Slot index; other canvas children are filtered out.
        return Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i).gameObject)
            .Where(child => child.name == Scene.EmptySlot.name + "(Clone)").ToList();
    }

    /// <summary>
    /// 屏幕上显示的内容，以及上次显示后开始播放的声音。
    /// </summary>
    public string Screen ()
    {
        StringBuilder screen = new StringBuilder("== " + Scene.Root.name + " ==\n");
        List<GameObject> slots = Slots();
        for (int i = 0; i < slots.Count; i++)
        {
            Image block = slots[i].GetComponent<Image>();
            // Each slot takes two characters, '.' or the sprite's initial and then '*' or a space,
            // so 10 columns make a 20-character row.
            screen.Append(block.color.a > 0 ? block.sprite.name[0] : '.');
            screen.Append(slots[i].transform.GetChild(0).gameObject.activeInHierarchy == true ? '*' : ' ');
            if ((i + 1) % Scene.Manager.BlocksPerRow == 0)
            {
                screen.Append('\n');
            }
        }
        // Hidden or empty texts are skipped, and the rest are printed in this fixed order.
        foreach (Text text in new[] { Scene.ScoreText, Scene.CountDownText, Scene.JustAddedText, Scene.LevelInfo })
        {
            if (text.gameObject.activeInHierarchy == true && text.text != "")
            {
                screen.Append(text.text + "\n");
            }
        }
        if (Scene.MenuPanel.activeInHierarchy == true)
        {
            screen.Append("[" + Scene.StartGameText.text + "]" + (Scene.NextLevelButton.activeInHierarchy == true ? " [Next Level]" : "") + "\n");
        }
        screen.Append("Sound: " + Scene.SoundImage.sprite.name + "  Music: " + Scene.MusicImage.sprite.name + "\n");
        // FrameLoop clears Labels before each OnGUI pass, so these are the labels from the last
        // frame.
        foreach (string label in GUI.Labels)
        {
            screen.Append(label + "\n");
        }
        if (Scene.Audio.Started.Count > 0)
        {
            screen.Append("Sounds: " + string.Join(", ", Scene.Audio.Started) + "\n");
            // Clearing after printing lists each started sound only once.
            Scene.Audio.Started.Clear();
        }
        return screen.ToString();
    }
}
