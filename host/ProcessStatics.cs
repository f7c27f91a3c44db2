using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BubbleHost
{
    /// <summary>
    /// A start of the Unity player is a new process: the game's static fields begin at the values
    /// their class constructors give them. Several games run in one process here (the tests), so
    /// the first start records those values and every later start puts them back.
    /// </summary>
    public static class ProcessStatics
    {
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static List<KeyValuePair<FieldInfo, object>> initial;

        public static void Restore()
        {
            if (initial != null)
            {
                foreach (KeyValuePair<FieldInfo, object> field in initial)
                {
                    field.Key.SetValue(null, field.Value);
                }
                return;
            }
            initial = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type type in typeof(SolneDex.GameApplication).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(Statics))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        initial.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                    }
                }
            }
        }
    }
}
