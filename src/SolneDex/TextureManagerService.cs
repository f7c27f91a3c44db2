using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// Loads textures from file paths or URLs and keeps them by path until released. A load
    /// always answers through its callback, once; LoadTexSync itself returns null.
    /// </summary>
    public class TextureManagerService : SystemService
    {
        private readonly Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();

        public Texture2D GetTexture(string path)
        {
            Texture2D texture;
            _textures.TryGetValue(path, out texture);
            return texture;
        }

        public Texture2D LoadTexSync(string path, Action<Texture2D> onLoaded)
        {
            StartCoroutine(Load(path, onLoaded));
            return null;
        }

        public void ReleaseTexture(string path)
        {
            _textures.Remove(path);
        }

        private IEnumerator Load(string path, Action<Texture2D> onLoaded)
        {
            Texture2D texture = GetTexture(path);
            if (texture == null)
            {
                WWW www = new WWW(path);
                while (!www.isDone)
                {
                    yield return null;
                }
                texture = www.texture;
                _textures[path] = texture;
            }
            if (onLoaded != null)
            {
                onLoaded(texture);
            }
        }
    }
}
