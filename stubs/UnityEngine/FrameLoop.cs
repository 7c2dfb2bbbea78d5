// Stand-in for the Unity engine's frame loop, which can't be had here: the smallest loop that runs a
// loaded scene's scripts. It is not the engine's code.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// 运行场景：加载时调用 Awake，每帧调用 Update、到时的 InvokeRepeating 和 OnGUI。
    /// </summary>
    public static class FrameLoop
    {
        /// <summary>
        /// 一个重复调用。
        /// </summary>
        private class Repeating
        {
            /// <summary>
            /// 被调用的脚本。
            /// </summary>
            public MonoBehaviour Behaviour;

            /// <summary>
            /// 方法名称。
            /// </summary>
            public string Method;

            /// <summary>
            /// 下一次调用的时间。
            /// </summary>
            public decimal Next;

            /// <summary>
            /// 调用间隔。
            /// </summary>
            public decimal Rate;
        }

        /// <summary>
        /// 当前场景的重复调用。
        /// </summary>
        private static readonly List<Repeating> invokes = new List<Repeating>();

        /// <summary>
        /// 当前场景的根对象。
        /// </summary>
        private static GameObject scene;

        /// <summary>
        /// 场景加载后经过的时间，用 decimal 使 0.02 秒的帧正好累加到整秒。
        /// </summary>
        private static decimal time;

        /// <summary>
        /// 加载场景，替换原来的场景，并对其中的脚本调用 Awake。
        /// </summary>
        public static void Load (GameObject root)
        {
            scene = root;
            invokes.Clear();
            time = 0;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Call(behaviour, "Awake");
            }
        }

        /// <summary>
        /// 运行一帧。
        /// </summary>
        public static void Frame (float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += (decimal)deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.enabled == true))
            {
                Call(behaviour, "Update");
            }
            foreach (Repeating invoke in invokes.Where(i => i.Next <= time).ToArray())
            {
                invoke.Next += invoke.Rate;
                Call(invoke.Behaviour, invoke.Method);
            }
            GUI.Labels.Clear();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.enabled == true))
            {
                Call(behaviour, "OnGUI");
            }
            Input.EndFrame();
        }

        /// <summary>
        /// 登记一个重复调用。
        /// </summary>
        internal static void AddInvoke (MonoBehaviour behaviour, string method, float delay, float rate)
        {
            invokes.Add(new Repeating { Behaviour = behaviour, Method = method, Next = time + (decimal)delay, Rate = (decimal)rate });
        }

        /// <summary>
        /// 场景中激活的对象上的脚本。
        /// </summary>
        private static List<MonoBehaviour> Behaviours ()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            Collect(scene.transform, found);
            return found;
        }

        /// <summary>
        /// 收集对象及其子对象上的脚本。
        /// </summary>
        private static void Collect (Transform transform, List<MonoBehaviour> found)
        {
            if (transform.gameObject.activeSelf == false)
            {
                return;
            }
            found.AddRange(transform.gameObject.Components.OfType<MonoBehaviour>());
            for (int i = 0; i < transform.childCount; i++)
            {
                Collect(transform.GetChild(i), found);
            }
        }

        /// <summary>
        /// 按名称调用脚本的无参方法，没有该方法时什么也不做。
        /// </summary>
        private static void Call (MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (info != null)
            {
                info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}
