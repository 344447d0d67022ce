// Stand-in for the Unity engine's host (UnityEngine): the scene, the life cycle called by name, the frame loop
// with coroutines and Invoke, and the settings that point the game at this machine.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Server addresses that replace a host the code names in a URL: "game.example:85" → "127.0.0.1:8085".</summary>
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
        /// <summary>The signed-in WeChat user the ShareSDK stand-in answers with (unionid, nickname, headimgurl, sex).</summary>
        public static readonly Hashtable WeChatUser = new Hashtable();
        public static bool quitRequested;
        public static bool paused;

        internal static bool building;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        internal static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double clockOffset;
        static double lastFrame;
        static float fixedAccumulator;
        internal static int mainThread = Thread.CurrentThread.ManagedThreadId;

        static Host()
        {
            // As in Unity, an exception on another thread (a socket callback) is logged and the program goes on.
            System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e =>
            {
                Debug.LogException(e);
                return true;
            });
        }

        internal static float Now
        {
            get { return (float)(clock.Elapsed.TotalSeconds + clockOffset); }
        }

        /// <summary>Lets time pass at once, as it does for an app in the background: no frame runs.</summary>
        public static void SkipTime(float seconds)
        {
            clockOffset += seconds;
            lastFrame += seconds;
        }

        /// <summary>Clears the scene and the loop's state (each test starts from an empty scene).</summary>
        public static void Reset()
        {
            mainThread = Thread.CurrentThread.ManagedThreadId;
            foreach (GameObject go in roots.ToList())
            {
                DestroyNow(go);
            }
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            while (mainThreadQueue.TryDequeue(out _))
            {
            }
            quitRequested = false;
            paused = false;
            Application.ClearHandlers();
            lastFrame = Now;
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        // ---------- life cycle ----------

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                CallByName(mb, "Awake");
                if (mb.enabled && !mb.destroyed)
                {
                    CallByName(mb, "OnEnable");
                }
            }
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (go.isAsset || was == now)
            {
                return;
            }
            foreach (GameObject g in Subtree(go, false).ToList())
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now)
                    {
                        if (!mb.awoken)
                        {
                            Awaken(mb);
                        }
                        else if (mb.enabled)
                        {
                            CallByName(mb, "OnEnable");
                        }
                    }
                    else if (mb.awoken)
                    {
                        mb.coroutines.Clear();
                        if (mb.enabled)
                        {
                            CallByName(mb, "OnDisable");
                        }
                    }
                }
            }
        }

        /// <summary>The object and those below it; without includeInactive, none below a child that is inactive itself.</summary>
        static IEnumerable<GameObject> Subtree(GameObject go, bool includeInactive)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                if (!includeInactive && !child.gameObject.activeSelf)
                {
                    continue;
                }
                foreach (GameObject g in Subtree(child.gameObject, includeInactive))
                {
                    yield return g;
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (GameObject g in Subtree(go, true).ToList())
                {
                    foreach (Component c in g.components.ToList())
                    {
                        if (c is MonoBehaviour mb && mb.awoken)
                        {
                            if (active && g.activeInHierarchy && mb.enabled)
                            {
                                CallByName(mb, "OnDisable");
                            }
                            CallByName(mb, "OnDestroy");
                            behaviours.Remove(mb);
                        }
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                roots.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.gameObject.activeInHierarchy && mb.enabled)
                    {
                        CallByName(mb, "OnDisable");
                    }
                    CallByName(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                comp.gameObject.components.Remove(comp);
                comp.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Calls a method by name, as the engine calls Awake, Update or a SendMessage target; what it throws is logged.</summary>
        internal static void CallByName(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            Tuple<Type, string> key = Tuple.Create(type, name);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                }
                methods[key] = found;
            }
            return found;
        }

        internal static void Invoke(MonoBehaviour mb, string name, float time)
        {
            invokes.Add(Tuple.Create(mb, name, Now + time));
        }

        // ---------- coroutines ----------

        /// <summary>Runs a coroutine on to its next yield, if what it waits for is over.</summary>
        internal static void Advance(Coroutine co)
        {
            while (co.routine != null && co.waitUntil <= Now && (co.waitFor == null || co.waitFor.isDone))
            {
                co.waitFor = null;
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more)
                {
                    co.routine = null;
                    return;
                }
                object y = co.routine.Current;
                if (y is WaitForSeconds wait)
                {
                    co.waitUntil = Now + wait.seconds;
                }
                else if (y is WWW www)
                {
                    co.waitFor = www;
                    continue;
                }
                // Any other yielded value, a Coroutine included, resumes the routine on the next
                // frame, unlike Unity, which waits for a yielded Coroutine to finish.
                return;
            }
        }

        // ---------- the frame loop ----------

        /// <summary>One frame: Start, FixedUpdate steps, Update, coroutines, Invoke, LateUpdate, then the Destroy calls of the frame.</summary>
        public static void Step()
        {
            double now = Now;
            float dt = (float)Math.Min(now - lastFrame, 0.333);
            lastFrame = now;
            Time.deltaTime = dt;
            while (mainThreadQueue.TryDequeue(out Action action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            RunStarts();
            fixedAccumulator += dt;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                ForEachActive("FixedUpdate");
                RunStarts();
            }
            ForEachActive("Update");
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    foreach (Coroutine co in mb.coroutines.ToList())
                    {
                        Advance(co);
                        if (co.routine == null)
                        {
                            mb.coroutines.Remove(co);
                        }
                    }
                }
            }
            foreach (Tuple<MonoBehaviour, string, float> inv in invokes.Where(i => i.Item3 <= Now).ToList())
            {
                invokes.Remove(inv);
                if (!inv.Item1.destroyed)
                {
                    CallByName(inv.Item1, inv.Item2);
                }
            }
            ForEachActive("LateUpdate");
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    CallByName(mb, "Start");
                }
            }
        }

        static void ForEachActive(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    CallByName(mb, name);
                }
            }
        }

        /// <summary>Runs frames, about 60 a second, for the given seconds, or until the condition holds.</summary>
        public static bool RunFor(float seconds, Func<bool> until = null)
        {
            double end = Now + seconds;
            do
            {
                if (!paused)
                {
                    Step();
                }
                if (until != null && until())
                {
                    return true;
                }
                Thread.Sleep(15);
            }
            while (Now < end && !quitRequested);
            return false;
        }

        /// <summary>Sends the app to the background or back, as the phone's system does: OnApplicationPause on every behaviour.</summary>
        public static void Pause(bool pause)
        {
            paused = pause;
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.destroyed)
                {
                    CallByName(mb, "OnApplicationPause", pause);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Host.Step sets this from wall-clock time between frames. It is a writable field here,
        /// unlike Unity's read-only deltaTime.
        /// </summary>
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;

        public static float realtimeSinceStartup
        {
            get { return Host.Now; }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal float waitUntil;
        internal WWW waitFor;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
