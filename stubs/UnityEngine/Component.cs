// Part of the Unity engine stand-in: Component, Behaviour, MonoBehaviour, ScriptableObject and message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.m_Transform; } }
        public override string name { get { return m_GameObject != null ? m_GameObject.name : m_Name; } set { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(false); }

        internal virtual void OnAttached() { }
        internal override void OnDestroyNow(bool messages)
        {
            m_Destroyed = true;
            m_GameObject?.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { if (m_Enabled == value) return; m_Enabled = value; OnEnabledChanged(); } }
        internal virtual void OnEnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_On, m_StartQueued;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        // The routine is the method of that name on the script's class, private ones too.
        public Coroutine StartCoroutine(string methodName)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return StartCoroutine((IEnumerator)m.Invoke(this, null));
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
            return null;
        }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }

        internal override void OnAttached()
        {
            World.behaviours.Add(this);
            Sync();
        }
        internal override void OnEnabledChanged() { Sync(); }

        // Brings the messages sent in line with the current state: Awake once active, OnEnable/OnDisable on change.
        internal void Sync()
        {
            if (m_Destroyed || m_GameObject == null) return;
            if (World.sceneBuild != null)
            {
                // While a scene is built, messages wait until all of its objects exist, as in Unity.
                if (!World.sceneBuild.Contains(this)) World.sceneBuild.Add(this);
                return;
            }
            if (!m_Awoken && m_GameObject.m_ActiveCached)
            {
                m_Awoken = true;
                Messages.Send(this, "Awake");
            }
            if (m_Destroyed || !m_Awoken) return;
            bool on = enabled && m_GameObject.m_ActiveCached;
            if (on && !m_On)
            {
                m_On = true;
                if (!m_Started && !m_StartQueued) { m_StartQueued = true; World.startQueue.Add(this); }
                Messages.Send(this, "OnEnable");
            }
            else if (!on && m_On)
            {
                m_On = false;
                Messages.Send(this, "OnDisable");
            }
        }

        internal override void OnDestroyNow(bool messages)
        {
            if (m_Destroyed) return;
            if (messages && m_On) { m_On = false; Messages.Send(this, "OnDisable"); }
            m_On = false;
            Coroutines.StopAll(this);
            if (messages && m_Awoken) Messages.Send(this, "OnDestroy");
            base.OnDestroyNow(messages);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.m_Name = "";
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
        internal override void OnDestroyNow(bool messages)
        {
            if (m_Destroyed) return;
            if (messages) { Messages.Send(this, "OnDisable"); Messages.Send(this, "OnDestroy"); }
            m_Destroyed = true;
        }
    }

    // Finds Unity messages by name on a script's class and its bases (most-derived declaration), cached per type.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            var key = (type, name);
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out var ms)) return ms;
                MethodInfo m0 = null, m1 = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && m0 == null) m0 = m;
                        else if (n == 1 && m1 == null) m1 = m;
                    }
                return s_Cache[key] = new[] { m0, m1 };
            }
        }

        internal static bool Send(Object target, string name, object value = null, bool anyArity = false)
        {
            MethodInfo[] ms = Find(target.GetType(), name);
            MethodInfo m; object[] args;
            if (value != null && ms[1] != null && ms[1].GetParameters()[0].ParameterType.IsInstanceOfType(value)) { m = ms[1]; args = new[] { value }; }
            else if (ms[0] != null) { m = ms[0]; args = null; }
            else if (ms[1] != null && (anyArity || value != null))
            {
                Type pt = ms[1].GetParameters()[0].ParameterType;
                if (value != null && !pt.IsInstanceOfType(value)) return false;
                m = ms[1]; args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            else return false;
            try
            {
                object r = m.Invoke(target, args);
                // A message method that returns an enumerator is always run as a coroutine here,
                // whatever the message; Unity does that only for some messages, such as Start, and
                // rejects it for Update.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, target); }
            catch (Exception ex) { Debug.LogException(ex, target); }
            return true;
        }
    }
}
