// Stand-in for the game engine's components (UnityEngine.Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject?.transform; }
        }

        public override string name
        {
            get { return m_GameObject is null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject is null)
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_GameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb is not null && !m_Destroyed && m_GameObject is not null)
                {
                    mb.RefreshState();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        // OnEnable has been delivered and OnDisable not yet.
        internal bool m_Live;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        internal MessageCache.Table Messages
        {
            get { return MessageCache.For(GetType()); }
        }

        // Delivers Awake/OnEnable/OnDisable as the object's activity and this component's enabled flag require.
        internal void RefreshState()
        {
            GameObject go = m_GameObject;
            if (m_Destroyed || go is null || go.m_Destroyed)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                EngineHost.CallMethod(this, Messages.Awake, null);
                if (m_Destroyed || !go.activeInHierarchy)
                {
                    return;
                }
            }
            bool live = active && m_Enabled;
            if (live && !m_Live)
            {
                m_Live = true;
                EngineHost.CallMethod(this, Messages.OnEnable, null);
            }
            else if (!live && m_Live)
            {
                m_Live = false;
                EngineHost.CallMethod(this, Messages.OnDisable, null);
            }
            if (!active)
            {
                StopAllCoroutines();
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_Destroyed || m_GameObject is null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Scheduler.Start(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_Routine, routine))
                {
                    co.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, this))
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            if (m_Coroutines.Count == 0)
            {
                return;
            }
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                co.Stop();
            }
            m_Coroutines.Clear();
        }

        // Calls the named method (public or not) after delay seconds of game time.
        public void Invoke(string methodName, float time)
        {
            Scheduler.AddInvoke(this, methodName, time);
        }
    }
}
