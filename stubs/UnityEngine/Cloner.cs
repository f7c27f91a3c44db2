// Stand-in for UnityEngine (Unity engine): Instantiate's deep copy of objects and hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies as Unity's serializer would: a game type's public and [SerializeField] fields (not static,
    /// readonly or [NonSerialized], of a type Unity serializes), with [Serializable] classes, arrays and
    /// lists copied by value; the stand-ins' own types copy every field. Other fields keep the values the
    /// constructor gave them. References to objects inside the copied hierarchy point at their clones.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Assembly StubAssembly = typeof(Object).Assembly;
        static readonly Dictionary<FieldInfo, bool> copyField = new Dictionary<FieldInfo, bool>();
        static readonly Dictionary<Type, bool> plainStruct = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneObject(original);

            Engine.BeginBatch();
            try
            {
                Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                List<Component> sources = new List<Component>();
                GameObject root = CloneTree(source, null, map, sources);
                foreach (Component c in sources) CopyFields(c, map[c], map);
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                Transform st = source.transform;
                if (parent != null)
                {
                    if (worldPositionStays)
                    {
                        t.position = st.position;
                        t.rotation = st.rotation;
                        t.localScale = st.lossyScale;
                    }
                    t.SetParent(parent, worldPositionStays);
                }
                else if (st.parent != null)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                    t.localScale = st.lossyScale;
                }
                return original is Component ? (Object)map[original] : root;
            }
            finally
            {
                Engine.EndBatch();
            }
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject go = new GameObject(src.name, Engine.assetDepth > 0);
            go.SetActiveQuiet(src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            Transform st = src.transform;
            Transform t = (Transform)Activator.CreateInstance(st.GetType(), true);
            t.CopyLocal(st);
            go.Attach(t);
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            Engine.RegisterObject(go);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                go.Attach(copy);
                map[c] = copy;
                sources.Add(c);
                Engine.ComponentAdded(copy);
            }
            foreach (Transform child in st.children) CloneTree(child.go, t, map, sources);
            return go;
        }

        static Object CloneObject(Object original)
        {
            Object copy = (Object)New(original.GetType());
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            if (copy is ScriptableObject)
            {
                Messages.Call(copy, "Awake", null, 0);
                Messages.Call(copy, "OnEnable", null, 0);
            }
            return copy;
        }

        static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static bool IsEngineType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (ShouldCopy(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool ShouldCopy(FieldInfo f)
        {
            if (copyField.TryGetValue(f, out bool copy)) return copy;
            if (f.IsLiteral)
            {
                copy = false;
            }
            else if (f.DeclaringType.Assembly == StubAssembly)
            {
                copy = true;
            }
            else
            {
                copy = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !IsNonSerialized(f)
                    && IsSerializable(f.FieldType, true);
            }
            copyField[f] = copy;
            return copy;
        }

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (t.Assembly == StubAssembly) return true;
            string ns = t.Namespace ?? "";
            return HasSerializableAttribute(t) && !ns.StartsWith("System", StringComparison.Ordinal) && !t.IsGenericType;
        }

#pragma warning disable SYSLIB0050
        internal static bool IsNonSerialized(FieldInfo f) { return (f.Attributes & FieldAttributes.NotSerialized) != 0; }

        static bool HasSerializableAttribute(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }
#pragma warning restore SYSLIB0050

        static bool IsPlainStruct(Type t)
        {
            if (plainStruct.TryGetValue(t, out bool plain)) return plain;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!ft.IsPrimitive && !ft.IsEnum && !(ft.IsValueType && ft != t && IsPlainStruct(ft))) plain = false;
            }
            plainStruct[t] = plain;
            return plain;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object clone) ? clone : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate d) return RemapDelegate(d, map);
            if (t.IsValueType)
            {
                if (IsPlainStruct(t)) return v;
                // A struct that holds references is rebuilt here with every instance field copied,
                // private and unmarked ones included, while Unity's serializer copies only the
                // fields it serializes and leaves the others at their defaults.
                object boxed = RuntimeHelpers.GetUninitializedObject(t);
                CopyAllFields(v, boxed, map);
                return boxed;
            }
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in list) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (v is IDictionary dict && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            if (!IsSerializable(t, false)) return v;
            object copy = New(t);
            map[v] = copy;
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(Fields))
                {
                    if (ShouldCopy(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
                }
            }
            return copy;
        }

        static void CopyAllFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in src.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] calls = d.GetInvocationList();
            bool changed = false;
            for (int i = 0; i < calls.Length; i++)
            {
                object target = calls[i].Target;
                if (target != null && map.TryGetValue(target, out object clone))
                {
                    calls[i] = Delegate.CreateDelegate(calls[i].GetType(), clone, calls[i].Method);
                    changed = true;
                }
            }
            return changed ? Delegate.Combine(calls) : d;
        }
    }
}
