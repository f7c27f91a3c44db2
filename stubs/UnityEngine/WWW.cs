// Stand-in for UnityEngine (Unity engine): WWW, reading local files at once (no network).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] data;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
                localPath = path;
            }
            else
            {
                data = new byte[0];
                error = "Couldn't open file " + path;
            }
        }

        readonly string localPath;

        public string url { get; }
        public string error { get; }
        /// <summary>
        /// Always done and at full progress here. In Unity these stay false and below 1 until the
        /// download ends.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public override bool keepWaiting { get { return false; } }

        /// <summary>A blank texture of the image's size (8x8 when the file is missing or unreadable, as Unity's error texture).</summary>
        public Texture2D texture
        {
            get
            {
                Vector2 size = localPath == null ? new Vector2(8f, 8f) : ImageSize.Of(localPath, 8);
                return new Texture2D((int)size.x, (int)size.y);
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Reads the pixel size from a PNG or JPEG header.</summary>
    internal static class ImageSize
    {
        internal static Vector2 Of(string file, int fallback = 100)
        {
            Vector2 none = new Vector2(fallback, fallback);
            if (file == null || !File.Exists(file)) return none;
            byte[] b = File.ReadAllBytes(file);
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
            {
                return new Vector2(BigEndian(b, 16, 4), BigEndian(b, 20, 4));
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length && b[i] == 0xFF)
                {
                    byte marker = b[i + 1];
                    int len = BigEndian(b, i + 2, 2);
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        return new Vector2(BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
                    }
                    i += 2 + len;
                }
            }
            return none;
        }

        static int BigEndian(byte[] b, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | b[at + i];
            return v;
        }
    }
}
