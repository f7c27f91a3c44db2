using UnityEngine;

namespace BubbleHost
{
    /// <summary>
    /// Missing art: blank placeholders of a given size in world units.
    /// </summary>
    public static class Art
    {
        public static Sprite Sprite(float width = 1f, float height = 1f)
        {
            int w = Mathf.Max(1, (int)(width * 100));
            int h = Mathf.Max(1, (int)(height * 100));
            return UnityEngine.Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }
    }
}
