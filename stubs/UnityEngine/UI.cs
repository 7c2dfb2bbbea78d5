// Stand-in for the Unity engine's UI and events, which can't be had here. It is not the engine's code:
// it holds only the members that the game, its example and its tests call, written from those callers.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// 事件的监听方法。
    /// </summary>
    public delegate void UnityAction ();

    /// <summary>
    /// 可以添加监听并触发的事件。
    /// </summary>
    public class UnityEvent
    {
        /// <summary>
        /// 监听方法。
        /// </summary>
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        /// <summary>
        /// 添加监听方法。
        /// </summary>
        public void AddListener (UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>
        /// 按顺序调用所有监听方法。
        /// </summary>
        public void Invoke ()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// 显示文本的组件。
    /// </summary>
    public class Text : Component
    {
        /// <summary>
        /// 显示的文本。
        /// </summary>
        public string text = "";
    }

    /// <summary>
    /// 显示精灵图的组件。
    /// </summary>
    public class Image : Component
    {
        /// <summary>
        /// 显示的精灵图。
        /// </summary>
        public Sprite sprite;

        /// <summary>
        /// 颜色，a 为 0 时看不见。
        /// </summary>
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// 按钮。
    /// </summary>
    public class Button : Component
    {
        /// <summary>
        /// 点击事件的类型。
        /// </summary>
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        /// <summary>
        /// 点击时触发的事件。
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// 复制的按钮不带运行时添加的监听。
        /// </summary>
        internal override Component CopyTo (GameObject target)
        {
            Button copy = (Button)base.CopyTo(target);
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}
