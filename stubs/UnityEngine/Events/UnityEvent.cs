// Stand-in for UnityEngine.Events (Unity engine): UnityEvent with persistent (serialized, by name) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>A serialized listener: a method of an object, by name, with an optional fixed argument.</summary>
        [Serializable]
        internal sealed class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
            public bool hasArgument;
        }

        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls;

        List<Delegate> Calls
        {
            get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
        }

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls.Count;
        }

        /// <summary>Stand-in setup: a listener as the Inspector serializes it, calling target.methodName.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls = new List<PersistentCall>(m_PersistentCalls) { new PersistentCall { target = target, methodName = methodName } };
        }

        /// <summary>Stand-in setup: a listener calling target.methodName(argument) with a fixed argument.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            m_PersistentCalls = new List<PersistentCall>(m_PersistentCalls)
            {
                new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true }
            };
        }

        protected void AddCall(Delegate d)
        {
            if (d != null) Calls.Add(d);
        }

        protected void RemoveCall(Delegate d)
        {
            Calls.Remove(d);
        }

        /// <summary>Removes the listeners added from code; the persistent ones stay, as in Unity.</summary>
        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall p in m_PersistentCalls.ToArray())
            {
                if (p.target == null) continue;
                object[] a = p.hasArgument ? new[] { p.argument } : args;
                // A persistent call binds to the first method of that name whose parameters fit
                // the arguments' runtime types, falling back to a parameterless one. Unity instead
                // binds the exact method and argument mode chosen in the Inspector.
                MethodInfo m = FindMethod(p.target.GetType(), p.methodName, a);
                if (m == null && a.Length > 0)
                {
                    a = new object[0];
                    m = FindMethod(p.target.GetType(), p.methodName, a);
                }
                if (m == null)
                {
                    Debug.LogError("UnityEvent: " + p.target.GetType().Name + " has no method " + p.methodName);
                    continue;
                }
                m.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, a, null);
            }
            // DynamicInvoke wraps a runtime listener's exception in TargetInvocationException,
            // unlike the persistent calls above and unlike Unity's UnityEvent, which lets it
            // surface unwrapped.
            foreach (Delegate d in Calls.ToArray()) d.DynamicInvoke(args);
        }

        static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != args.Length) continue;
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++)
                    {
                        ok = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                    }
                    if (ok) return m;
                }
            }
            return null;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
