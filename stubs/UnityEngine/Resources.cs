// Stand-in for UnityEngine (Unity engine): Resources, backed by files under StandIn.ResourcesFolder and host-registered prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var key = (path, systemTypeInstance);
            if (cache.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object result = LoadUncached(path, systemTypeInstance);
            if (result != null) cache[key] = result;
            return result;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed and the returned operation stands for no work; Unity unloads assets
            // that are no longer referenced.
            return new AsyncOperation();
        }

        /// <summary>
        /// Does nothing, where Unity unloads the given asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }

        static Object LoadUncached(string path, Type type)
        {
            if (type == typeof(GameObject) || (type == typeof(Object) && Engine.prefabBuilders.ContainsKey(path)))
            {
                return Engine.LoadPrefab(path);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Engine.LoadPrefab(path);
                return prefab == null ? null : prefab.GetComponent(type);
            }
            string file = FindFile(path);
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
            {
                return file == null ? null : new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null) return null;
                // The object is built from the JSON text of the matching file, where Unity loads a
                // ScriptableObject from its serialized asset.
                ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
                JsonConvert.PopulateObject(File.ReadAllText(file), so, JsonUtility.Settings);
                so.name = Path.GetFileNameWithoutExtension(file);
                Messages.Call(so, "OnEnable", null, 0);
                return so;
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                Vector2 size = ImageSize.Of(file);
                Texture2D tex = new Texture2D((int)size.x, (int)size.y);
                tex.name = Path.GetFileName(path);
                if (type != typeof(Sprite)) return tex;
                Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, size.x, size.y), new Vector2(0.5f, 0.5f));
                sprite.name = tex.name;
                return sprite;
            }
            return null;
        }

        /// <summary>The file under the resources folder whose path without extension is <paramref name="path"/> (case-insensitive).</summary>
        static string FindFile(string path)
        {
            string dir = StandIn.ResourcesFolder;
            string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || !Directory.Exists(dir)) return null;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Match(Directory.GetDirectories(dir), parts[i], false);
                if (dir == null) return null;
            }
            return Match(Directory.GetFiles(dir), parts[parts.Length - 1], true);
        }

        static string Match(string[] entries, string name, bool stripExtension)
        {
            Array.Sort(entries, StringComparer.Ordinal);
            string loose = null;
            foreach (string e in entries)
            {
                if (e.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string n = stripExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
                if (n == name) return e;
                if (loose == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) loose = e;
            }
            return loose;
        }
    }
}
