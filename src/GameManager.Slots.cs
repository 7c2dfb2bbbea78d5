/*
 * Places one clone of the empty-slot prefab on the canvas for each Slot entry, stores the clone
 * and its icon image in that entry, and wires each clone's click to a block search from that slot;
 * OnGUI draws the result message while game-over time remains.
 */
using UnityEngine;

public partial class GameManager
{
    /// <summary>
    /// 在 UI 画布上创建所有空槽，排成以默认分辨率屏幕为中心的网格，并设置相邻槽。
    /// </summary>
    public virtual void CreateEmptySlots ()
    {
        Vector3 canvasPosition = UICanvas.GetComponent<RectTransform>().localPosition;

        //槽按行从左上角开始排列
        for (int i = 0; i < Slot.Length; i++)
        {
            int row = i / BlocksPerRow;
            int column = i % BlocksPerRow;
            GameObject slotObject = Instantiate(EmptySlot, UICanvas.transform);
            // The grid is centred on the default resolution: with 10 columns at 40 px, column 0
            // gets x = 400 + (0 − 4.5) × 40 = 220, and subtracting the canvas position makes it
            // canvas-local.
            float x = DefaultResolution.x / 2 + (column - (BlocksPerRow - 1) / 2.0f) * SlotSpace.x;
            float y = DefaultResolution.y / 2 + ((Rows - 1) / 2.0f - row) * SlotSpace.y;
            slotObject.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0) - canvasPosition;

            Slot[i].BlockImage = slotObject;
            Slot[i].PowerUPSlot = slotObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();

            //游戏运行时点击有方块的槽，查找相连的同色方块
            int slotIndex = i;
            slotObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate
            {
                if (IsRunning == true && Slot[slotIndex].IsTaken == true)
                {
                    SearchForBlocks(slotIndex);
                }
            });
        }

        SetSlotsPositions();
    }

    /// <summary>
    /// 游戏结束后，在屏幕中央显示结果。
    /// </summary>
    public virtual void OnGUI ()
    {
        if (GameOverTimer > 0)
        {
            GUI.Label(new Rect(DefaultResolution.x / 2 - 100, DefaultResolution.y / 2 - 25, 200, 50), GameOverMsg);
        }
    }
}
