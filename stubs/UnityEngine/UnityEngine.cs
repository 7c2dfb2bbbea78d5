// Stand-in for the Unity engine, which can't be had here. It is not the engine's code: it holds only
// the members that the game, its example and its tests call, written from those callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// 引擎对象的基类。
    /// </summary>
    public class Object
    {
        /// <summary>
        /// 对象的名称。
        /// </summary>
        public string name;

        /// <summary>
        /// 复制一个游戏对象及其组件和子对象，并放到父对象下。
        /// </summary>
        public static GameObject Instantiate (GameObject original, Transform parent)
        {
            GameObject copy = Copy(original, parent);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// <summary>
        /// 递归复制游戏对象。
        /// </summary>
        private static GameObject Copy (GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.SetParent(parent);
            foreach (Component component in original.Components.Where(c => c is Transform == false))
            {
                copy.Components.Add(component.CopyTo(copy));
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                Copy(original.transform.GetChild(i).gameObject, copy.transform);
            }
            return copy;
        }
    }

    /// <summary>
    /// 场景中的游戏对象。
    /// </summary>
    public class GameObject : Object
    {
        /// <summary>
        /// 自身是否激活。
        /// </summary>
        private bool active = true;

        /// <summary>
        /// 创建一个带 RectTransform 的游戏对象。
        /// </summary>
        public GameObject (string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
        }

        /// <summary>
        /// 对象的组件。
        /// </summary>
        internal List<Component> Components { get; } = new List<Component>();

        /// <summary>
        /// 对象的变换。
        /// </summary>
        public Transform transform { get; private set; }

        /// <summary>
        /// 自身是否激活。
        /// </summary>
        public bool activeSelf
        {
            get { return active; }
        }

        /// <summary>
        /// 自身和所有父对象是否都激活。
        /// </summary>
        public bool activeInHierarchy
        {
            get { return active == true && (transform.parent == null || transform.parent.gameObject.activeInHierarchy == true); }
        }

        /// <summary>
        /// 激活或隐藏对象。
        /// </summary>
        public void SetActive (bool value)
        {
            active = value;
        }

        /// <summary>
        /// 取得第一个该类型的组件。
        /// </summary>
        public T GetComponent<T> ()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// 添加一个组件。
        /// </summary>
        public T AddComponent<T> () where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Components.Add(component);
            return component;
        }
    }

    /// <summary>
    /// 挂在游戏对象上的组件。
    /// </summary>
    public class Component : Object
    {
        /// <summary>
        /// 组件所在的游戏对象。
        /// </summary>
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// 所在对象的变换。
        /// </summary>
        public Transform transform
        {
            get { return gameObject.transform; }
        }

        /// <summary>
        /// 取得所在对象上该类型的组件。
        /// </summary>
        public T GetComponent<T> ()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// 为复制出的对象复制本组件。
        /// </summary>
        internal virtual Component CopyTo (GameObject target)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = target;
            return copy;
        }
    }

    /// <summary>
    /// 可以启用或禁用的组件。
    /// </summary>
    public class Behaviour : Component
    {
        /// <summary>
        /// 是否启用。
        /// </summary>
        public bool enabled = true;
    }

    /// <summary>
    /// 脚本的基类：由帧循环调用 Awake、Update 和 OnGUI。
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// 在 time 秒后按方法名调用，之后每隔 repeatRate 秒调用一次。
        /// </summary>
        public void InvokeRepeating (string methodName, float time, float repeatRate)
        {
            FrameLoop.AddInvoke(this, methodName, time, repeatRate);
        }
    }

    /// <summary>
    /// 对象的位置和父子关系。
    /// </summary>
    public class Transform : Component
    {
        /// <summary>
        /// 子对象的变换。
        /// </summary>
        private readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// 相对父对象的位置。
        /// </summary>
        public Vector3 localPosition;

        /// <summary>
        /// 父对象的变换。
        /// </summary>
        public Transform parent { get; private set; }

        /// <summary>
        /// 子对象的数量。
        /// </summary>
        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// 设置父对象。
        /// </summary>
        public void SetParent (Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        /// <summary>
        /// 取得第 index 个子对象。
        /// </summary>
        public Transform GetChild (int index)
        {
            return children[index];
        }
    }

    /// <summary>
    /// UI 对象的变换。
    /// </summary>
    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// 二维向量。
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        /// <summary>
        /// 坐标。
        /// </summary>
        public float x, y;

        /// <summary>
        /// 创建向量。
        /// </summary>
        public Vector2 (float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// 三维向量。
    /// </summary>
    [Serializable]
    public struct Vector3
    {
        /// <summary>
        /// 坐标。
        /// </summary>
        public float x, y, z;

        /// <summary>
        /// 创建向量。
        /// </summary>
        public Vector3 (float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// 向量相加。
        /// </summary>
        public static Vector3 operator + (Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>
        /// 向量相减。
        /// </summary>
        public static Vector3 operator - (Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    /// <summary>
    /// 屏幕上的矩形。
    /// </summary>
    public struct Rect
    {
        /// <summary>
        /// 左上角和大小。
        /// </summary>
        public float x, y, width, height;

        /// <summary>
        /// 创建矩形。
        /// </summary>
        public Rect (float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// 颜色。
    /// </summary>
    [Serializable]
    public struct Color
    {
        /// <summary>
        /// 红、绿、蓝和透明度。
        /// </summary>
        public float r, g, b, a;

        /// <summary>
        /// 创建颜色。
        /// </summary>
        public Color (float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    /// <summary>
    /// 精灵图：这里只有名称，没有图片。
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// 音频片段：这里只有名称，没有声音数据。
    /// </summary>
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// 音源：不发声，只记下开始播放的片段，供示例显示。
    /// </summary>
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// 音量。
        /// </summary>
        public float volume = 1.0f;

        /// <summary>
        /// Play 播放的片段。
        /// </summary>
        public AudioClip clip;

        /// <summary>
        /// clip 是否正在播放。
        /// </summary>
        public bool isPlaying { get; private set; }

        /// <summary>
        /// 开始播放的片段名称，按顺序。
        /// </summary>
        public List<string> Started { get; } = new List<string>();

        /// <summary>
        /// 播放 clip。
        /// </summary>
        public void Play ()
        {
            isPlaying = clip != null;
            if (clip != null)
            {
                Started.Add(clip.name);
            }
        }

        /// <summary>
        /// 停止播放。
        /// </summary>
        public void Stop ()
        {
            isPlaying = false;
        }

        /// <summary>
        /// 播放一次片段。
        /// </summary>
        public void PlayOneShot (AudioClip oneShot)
        {
            if (oneShot != null)
            {
                Started.Add(oneShot.name);
            }
        }
    }

    /// <summary>
    /// 保存在文本文件 PlayerPrefs.txt 里的整数设置。
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// 保存设置的文件。
        /// </summary>
        private const string FileName = "PlayerPrefs.txt";

        /// <summary>
        /// 已读入的设置。
        /// </summary>
        private static Dictionary<string, int> values;

        /// <summary>
        /// 设置，第一次使用时从文件读入。
        /// </summary>
        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FileName) == true)
                    {
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            int split = line.LastIndexOf('=');
                            values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// 读取设置，没有时为 0。
        /// </summary>
        public static int GetInt (string key)
        {
            return GetInt(key, 0);
        }

        /// <summary>
        /// 读取设置，没有时为 defaultValue。
        /// </summary>
        public static int GetInt (string key, int defaultValue)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        /// <summary>
        /// 写入设置。
        /// </summary>
        public static void SetInt (string key, int value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// 删除所有设置。
        /// </summary>
        public static void DeleteAll ()
        {
            values = new Dictionary<string, int>();
        }

        /// <summary>
        /// 把设置写入文件。
        /// </summary>
        public static void Save ()
        {
            File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    /// <summary>
    /// 键码。
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>
    /// 键盘和鼠标输入。
    /// </summary>
    public static class Input
    {
        /// <summary>
        /// 本帧按下的键。
        /// </summary>
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// 鼠标在屏幕上的位置（像素，原点在左下角）。
        /// </summary>
        public static Vector3 mousePosition;

        /// <summary>
        /// 本帧是否按下了该键。
        /// </summary>
        public static bool GetKeyDown (KeyCode key)
        {
            return pressed.Contains(key);
        }

        /// <summary>
        /// 在下一帧按下该键，只持续一帧。
        /// </summary>
        public static void PressKey (KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>
        /// 帧结束时松开所有键。
        /// </summary>
        internal static void EndFrame ()
        {
            pressed.Clear();
        }
    }

    /// <summary>
    /// 帧时间。
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// 上一帧用的秒数。
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// 数学函数。
    /// </summary>
    public static class Mathf
    {
        /// <summary>
        /// 四舍六入五成双。
        /// </summary>
        public static float Round (float f)
        {
            return (float)Math.Round(f);
        }
    }

    /// <summary>
    /// 随机数。
    /// </summary>
    public static class Random
    {
        /// <summary>
        /// 随机数生成器。
        /// </summary>
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// min 到 max 之间的整数，不含 max。
        /// </summary>
        public static int Range (int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    /// <summary>
    /// 应用程序。
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// 加载场景的程序（示例）收到场景名称。
        /// </summary>
        public static Action<string> LevelLoader;

        /// <summary>
        /// 按名称加载场景。
        /// </summary>
        public static void LoadLevel (string name)
        {
            LevelLoader(name);
        }
    }

    /// <summary>
    /// 日志。
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// 把错误写到标准错误。
        /// </summary>
        public static void LogError (object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// 即时模式的界面。
    /// </summary>
    public static class GUI
    {
        /// <summary>
        /// 本帧画出的标签文本。
        /// </summary>
        public static List<string> Labels { get; } = new List<string>();

        /// <summary>
        /// 在矩形里画出文本。
        /// </summary>
        public static void Label (Rect position, string text)
        {
            Labels.Add(text);
        }
    }

    /// <summary>
    /// 在检查器里隐藏字段。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
