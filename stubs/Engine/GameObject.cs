// Stand-in for the game engine's scene object (UnityEngine.GameObject): components, activation, lookup, messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;
        // True while Instantiate is still assembling the clone: no messages yet.
        internal bool m_Building;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            transform = t;
            EngineHost.Register(this);
        }

        // A bare object for the cloner: no transform, not yet in the scene.
        internal GameObject(string name, bool building)
        {
            this.name = name;
            tag = "Untagged";
            m_Building = building;
        }

        public Transform transform { get; internal set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// This setter accepts any string, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; }

        /// <summary>
        /// This setter stores any number, while Unity only accepts a layer from 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        // Active in the scene: itself and every parent active. A prefab asset is never active in the scene.
        public bool activeInHierarchy
        {
            get { return !m_IsAsset && !m_Building && ActiveChain; }
        }

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                {
                    GameObject go = t.gameObject;
                    if (go is not null && !go.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                RefreshActivation();
            }
        }

        // Called by Transform.SetParent after the hierarchy changed.
        internal void OnTransformParentChanged(bool wasActiveInHierarchy)
        {
            if (m_Destroyed || m_Building || m_IsAsset)
            {
                return;
            }
            if (wasActiveInHierarchy != activeInHierarchy)
            {
                RefreshActivation();
            }
        }

        // Brings every MonoBehaviour of this hierarchy in line with its object's state: Awake/OnEnable when it
        // became active, OnDisable (and its coroutines stopped) when it became inactive.
        internal void RefreshActivation()
        {
            List<GameObject> all = new List<GameObject>();
            CollectHierarchy(all);
            foreach (GameObject go in all)
            {
                if (go.m_Destroyed)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb is not null)
                    {
                        mb.RefreshState();
                    }
                }
            }
        }

        internal void CollectHierarchy(List<GameObject> list)
        {
            list.Add(this);
            if (transform is null)
            {
                return;
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject is not null)
                {
                    child.gameObject.CollectHierarchy(list);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform))
                {
                    return transform;
                }
                Transform old = transform;
                Transform replacement = (Transform)Activator.CreateInstance(type, true);
                replacement.m_GameObject = this;
                old.MoveTo(replacement);
                m_Components[m_Components.IndexOf(old)] = replacement;
                transform = replacement;
                old.m_Destroyed = true;
                return replacement;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb is not null && !m_IsAsset && !m_Building)
            {
                EngineHost.s_Behaviours.Add(mb);
                mb.RefreshState();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(typeof(T), includeInactive, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(typeof(T), includeInactive, list, false);
            return list.ToArray();
        }

        // Depth first, self first; inactive objects are skipped unless asked for.
        private bool CollectInChildren<T>(Type type, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !ActiveChain)
            {
                return false;
            }
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    list.Add((T)(object)c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.CollectInChildren(type, includeInactive, list, firstOnly) && firstOnly)
                {
                    return true;
                }
            }
            return false;
        }

        // By name among active scene objects, or by a path "a/b/c" of parent-child names.
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject go in EngineHost.s_Objects)
            {
                if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t is not null && t.gameObject.name == parts[i];
                }
                if (match && (!fromRoot || t.parent is null))
                {
                    return go;
                }
            }
            return null;
        }

        // Calls the method of that name (public or not, one parameter or none) on every component.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo m = MessageCache.FindForArgument(c.GetType(), methodName, value);
                if (m is null)
                {
                    continue;
                }
                received = true;
                EngineHost.CallMethod(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
