// Stand-in for UnityEngine (Unity engine): finds and calls Unity messages (Awake, Update, ...) by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most-derived method of that name taking <paramref name="paramCount"/> parameters (-1: zero or one).</summary>
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (paramCount < 0 ? n <= 1 : n == paramCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            cache[key] = found;
            return found;
        }

        /// <summary>Calls the message if the target has it; an exception is logged and swallowed, as Unity does.</summary>
        internal static object Call(object target, string name, object arg, int paramCount)
        {
            MethodInfo m = Find(target.GetType(), name, paramCount);
            return m == null ? null : Invoke(target, m, arg);
        }

        /// <summary>Calls the method for SendMessage; false if the target has no such method.</summary>
        internal static bool Send(object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, -1);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }

        static object Invoke(object target, MethodInfo m, object arg)
        {
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
            }
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void Clear()
        {
            cache.Clear();
        }
    }
}
