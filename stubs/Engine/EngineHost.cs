// Stand-in for the game engine's player loop and asset database (frame stepping, destruction, registries, log).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Live scene objects (prefab assets excluded), in creation order.
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> s_Assets = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly HashSet<string> s_PressedNext = new HashSet<string>();
        internal static readonly HashSet<string> s_Pressed = new HashSet<string>();

        public static List<string> Log = new List<string>();
        public static bool Echo;
        public static bool QuitRequested;
        public static Exception LastException;

        public static event Action Resetting;

        /// <summary>
        /// Game time moves by exactly the given deltaTime on each step, not by the real time that
        /// passes as in Unity.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            s_Pressed.Clear();
            s_Pressed.UnionWith(s_PressedNext);
            s_PressedNext.Clear();
            Scheduler.s_BeforeEndOfFrame = true;

            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    CallMethod(mb, mb.Messages.Start, null);
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed)
                {
                    CallMethod(mb, mb.Messages.Update, null);
                }
            }
            Scheduler.RunCoroutines();
            Scheduler.RunInvokes();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed)
                {
                    CallMethod(mb, mb.Messages.LateUpdate, null);
                }
            }
            Scheduler.RunEndOfFrame();
            s_Pressed.Clear();
            ProcessDestroys();
            SceneManager.RunPendingLoad();
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds - deltaTime * 0.01f;
            while (Time.time < end)
            {
                Step(deltaTime);
            }
        }

        public static void Reset()
        {
            List<GameObject> all = new List<GameObject>(s_Objects);
            all.AddRange(s_Assets);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb is null || c.m_Destroyed)
                    {
                        continue;
                    }
                    try
                    {
                        if (mb.m_Live)
                        {
                            mb.m_Live = false;
                            Invoke(mb, mb.Messages.OnDisable);
                        }
                        if (mb.m_Awoken)
                        {
                            Invoke(mb, mb.Messages.OnDestroy);
                        }
                    }
                    catch (Exception)
                    {
                        // Reset does not need the objects' messages to succeed.
                    }
                }
            }
            all.AddRange(s_Objects);
            foreach (GameObject go in all)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Assets.Clear();
            s_Prefabs.Clear();
            s_Scenes.Clear();
            s_PendingDestroy.Clear();
            s_PressedNext.Clear();
            s_Pressed.Clear();
            Scheduler.Clear();
            Resources.Clear();
            SceneManager.Clear();
            AndroidBridge.Clear();
            Log.Clear();
            LastException = null;
            QuitRequested = false;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Application.platform = RuntimePlatform.Android;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Resetting?.Invoke();
        }

        // Turns an object built inactive into a prefab asset that Resources.Load(resourcePath) returns.
        public static void RegisterPrefab(string resourcePath, GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            go.CollectHierarchy(all);
            if (go.transform.parent is not null)
            {
                go.transform.SetParent(null, false);
            }
            foreach (GameObject g in all)
            {
                g.m_IsAsset = true;
                RemoveRef(s_Objects, g);
                foreach (Component c in g.m_Components)
                {
                    if (c is MonoBehaviour)
                    {
                        RemoveRef(s_Behaviours, (MonoBehaviour)c);
                    }
                }
            }
            go.m_ActiveSelf = true;
            s_Assets.Add(go);
            s_Prefabs[resourcePath] = go;
        }

        public static void RegisterScene(string sceneName, Action build)
        {
            s_Scenes[sceneName] = build;
        }

        public static void PressButton(string name)
        {
            s_PressedNext.Add(name);
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && !mb.m_Destroyed)
                {
                    CallMethod(mb, mb.Messages.OnApplicationPause, new object[] { paused });
                }
            }
        }

        internal static IEnumerable<T> ActiveComponents<T>() where T : Component
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && c is T)
                    {
                        yield return (T)c;
                    }
                }
            }
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour)
                {
                    s_Behaviours.Add((MonoBehaviour)c);
                }
            }
        }

        // Removal by identity: destroyed objects all compare equal to null, so Equals cannot tell them apart.
        private static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int index = list.FindIndex(x => ReferenceEquals(x, item));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }

        internal static void WriteLog(string line)
        {
            Log.Add(line);
            if (Echo)
            {
                Console.Out.WriteLine(line);
            }
        }

        internal static void LogException(Exception ex)
        {
            LastException = ex;
            WriteLog("Exception: " + ex.GetType().FullName + ": " + ex.Message + Environment.NewLine + ex.StackTrace);
        }

        private static void Invoke(object target, MethodInfo method, object[] args = null)
        {
            if (method is not null)
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        // Runs a message; an exception is logged and the frame goes on, as in the engine.
        internal static void CallMethod(object target, MethodInfo method, object[] args)
        {
            if (method is null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                // Here any message or invoked method whose declared return type is IEnumerator is
                // started as a coroutine. Unity does this for Start, but rejects Update and
                // LateUpdate as coroutines with a script error.
                if (routine != null && mb is not null && method.ReturnType == typeof(System.Collections.IEnumerator))
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (s_PendingDestroy.FindIndex(o => ReferenceEquals(o, obj)) < 0)
            {
                s_PendingDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object obj = s_PendingDestroy[0];
                s_PendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go is not null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Component c = obj as Component;
            if (c is not null)
            {
                DestroyComponent(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb is not null)
            {
                if (mb.m_Live)
                {
                    mb.m_Live = false;
                    CallMethod(mb, mb.Messages.OnDisable, null);
                }
                mb.StopAllCoroutines();
                if (mb.m_Awoken)
                {
                    CallMethod(mb, mb.Messages.OnDestroy, null);
                }
                RemoveRef(s_Behaviours, mb);
            }
            c.m_Destroyed = true;
            if (c.m_GameObject is not null)
            {
                RemoveRef(c.m_GameObject.m_Components, c);
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            root.CollectHierarchy(all);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb is not null && mb.m_Live && !mb.m_Destroyed)
                    {
                        mb.m_Live = false;
                        CallMethod(mb, mb.Messages.OnDisable, null);
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb is not null && !mb.m_Destroyed)
                    {
                        mb.StopAllCoroutines();
                        if (mb.m_Awoken)
                        {
                            CallMethod(mb, mb.Messages.OnDestroy, null);
                        }
                        RemoveRef(s_Behaviours, mb);
                    }
                    c.m_Destroyed = true;
                }
                go.m_Destroyed = true;
                RemoveRef(s_Objects, go);
                RemoveRef(s_Assets, go);
            }
            root.transform?.DetachForDestroy();
        }
    }

    // Per type lookup of the engine messages, most derived declaration first, public or not.
    internal static class MessageCache
    {
        internal sealed class Table
        {
            /// <summary>
            /// This stub only ever delivers these eight messages. FixedUpdate, OnApplicationQuit,
            /// OnApplicationFocus and the engine's other messages are never called, unlike Unity.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause;
        }

        private static readonly Dictionary<Type, Table> s_Tables = new Dictionary<Type, Table>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static Table For(Type type)
        {
            Table t;
            if (!s_Tables.TryGetValue(type, out t))
            {
                t = new Table
                {
                    Awake = Find(type, "Awake", 0),
                    OnEnable = Find(type, "OnEnable", 0),
                    Start = Find(type, "Start", 0),
                    Update = Find(type, "Update", 0),
                    LateUpdate = Find(type, "LateUpdate", 0),
                    OnDisable = Find(type, "OnDisable", 0),
                    OnDestroy = Find(type, "OnDestroy", 0),
                    OnApplicationPause = Find(type, "OnApplicationPause", 1),
                };
                s_Tables[type] = t;
            }
            return t;
        }

        // The instance method of that name with the given parameter count, declared below MonoBehaviour.
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found is not null)
                {
                    break;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        // For SendMessage: a one-parameter method accepting the value, else a method with no parameter.
        internal static MethodInfo FindForArgument(Type type, string name, object value)
        {
            MethodInfo one = Find(type, name, 1);
            if (one is not null)
            {
                Type p = one.GetParameters()[0].ParameterType;
                if (value == null ? !p.IsValueType : p.IsInstanceOfType(value))
                {
                    return one;
                }
            }
            return Find(type, name, 0);
        }
    }
}
